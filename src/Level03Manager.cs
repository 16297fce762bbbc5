/*
 * Singleton manager for level 3. Awake publishes the instance, and Init sets up both controllers
 * and assigns preloaded sprites. OnLoadingRemoved enters the module and starts the view, then the
 * UI. OnDestroy clears the static reference.
 */
using UnityEngine;
using DG.Tweening;

public class Level03Manager : GamePageManager
{
  public Level03UIController uiController;
  public Level03ViewController viewController;
  public static Level03Manager Instance;
  public SpriteRenderer sofa_bg;
  public SpriteRenderer car_bg;
  public UnityEngine.UI.Image dilan_tool;
  public UnityEngine.UI.Image dilan_icon;
  protected virtual void Awake()
  {
    Instance = this;
  }

  protected override void Init()
  {
    viewController.Init();
    uiController.Init();
    // Sprites are looked up in loadedSprite by path key, so every key used here must be loaded
    // before Init runs.
    sofa_bg.sprite = loadedSprite["Lv3/sofa.png"];
    dilan_tool.sprite = loadedSprite["Lv3/dilan.png"];
    dilan_icon.sprite = loadedSprite["Lv3/dilan.png"];
    car_bg.sprite = loadedSprite["Lv3/car_bg.png"];
  }
  protected override void OnLoadingRemoved()
  {
    ModuleManager.Instance.EnterModule("babycare_level03");
    viewController.StartGame();
    uiController.StartGame();
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    Destroy(Instance);
    Instance = null;
  }

  public void PlayLevelVo(int index)
  {
    // For index 5 the path is vo/level03/5.
    string path = string.Format("vo/level03/{0}", index);
    AudioManager.Instance.PlaySoundEffect(path);
  }
  public void PlayHappyVo()
  {
    Helper.RandomBabyHappy();
  }
}
