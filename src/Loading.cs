/*
 * Shows a persistent loading overlay and drives a two-step scene change through it. Create or
 * CreateLaunch instantiates a prefab unless one is already live in the static current. Start
 * begins the dot or bar animation, waits delay, raises OnLoadStart and starts LoadNextScene. That
 * coroutine first loads the "LoadingPage" scene and then nextScene, raising OnLoading and
 * OnLoadEnd around the second load. The overlay stays up until Remove fades it out, clears current
 * and raises OnRemoved.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Loading : MonoBehaviour
{
    /// <summary>
    /// Single live overlay, set in Awake and cleared in RemoveAnim. While it is set, Create returns
    /// it instead of building another.
    /// </summary>
    public static Loading current;
    public Canvas canvas;
    public Image block;
    public GameObject content;
    public float delay;
    public float nextDelay;
    public string nextScene;
    public bool isLaunchLoading;

    public LoadingType loadType = LoadingType.dot;

    public Image fill_img;
    public float tweenTime = 0.5f;

    private AsyncOperation m_ao;
    private Image m_canvasBlock;

    #region 事件
    public event System.Action<Loading> OnLoadStart;
    public event System.Action<Loading> OnLoading;
    public event System.Action<Loading> OnLoadEnd;
    public event System.Action<Loading> OnRemoved;
    #endregion
    public GameObject studioAnim;
    public Image[] dots;
    public Image bg;
    public Image title;
    /// <summary>
    /// Records the scene that was active when LoadNextScene started.
    /// </summary>
    public static string prevSceneName = string.Empty;
    public enum LoadingType
    {
        bar,
        dot,
    }
    private void LoadSpriteIfNotCache(string url, Image img)
    {
        if (!TextureCache.GetInstance().IsContains(url))
        {
            StartCoroutine(Helper.ChangeSpriteAsync(url, img));
        }
        else
        {
            img.sprite = TextureCache.GetInstance().GetSprite(url);
        }
    }

    void Awake()
    {
        // The overlay has to survive both single-mode scene loads in LoadNextScene.
        DontDestroyOnLoad(gameObject);
        Vector3 pos = transform.position;
        pos.z = Camera.main.transform.position.z + Camera.main.nearClipPlane - 100;
        transform.position = pos;

        current = this;
        // Stays true until RemoveAnim clears it.
        InputUtil.isOnUI = true;

    }


    IEnumerator Start()
    {
        if (loadType == LoadingType.dot)
        {
            // Each loop hides every dot and fades dot i in over 1 s after i*0.5 s. With 3 dots,
            // fades start at 0, 0.5 and 1.0 s, and the sequence restarts every 1.5 s.
            seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                for (int i = 0; i < dots.Length; i++)
                {
                    Image img = dots[i];
                    img.color = new Color(img.color.r, img.color.g, img.color.b, 0);
                    img.DOKill();
                    img.DOFade(1, 1).SetDelay(i * 0.5f);
                }
            });
            seq.AppendInterval(dots.Length * 0.5f);
            seq.SetLoops(-1);
        }
        else
        {
            if (fill_img)
            {
                fill_img.fillAmount = 0;
                // Bar mode fills from 0 to 1 over 5 s, starting after 0.5 s.
                fill_img.DOFillAmount(1, 5).SetDelay(0.5f);
            }

            if (title)
            {
                Helper.PlayDownTop(title.transform);
            }

        }
        canvas.worldCamera = Camera.main;
        canvas.sortingLayerName = "UI";

        // Puts the overlay one unit past the main camera's near plane, so it draws in front of the
        // scene.
        transform.position = new Vector3(0, 0, Camera.main.nearClipPlane + 1 + Camera.main.transform.position.z);

        block.color = new Color(0, 0, 0, 0);
        // Adds a transparent full-size image under the Canvas-tagged object, so its raycasts stop
        // clicks from reaching the UI behind it.
        AddCanvasBlock();

        yield return new WaitForSeconds(delay);
        if (OnLoadStart != null)
        {
            OnLoadStart(this);
        }

        if (!string.IsNullOrEmpty(nextScene))
        {
            StartCoroutine(LoadNextScene());
        }

    }
    private void Update()
    {
    }
    Sequence seq;

    /// <summary>
    /// Leaves right away when there is no next scene, otherwise runs the scene loads.
    /// </summary>
    private void CheckAdShow()
    {
        if (string.IsNullOrEmpty(nextScene))
        {
            Remove();
        }
        else
        {
            StartCoroutine(LoadNextScene());
        }
    }
    IEnumerator LoadNextScene()
    {
        prevSceneName = SceneManager.GetActiveScene().name;
        Messenger.Cleanup();
        // The intermediate scene is loaded in single mode. Main camera can change, so the canvas
        // is rebound to it afterwards.
        m_ao = SceneManager.LoadSceneAsync("LoadingPage", LoadSceneMode.Single);
        while (!m_ao.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        canvas.worldCamera = Camera.main;
        canvas.sortingLayerName = "UI";
        // Two frame waits come before unloading unused assets.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        if (studioAnim)
        {
            studioAnim.SetActive(true);
            yield return new WaitForSeconds(3);
        }
        if(nextDelay >0){
            yield return new WaitForSeconds(nextDelay);
        }

        if (OnLoading != null) OnLoading(this);
        m_ao = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
        while (!m_ao.isDone)
        {
            // Unity reports at most 0.9 until activation, so dividing by 0.9 rescales it: 0.45
            // becomes 0.5.
            float progress = Mathf.Clamp01(m_ao.progress / 0.9f);
            yield return 0;
        }
        canvas.worldCamera = Camera.main;
        transform.position = new Vector3(0, 0, Camera.main.nearClipPlane + 1 + Camera.main.transform.position.z);
        // The new scene has its own Canvas, so a fresh blocker is added there and the field now
        // refers to it.
        AddCanvasBlock();

        yield return new WaitForEndOfFrame();
        m_ao = null;
        // LoadNextScene does not call Remove itself, so the overlay stays until something calls
        // Remove.
        if (OnLoadEnd != null) OnLoadEnd(this);

    }
    public void Remove()
    {
        StartCoroutine(RemoveAnim());
    }
    IEnumerator RemoveAnim()
    {
        seq.Kill();
        // Content is destroyed before the fade, so only the block image fades out over tweenTime.
        Destroy(content);
        yield return block.DOFade(0, tweenTime).WaitForCompletion();

        // Clearing current before OnRemoved lets Create build a new overlay again.
        current = null;
        if (OnRemoved != null) OnRemoved(this);
        Destroy(gameObject);
        InputUtil.isOnUI = false;
        if (m_canvasBlock) Destroy(m_canvasBlock.gameObject);
    }

    private void AddCanvasBlock()
    {
        GameObject go = new GameObject("___block");
        m_canvasBlock = go.AddComponent<Image>();
        m_canvasBlock.color = new Color(0, 0, 0, 0);
        m_canvasBlock.rectTransform.sizeDelta = new Vector2(2048, 2048);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
    }

    public static Loading Create(string nextScene, float delay = 0)
    {

        if (current == null)
        {
            Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
            loading.nextScene = nextScene;
            loading.delay = delay;
            // The regular overlay gets a 1 s pause before the target scene. CreateLaunch leaves
            // nextDelay at the prefab's value.
            loading.nextDelay = 1;
            return loading;
        }
        else
        {
            return current;
        }
    }
    public static Loading CreateLaunch(string nextScene, float delay = 0)
    {
        if (current == null)
        {
            Loading loading = Instantiate(Resources.Load<Loading>("Launch"));
            loading.nextScene = nextScene;
            loading.delay = delay;
            loading.isLaunchLoading = true;
            return loading;
        }
        else
        {
            return current;
        }
    }
}
