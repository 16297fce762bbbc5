using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Base of every test: a cleared world, saved settings in a fresh temporary folder, the game's static state emptied,
// and no error logged by the game while the test runs.
public abstract class GameTest : IDisposable
{
    readonly string m_prefsFolder = Directory.CreateTempSubdirectory("game-test").FullName;
    readonly StringWriter m_errors = new StringWriter();
    readonly StringWriter m_log = new StringWriter();
    readonly TextWriter m_out = Console.Out, m_err = Console.Error;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", m_prefsFolder);
        Player.Clear();
        Messenger.Cleanup();
        BasePageManager.loadedSprite.Clear();
        BasePageManager.loadedTexture2D.Clear();
        InputUtil.isOnUI = false;
        Console.SetError(m_errors);
        Console.SetOut(m_log);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    // What the game printed with Debug.Log (modules entered, sounds played, ...).
    protected string Log => m_log.ToString();

    // Loads an empty scene; each scene gets the camera and the tagged Canvas that every scene file holds.
    protected static GameObject LoadScene(string name)
    {
        SceneManager.LoadScene(name);
        return GameObject.FindGameObjectWithTag("Canvas");
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.orthographicSize = 5;
        camera.transform.position = new Vector3(0, 0, -10);
        var canvas = new GameObject("Canvas") { tag = "Canvas" };
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
    }

    // Makes a component on a new object, optionally under a parent, as a scene would hold it.
    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A level scene's page manager: the shared GamePageManager, with nothing of its own to set up.
    protected class LevelPage : GamePageManager
    {
        protected override void Init() { }
        protected override void OnLoadingRemoved() { }
    }

    protected static BasePageManager.Asset[] Assets(params string[] paths)
        => paths.Select(p => new BasePageManager.Asset { path = p, type = BasePageManager.AssetType.Sprite }).ToArray();

    // HomeScene's manager with its inspector values; inactive until wired, as Awake reads them.
    protected static HomeManager MakeHome()
    {
        Transform canvas = LoadScene("HomeScene").transform;
        var go = new GameObject("HomeManager");
        go.SetActive(false);
        HomeManager home = go.AddComponent<HomeManager>();
        home.privacyUrl = "https://example.com/privacy";
        home.facebookUrl = "https://example.com/facebook";
        home.preLoadTextures = Assets("Home/title.png", "Home/dengzi.png", "Home/zhuozi.png");
        home.btnPlay = Make<Image>("btnPlay", canvas).gameObject;
        home.btnPlay.SetActive(false);
        home.playTran = home.btnPlay.transform;
        home.title = Make<Image>("title", canvas).rectTransform;
        home.bg = Make<SpriteRenderer>("bg");
        home.chair = Make<SpriteRenderer>("chair");
        home.desk = Make<SpriteRenderer>("desk");
        home.shopBtn = Make<RectTransform>("btnShop", canvas);
        home.upRectTRan = new[] { Make<RectTransform>("btnRate", canvas) };
        home.fallRectTran = new[] { Make<RectTransform>("btnPrivacy", canvas) };
        home.moreGameBtn = Make<RectTransform>("btnMore");
        home.moreGameBtn.gameObject.AddComponent<SpriteRenderer>();
        Make<SpriteRenderer>("icon", home.moreGameBtn);
        go.SetActive(true);
        return home;
    }

    protected static void Run(float seconds) => Player.Run(seconds);

    // A press at a world point, held, moved to another, held, released: what Input reports to sprite input.
    protected static void PointerDrag(Vector3 from, Vector3 to)
    {
        Vector2 a = Camera.main.WorldToScreenPoint(from), b = Camera.main.WorldToScreenPoint(to);
        Player.SetPointer(a, true);
        Run(0.1f);
        Player.SetPointer(b, true);
        Run(0.5f);
        Player.SetPointer(b, false);
        Run(0.1f);
    }

    public virtual void Dispose()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        Console.SetOut(m_out);
        Console.SetError(m_err);
        Player.Clear();
        Directory.Delete(m_prefsFolder, true);
        Assert.True(m_errors.ToString() == "", m_errors.ToString());
    }
}
