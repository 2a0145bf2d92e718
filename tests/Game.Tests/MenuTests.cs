/*
 * Drives the real menu scenes headlessly, the way a player would, and checks where each tap or key
 * leads and what reaches the save. Each test starts the program with ToMainMenu or ToStageSelect,
 * and can edit the save right after the splash has loaded it. The test then feeds taps, drags and
 * keys through the Engine, stepping frames so every scene sees each input, and reads the results
 * from SceneManager, the scene controllers, the screen dump and the output log. Saved() reloads
 * general data from storage, so the asserts check what was written and not only the in-memory
 * copy. The last two tests call RGSoundManager directly, with no scene loaded.
 */
using System;
using Headless;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>The menu screens of MainScene, driven by taps and keys from the start as a player would.</summary>
  public class MenuTests : GameTest
  {
    #region Helpers
    /// <summary>Taps a shown object by name, then runs the given seconds (long enough for a screen transition).</summary>
    private static void Tap(string name, float then = 2f)
    {
      Assert.True(Show.Tap(name), "no '" + name + "' shown");
      Engine.Run(then);
    }

    /// <summary>
    /// Taps a point given in world space. It converts the point to screen pixels through the main
    /// camera, then steps one frame after the press and one after the release, so input reads see
    /// both phases before the wait.
    /// </summary>
    private static void TapAt(Vector3 world, float then = 1f)
    {
      Vector3 p = Camera.main.WorldToScreenPoint(world);
      Engine.TouchDown(0, p.x, p.y);
      Engine.Step();
      Engine.TouchUp(0);
      Engine.Step();
      Engine.Run(then);
    }

    /// <summary>
    /// Moves in a single jump between press and release, with a frame stepped after each phase. A
    /// screen that tracks movement therefore sees exactly one delta, from (fromX, fromY) to (toX,
    /// toY).
    /// </summary>
    private static void Drag(float fromX, float fromY, float toX, float toY)
    {
      Engine.TouchDown(0, fromX, fromY);
      Engine.Step();
      Engine.TouchMove(0, toX, toY);
      Engine.Step();
      Engine.TouchUp(0);
      Engine.Step();
    }

    private static void Escape(float then = 2f)
    {
      // The key press is stepped once before the wait, so the frame that polls Escape runs before
      // the screen transition starts.
      Engine.PressKey(KeyCode.Escape);
      Engine.Step();
      Engine.Run(then);
    }

    /// <summary>Starts as the program does, with the save changed right after the splash loaded it, and enters the main menu.</summary>
    private static void ToMainMenu(Action<GeneralData> save = null)
    {
      Engine.LoadLevel("MainScene");
      // One step is enough for the splash to load the save. Editing the data and saving it at once
      // makes the change survive any later reload.
      Engine.Step();
      if (save != null)
      {
        save(SaveDataManager.GeneralData);
        SaveDataManager.SaveGeneralData();
      }
      // Eight seconds covers the splash before the Enter button is shown.
      Engine.Run(8f);
      Tap("EnterButton");
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
    }

    /// <summary>A saved game at the given stage on Normal, entered through Play and Normal: the stage map.</summary>
    private static void ToStageSelect(int stage, Action<GeneralData> save = null)
    {
      // The stage is set before the caller's own edits, so a caller can still override it. With
      // the saved difficulty left unchanged, the Normal button goes straight to the map instead of
      // asking for confirmation.
      ToMainMenu(g => { g.CurrentStage = stage; if (save != null) save(g); });
      Tap("PlayButton");
      Tap("Normal-Button", 3f);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);
    }

    private static T Screen<T>(string name) where T : Component
    {
      // If no object has this name, Find gives null and GetComponent throws. The test then fails
      // with a null reference error rather than an assert message.
      return GameObject.Find(name).GetComponent<T>();
    }

    private static GeneralData Saved()
    {
      // Reloading discards unsaved in-memory changes, so the value returned is only what was last
      // written to storage.
      SaveDataManager.LoadGeneralData();
      return SaveDataManager.GeneralData;
    }
    #endregion

    #region Jobs
    [Fact]
    public void MainMenuOpensPlayOptionsAndEncyclopediaAndBackReturnsToTheStart()
    {
      ToMainMenu();
      Tap("PlayButton");
      Assert.Equal("DifficultyScene", SceneManager.CurrentScene);
      Escape();
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
      Tap("OptionButton");
      Assert.Equal("OptionScene", SceneManager.CurrentScene);
      Tap("BackButton");
      Tap("PediaButton");
      Assert.Equal("PediaScene", SceneManager.CurrentScene);
      Tap("BackButton", 3f);
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);

      // Back from the main menu leads to the start screen, whose dump lists the Enter button at
      // (480, 160).
      Tap("BackButton");
      Assert.Equal("StartScene", SceneManager.CurrentScene);
      Assert.Contains("button EnterButton (480, 160)", Show.Screen());
    }

    [Fact]
    public void NewProgressYesStartsOverWithTheChosenDifficulty()
    {
      ToMainMenu(g => { g.CurrentStage = 5; g.CurrentScore = 1234; });
      Tap("PlayButton");
      Tap("Hard-Button");
      Assert.Equal("NewProgressConfirmationScene", SceneManager.CurrentScene);

      Tap("Yes-Button");

      // Yes resets the save to stage 1 with score 0 and the difficulty just chosen. It then loads
      // the cinematic level, with the prologue name passed through PlayerPrefs.
      Assert.Equal("CinematicScene", Engine.LevelName);
      Assert.Equal("Prologue", PlayerPrefs.GetString("CinematicSceneName", ""));
      GeneralData saved = Saved();
      Assert.Equal(1, saved.CurrentStage);
      Assert.Equal(0, saved.CurrentScore);
      Assert.Equal(Difficulty.Hard, saved.CurrentDifficulty);
    }

    [Fact]
    public void StorePurchasesReachTheBillingStandInAndOnlyAPaidAnswerGrants()
    {
      ToMainMenu();
      Tap("PlayButton");
      Tap("StoreButton");
      Assert.Equal("StoreScene", SceneManager.CurrentScene);
      Assert.Contains("[toast] Connected to store", Output);
      StoreSceneController store = Screen<StoreSceneController>("StoreScene");

      // No paid answer has been set yet, so neither purchase grants anything. Continues stay at 1,
      // the flag stays unset and every button stays enabled.
      Tap("Buy10Box", 1f);
      Tap("BuyUnlimitedBox", 1f);
      Assert.Equal(1, SaveDataManager.GeneralData.CurrentContinue);
      Assert.False(SaveDataManager.PurchaseData.Continue10Bought);
      Assert.True(store.IAP10Box.enabled && store.IAPUnlimitedBox.enabled && store.Buttons[0].enabled);

      AndroidInAppPurchaseManager.AnswerPaidForTest(StoreSceneController.Continue10IAPID);
      // Once the paid answer is set, two taps grant only once: 1 + 10 = 11 continues. After the
      // first grant, the box is disabled.
      Tap("Buy10Box", 1f);
      Tap("Buy10Box", 1f);
      Assert.Equal(11, SaveDataManager.GeneralData.CurrentContinue);
      Assert.False(store.IAP10Box.enabled);
      Assert.Contains("Thank you for your purchase!", Output);
      // Reloading the purchase data shows that the bought flag was written to storage, not just
      // set in memory.
      SaveDataManager.LoadPurchaseData();
      Assert.True(SaveDataManager.PurchaseData.Continue10Bought);

      Tap("BackButton");
      Assert.Equal("DifficultyScene", SceneManager.CurrentScene);
      Assert.Equal(11, Saved().CurrentContinue);
    }

    [Fact]
    public void StageSelectZoomsTheUnlockedMapAndItsPointLoadsThePrologue()
    {
      ToStageSelect(3);
      StageSelectSceneController map = Screen<StageSelectSceneController>("StageSelectScene");
      // At stage 3 the first map button is disabled, so tapping it leaves the title at "Stage
      // Select" and nothing is zoomed.
      Assert.False(map.MapButtons[0].enabled);
      Tap("1-Map");
      Assert.Equal("Stage Select", map.StageName.text);

      Tap("2-Map");
      Assert.Equal("Garut", map.StageName.text);
      Assert.False(map.PointButtons[1].gameObject.activeInHierarchy);
      // Back while zoomed only zooms out; the scene stays on the map.
      Tap("BackButton", 3f);
      Assert.Equal("Stage Select", map.StageName.text);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);

      Tap("2-Map");
      // The point tapped on the zoomed map loads the visual novel level. The saved stage 3 and the
      // matching prologue name reach it through PlayerPrefs.
      Tap("1-Point");
      Assert.Equal("VisualNovelScene", Engine.LevelName);
      Assert.Equal(3, PlayerPrefs.GetInt("SelectedStage", 0));
      Assert.Equal("Scene3Prologue", PlayerPrefs.GetString("VisualNovelSceneName", ""));
    }

    [Fact]
    public void EquipShowsTheEquippedThreeOpensTheirScreensAndBackSavesAndReturns()
    {
      ToStageSelect(3, g => { g.CurrentEquippedRakyan = RakyanType.Wisana; g.CurrentEquippedWeapon = WeaponType.Bomb; g.CurrentEquippedSpell = SpellType.Spread; });
      Tap("EquipButton");
      Assert.Equal("EquipScene", SceneManager.CurrentScene);
      EquipSceneController equip = Screen<EquipSceneController>("EquipScene");
      // Buttons 1 to 3 show sprites named after the equipped companion, spell and weapon, in that
      // order. The screen dump also shows the companion's model.
      Assert.Equal("Equip/Rakyan/Wisana", equip.Buttons[1].SpriteController.CachedSprite.sprite.name);
      Assert.Equal("Equip/Spell/Spread", equip.Buttons[2].SpriteController.CachedSprite.sprite.name);
      Assert.Equal("Equip/Weapon/Bomb", equip.Buttons[3].SpriteController.CachedSprite.sprite.name);
      Assert.Contains("sprite WisanaModel", Show.Screen());

      foreach (string[] s in new[] { new[] { "RakyanButton", "RakyanScene" }, new[] { "WeaponButton", "WeaponScene" }, new[] { "SpellButton", "SpellScene" } })
      {
        Tap(s[0]);
        Assert.Equal(s[1], SceneManager.CurrentScene);
        Tap("BackButton");
        Assert.Equal("EquipScene", SceneManager.CurrentScene);
      }

      // The spell is changed only in memory, so the later reload can show Focus only if leaving
      // the screen saved it.
      SaveDataManager.GeneralData.CurrentEquippedSpell = SpellType.Focus;
      Tap("BackButton", 3f);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);
      Assert.Equal(SpellType.Focus, Saved().CurrentEquippedSpell);
    }

    [Fact]
    public void CompanionSpecialAndSpellScreensEquipUnlockedItemsAndRefuseLockedOnes()
    {
      // Only the listed slots are unlocked here, so each screen below is tapped once on an
      // unlocked item and once on a locked one.
      ToStageSelect(3, g => { g.RakyanStatus[1] = true; g.WeaponStatus[2] = true; });
      Tap("EquipButton");

      Tap("RakyanButton");
      Tap("Wisana-Button", 1f);
      // The locked item is refused: the equipped companion stays Wisana and the text shows the
      // lock sprite instead.
      Tap("Rawaja-Button", 1f);
      Assert.Equal(RakyanType.Wisana, SaveDataManager.GeneralData.CurrentEquippedRakyan);
      Assert.Equal("Equip/Rakyan/RawajaLock", Screen<RakyanSceneController>("RakyanScene").RakyanText.CachedSprite.sprite.name);
      Escape();

      Tap("WeaponButton");
      Tap("Bomb-Button", 1f);
      // The locked weapon is refused as well, so Bomb stays equipped.
      Tap("ArcLaser-Button", 1f);
      Assert.Equal(WeaponType.Bomb, SaveDataManager.GeneralData.CurrentEquippedWeapon);
      Escape();

      Tap("SpellButton");
      Tap("Spread-Button", 1f);
      // Choosing a spell shows a glow sprite at (640, 180).
      Assert.Contains("sprite Glow (640, 180)", Show.Screen());
      Escape();
      Assert.Equal("EquipScene", SceneManager.CurrentScene);

      Tap("BackButton", 3f);
      GeneralData saved = Saved();
      Assert.Equal(RakyanType.Wisana, saved.CurrentEquippedRakyan);
      Assert.Equal(WeaponType.Bomb, saved.CurrentEquippedWeapon);
      Assert.Equal(SpellType.Spread, saved.CurrentEquippedSpell);
    }

    [Fact]
    public void OptionsMuteTheSoundManagerSaveItOnLeavingAndOpenTheirScreens()
    {
      ToMainMenu();
      Tap("OptionButton");
      Tap("BGMButton", 1f);
      Tap("SFXButton", 1f);
      // Both taps switch the global mutes in RGSoundManager at once, and the BGM toggle shows its
      // off sprite.
      Assert.True(RGSoundManager.GlobalMuteBGM);
      Assert.True(RGSoundManager.GlobalMuteSFX);
      OptionSceneController option = Screen<OptionSceneController>("OptionScene");
      Assert.Same(option.OffSprite, option.BGMOnOff.CachedSprite.sprite);

      foreach (string[] s in new[] { new[] { "CreditButton", "CreditScene" }, new[] { "ResetButton", "ResetScene" }, new[] { "SensitivityButton", "SensitivityScene" } })
      {
        Tap(s[0]);
        Assert.Equal(s[1], SceneManager.CurrentScene);
        Tap("BackButton");
        Assert.Equal("OptionScene", SceneManager.CurrentScene);
      }
      // After the subscreens have been opened and closed, storage already holds the BGM mute.
      Assert.True(Saved().MuteBGM);

      // Unmuting BGM and leaving must save false for BGM while keeping SFX muted, so both values
      // are checked from storage.
      Tap("BGMButton", 1f);
      Assert.False(RGSoundManager.GlobalMuteBGM);
      Tap("BackButton");
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
      GeneralData saved = Saved();
      Assert.False(saved.MuteBGM);
      Assert.True(saved.MuteSFX);
    }

    [Fact]
    public void CreditsScrollAndResetWipesProgressAndHighScoresOnlyOnYes()
    {
      ToMainMenu(g => { g.CurrentStage = 6; });
      // A high score is added and saved as well, so the test can check that a reset wipes it too.
      SaveDataManager.AddHighScore(0, "ABCDE", 5000);
      SaveDataManager.SaveHighscoreData();
      Tap("OptionButton");
      Tap("CreditButton");
      CreditSceneController credits = Screen<CreditSceneController>("CreditScene");
      float y = credits.Credit1.transform.position.y;
      Engine.Run(1f);
      // The credits move about 50 units in one second, checked within a 49 to 51 window.
      Assert.InRange(credits.Credit1.transform.position.y - y, 49f, 51f);
      Tap("BackButton");

      Tap("ResetButton");
      // Escape on the reset screen goes back to Options, while No goes to the main menu. Neither
      // changes the saved stage or the high score.
      Escape();
      Assert.Equal("OptionScene", SceneManager.CurrentScene);
      Tap("ResetButton");
      Tap("No-Button");
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
      Assert.Equal(6, Saved().CurrentStage);
      SaveDataManager.LoadHighscoreData();
      Assert.Equal("ABCDE", SaveDataManager.GetHighscores(Difficulty.Normal)[0].Name);

      Tap("OptionButton");
      Tap("ResetButton");
      Tap("Yes-Button");
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
      Assert.Equal(1, Saved().CurrentStage);
      SaveDataManager.LoadHighscoreData();
      // After Yes, the saved stage is back to 1 and the top Normal score has the name "NONE".
      Assert.Equal("NONE", SaveDataManager.GetHighscores(Difficulty.Normal)[0].Name);
    }

    [Fact]
    public void SensitivitySliderSetsTheSensitivitySavedOnLeavingAndTheTestButtonFollowsIt()
    {
      ToMainMenu();
      Tap("OptionButton");
      Tap("SensitivityButton");
      SensitivitySceneController screen = Screen<SensitivitySceneController>("SensitivityScene");
      // The slider spans 392 pixels starting at x = 284, for sensitivities from 0.25 to 8. The
      // default of 2 gives 284 + 1.75 / 7.75 × 392 ≈ 372.5.
      Assert.Equal(284f + (2f - 0.25f) / 7.75f * 392f, screen.SensitivitySlider.position.x, 2);

      Drag(screen.SensitivitySlider.position.x, 480, 500, 480);
      // Dragging to x = 500 is 216 pixels along the track: 0.25 + 216 / 392 × 7.75 ≈ 4.52.
      float sensitivity = 0.25f + 216f / 392f * 7.75f;
      Assert.Equal(sensitivity, SaveDataManager.GeneralData.Sensitivity, 3);

      Drag(480, 220, 490, 220);
      // A 10 pixel drag moves the test button by 10 × sensitivity. With 4.52 it lands near x =
      // 525.2.
      Assert.Equal(480f + 10f * sensitivity, GameObject.Find("TestButton").transform.position.x, 2);

      // Escape saves the sensitivity on the way out, as the reload below shows.
      Escape();
      Assert.Equal("OptionScene", SceneManager.CurrentScene);
      Assert.Equal(sensitivity, Saved().Sensitivity, 3);
    }

    [Fact]
    public void EncyclopediaOpensUnlockedEntriesOnTheirFirstPageAndPagesThroughThem()
    {
      ToMainMenu();
      Tap("PediaButton");
      Assert.Contains("\"Entry 1, page 1\"", Show.Screen());
      PediaSceneController pedia = Screen<PediaSceneController>("PediaScene");
      // Finds the position of the i-th pedia item's button, for use with TapAt, from the scroll's
      // children.
      Func<int, Vector3> item = i => pedia.PathScroll.Childs[i].GetComponent<PediaItem>().Button.transform.position;

      TapAt(item(2));
      Assert.Contains("text   PediaText(Clone) (480, 240) \"Entry 3, page 1\"", Show.Screen());
      // Tapping item 3 leaves entry 3 on screen, so that item does not open.
      TapAt(item(3));
      Assert.Contains("\"Entry 3, page 1\"", Show.Screen());

      TapAt(item(0));
      Assert.Contains("\"Entry 1, page 1\"", Show.Screen());
      // The first page has no Left button. Page 2 is the last page for this entry, so it has no
      // Right button.
      Assert.DoesNotContain("LeftButton", Show.Screen());
      Tap("RightButton", 1f);
      Assert.Contains("\"Entry 1, page 2\"", Show.Screen());
      Assert.DoesNotContain("RightButton", Show.Screen());
      Tap("LeftButton", 1f);
      Assert.Contains("\"Entry 1, page 1\"", Show.Screen());

      Escape(3f);
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
    }
    #endregion

    #region Rules
    [Fact]
    public void WithASavedGameTheSameDifficultyGoesToTheMapAndAnotherAsksFirst()
    {
      // A saved game past stage 1 on Hard: any other difficulty asks before starting over.
      ToMainMenu(g => { g.CurrentStage = 4; g.CurrentDifficulty = Difficulty.Hard; });
      Tap("PlayButton");
      Tap("Easy-Button");
      Assert.Equal("NewProgressConfirmationScene", SceneManager.CurrentScene);
      Tap("No-Button");
      Assert.Equal("DifficultyScene", SceneManager.CurrentScene);
      Tap("Normal-Button");
      // Normal also leads to the question screen, and Escape there returns to the difficulties.
      // Stage and difficulty are unchanged in storage and in memory.
      Escape();
      Assert.Equal("DifficultyScene", SceneManager.CurrentScene);
      Assert.Equal(4, Saved().CurrentStage);
      Assert.Equal(Difficulty.Hard, SaveDataManager.GeneralData.CurrentDifficulty);

      Tap("Hard-Button", 3f);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);
      StageSelectSceneController map = Screen<StageSelectSceneController>("StageSelectScene");
      Assert.True(map.MapButtons[1].enabled);
      // At stage 4, only the second map is enabled; the first is disabled and the third is hidden.
      Assert.False(map.MapButtons[0].enabled || map.MapButtons[2].gameObject.activeInHierarchy);
    }

    [Fact]
    public void AtTheFirstStageAnotherDifficultyThanTheSavedOneStartsTheNewGameWithoutAsking()
    {
      // With the save still at stage 1, a different difficulty starts the new game at once and
      // sets Hard.
      ToMainMenu();
      Tap("PlayButton");
      Tap("Hard-Button");
      Assert.Equal("CinematicScene", Engine.LevelName);
      Assert.Equal(Difficulty.Hard, SaveDataManager.GeneralData.CurrentDifficulty);
      Assert.Equal("Prologue", PlayerPrefs.GetString("CinematicSceneName", ""));
    }

    [Fact]
    public void LikesCountOnceAndStayOffAndASecondStoreVisitIsStillCredited()
    {
      ToMainMenu();
      Tap("PlayButton");
      Tap("StoreButton");
      StoreSceneController store = Screen<StoreSceneController>("StoreScene");
      // The first like button opens its page in the browser. A pause, resume and pause then credit
      // it once: 1 + 1 = 2 continues, and the button turns off.
      Tap("INheritageLike", 1f);
      Assert.Contains("[url] https://www.facebook.com/ExampleGamePage", Output);
      Engine.ApplicationPause(true);
      Engine.ApplicationPause(false);
      Engine.ApplicationPause(true);
      Assert.Equal(2, SaveDataManager.GeneralData.CurrentContinue);
      Assert.False(store.INheritageFBLike.enabled);

      // While offline, the second like shows the no-connection message, opens no page and credits
      // nothing. Its button stays enabled.
      Headless.Device.Online = false;
      Tap("TinkerLike", 13f);
      Headless.Device.Online = true;
      Assert.Contains("Internet connection not detected", Output);
      Assert.DoesNotContain("ExampleStudioOne", Output);
      Assert.False(store.INheritageFBLike.enabled);
      Assert.True(store.TinkerFBLike.enabled);
      Assert.Equal(2, Saved().CurrentContinue);

      Tap("BackButton");
      Tap("StoreButton");
      // On a second store visit, the unlimited purchase sets continues to 99 and disables both
      // boxes. Its flag is stored together with the earlier like flag.
      AndroidInAppPurchaseManager.AnswerPaidForTest(StoreSceneController.ContinueUnlimitedIAPID);
      Tap("BuyUnlimitedBox", 1f);
      Assert.Equal(99, SaveDataManager.GeneralData.CurrentContinue);
      Assert.False(store.IAP10Box.enabled || store.IAPUnlimitedBox.enabled);
      SaveDataManager.LoadPurchaseData();
      Assert.True(SaveDataManager.PurchaseData.ContinueUnlimitedBought && SaveDataManager.PurchaseData.INheritageFBLiked);
    }

    [Fact]
    public void TheMapWorksPastStageTenAndBackLeavesAfterEscapeWhileZoomed()
    {
      ToStageSelect(11);
      StageSelectSceneController map = Screen<StageSelectSceneController>("StageSelectScene");
      // At stage 11 the fifth map button is enabled, and loading the map logs no exception.
      Assert.True(map.MapButtons[4].enabled);
      Assert.DoesNotContain("Exception", Output);

      Tap("5-Map");
      Assert.Equal("Jakarta", map.StageName.text);
      Assert.False(map.PointButtons[0].enabled);
      Assert.True(map.PointButtons[1].enabled);
      // Escape while zoomed leaves the map for the main menu, and so does Back on a fresh map.
      Escape(3f);
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
      Tap("PlayButton");
      Tap("Normal-Button", 3f);
      Tap("BackButton", 3f);
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
    }

    [Fact]
    public void SavedMuteHoldsAfterALevelLoad()
    {
      ToMainMenu();
      Tap("OptionButton");
      Tap("BGMButton", 1f);
      Tap("BackButton");
      Tap("PlayButton");
      Tap("Easy-Button");
      Assert.Equal("CinematicScene", Engine.LevelName);
      // The BGM mute saved in Options holds after the cinematic level loads, and SFX stays
      // unmuted.
      Assert.True(RGSoundManager.GlobalMuteBGM);
      Assert.False(RGSoundManager.GlobalMuteSFX);
    }

    [Fact]
    public void MusicFadesToSilenceOrFullVolumeFinish()
    {
      RGSoundManager.PlayBackgroundMusic("First", 1f, true);
      // The second track is started with extra arguments and runs for 1.5 seconds. One step after
      // the third track starts, the second track's object is gone.
      RGSoundManager.PlayBackgroundMusic("Second", 1f, true, true, 1f);
      Engine.Run(1.5f);
      RGSoundManager.PlayBackgroundMusic("Third", 1f, true);
      Engine.Step();
      Assert.NotNull(GameObject.Find("Third - BGM"));
      Assert.Null(GameObject.Find("Second - BGM"));

      bool faded = false;
      // Fading out with false runs the callback and keeps the track's object. Fading out with true
      // removes the object.
      RGSoundManager.FadeBackgroundMusicOut(0.5f, false, () => faded = true);
      Engine.Run(1f);
      Assert.True(faded);
      Assert.NotNull(GameObject.Find("Third - BGM"));

      RGSoundManager.PlayBackgroundMusic("Fourth", 1f, true);
      RGSoundManager.FadeBackgroundMusicOut(0.5f, true);
      Engine.Run(1f);
      Assert.Null(GameObject.Find("Fourth - BGM"));
    }

    [Fact]
    public void APausedSoundEffectFinishesOnlyAfterItIsResumed()
    {
      bool finished = false;
      RGSoundManager.PlaySFXOneShot("Roar", 1f, () => finished = true);
      // While paused, the effect's finish callback does not run over 2 seconds. It runs within 2
      // seconds after resuming.
      RGSoundManager.PauseAllSFX();
      Engine.Run(2f);
      Assert.False(finished);
      RGSoundManager.ResumeAllSFX();
      Engine.Run(2f);
      Assert.True(finished);
    }
    #endregion
  }
}
