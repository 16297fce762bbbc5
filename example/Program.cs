// The start: does the engine's part for the first scene "Launch" and runs the game's frames on the engine stand-in.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 12f;
        // Scene files are not written; every scene holds at least the Canvas that the pages look up by tag.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Debug.Log("scene loaded: " + scene.name);
            new GameObject("Canvas") { tag = "Canvas" }.AddComponent<Canvas>();
        };
        SceneManager.LoadScene("Launch");
        Player.Frame();

        // The Launch scene holds one object with LaunchPageManager and its inspector values:
        // the store ids are left empty and the background music volume is 1.
        var launch = new GameObject("LaunchPageManager").AddComponent<LaunchPageManager>();
        launch.bgVolume = 1f;

        Player.Run(seconds);
        Debug.Log("ended in scene " + SceneManager.GetActiveScene().name + " after " + seconds + " s");
        return 0;
    }
}
