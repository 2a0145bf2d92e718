/*
 * Acts as the first scene. Awake loads the saved purchase, general and highscore data and keeps
 * the screen awake; it runs when SceneManager instantiates the prefab, before InitializeScene.
 * InitializeScene sets up interstitial ads with save-data handlers and plays a timed logo sequence
 * lasting 1.25 + 0.5 + 0.15 + 0.5 + 1.25 + 0.5 + 0.05 = 4.2 s. It then moves to StartScene.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityHOTweenHelper;

public class SplashSceneController : SceneController
{
  const string INTERSTISIALS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
  public SpriteRenderer TinkerLogo;
  public SpriteRenderer RegaliaLogo;

  private void Awake()
  {
    SaveDataManager.LoadPurchaseData();
    SaveDataManager.LoadGeneralData();
    SaveDataManager.LoadHighscoreData();

    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }

  public override void InitializeScene()
  {
    base.InitializeScene();

    // Registered each time the splash initializes, and the handlers are static members of
    // SaveDataManager.
    SA_Singleton<AndroidAdMobController>.instance.Init(INTERSTISIALS_AD_UNIT_ID);
    SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_loaded", SaveDataManager.OnInterstisialsLoaded);
    SA_Singleton<AndroidAdMobController>.instance.addEventListener("on_interstitial_ad_failed_loading", SaveDataManager.OnInterstisialsFailed);

    Sequence mySequence = new Holoville.HOTween.Sequence();
    mySequence.AppendInterval(1.25f);
    mySequence.Append(SceneUtils.FadeSpriteRenderer(TinkerLogo, 0f, 0.5f));
    mySequence.AppendInterval(0.15f);
    mySequence.Append(SceneUtils.FadeSpriteRenderer(RegaliaLogo, 1f, 0.5f));
    mySequence.AppendInterval(1.25f);
    mySequence.Append(SceneUtils.FadeSpriteRenderer(RegaliaLogo, 0f, 0.5f));
    mySequence.AppendInterval(0.05f);
    mySequence.AppendCallback(LoadStartScene);
    mySequence.Play();
  }

  private void LoadStartScene()
  {
    // Passing true destroys the splash scene after the switch and drops it from the cache.
    SceneManager.LoadScene("StartScene", true);
  }
}
