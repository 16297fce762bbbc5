/*
 * Drives the Launch scene through simulated time, checking the entered module and launch view
 * first, then the LoadingPage scene, then HomeScene with a loading view still current.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchTests : GameTest
{
    [Fact]
    public void S1_LaunchShowsTheLaunchViewThenLoadsHomeScene()
    {
        LoadScene("Launch");
        Make<LaunchPageManager>("LaunchPageManager").bgVolume = 0.5f;

        Run(0.2f);
        Assert.Equal(new[] { "babycare_studio" }, ModuleManager.Instance.EnteredModules);
        Assert.Equal("Launch(Clone)", Loading.current.name);

        Run(1f);
        Assert.Equal("LoadingPage", SceneManager.GetActiveScene().name);
        Run(8f);
        Assert.Equal("HomeScene", SceneManager.GetActiveScene().name);
        Assert.True(Loading.current);
    }
}
