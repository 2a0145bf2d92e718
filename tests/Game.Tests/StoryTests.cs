/*
 * Plays the story scenes in simulated time and checks what they show and which scene follows. The
 * constructor loads the general, highscore and purchase saves, so every test begins with them in
 * memory. Helpers read a text mesh or a sprite alpha by object name, tap the narrative and wait,
 * or set the PlayerPrefs keys a visual novel reads before its scene loads. The tests first follow
 * each scene's normal flow. They then check the rules that choose the next scene: skips, the
 * endings, the rate pop-up, the ending choice, and the name entry for a ranking score.
 */
using System.Collections.Generic;
using Headless;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>Story scenes: cinematics, visual novels (between stages and in a stage), the tutorial and the result.</summary>
  public class StoryTests : GameTest
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so these loads run before every test. Later tests
    /// read and write GeneralData without loading it themselves.
    /// </summary>
    public StoryTests()
    {
      SaveDataManager.LoadGeneralData();
      SaveDataManager.LoadHighscoreData();
      SaveDataManager.LoadPurchaseData();
    }

    /// <summary>
    /// GameObject.Find returns null for a missing object, so asking for a name that is gone fails
    /// the test with an exception instead of returning empty text.
    /// </summary>
    private static string Text(string name)
    {
      return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    }

    /// <summary>
    /// The assertions read this alpha as 0 for a hidden sprite and 1 for a fully shown one, with
    /// values in between while fading.
    /// </summary>
    private static float Alpha(string name)
    {
      return GameObject.Find(name).GetComponent<UnitySpriteController>().Alpha;
    }

    /// <summary>A tap anywhere on the novel (released), then the given seconds.</summary>
    private static void TapAndWait(float seconds)
    {
      Assert.True(Show.Tap("Narrative"));
      Engine.Run(seconds);
    }

    /// <summary>
    /// Both keys are set before LoadLevel so the scene starts with this title and stage. Half a
    /// second of run time lets the first line start writing.
    /// </summary>
    private static void PlayNovel(string title, int stage)
    {
      PlayerPrefs.SetInt("SelectedStage", stage);
      PlayerPrefs.SetString("VisualNovelSceneName", title);
      Engine.LoadLevel("VisualNovelScene");
      Engine.Run(0.5f);
    }

    // ---------------------------------------------------------------- jobs

    [Fact]
    public void PrologueCinematicShowsItsFramesAndSubtitlesInOrderThenOpensStageSelect()
    {
      // The title key chooses which cinematic the scene plays.
      PlayerPrefs.SetString("CinematicSceneName", "Prologue");
      Engine.LoadLevel("CinematicScene");
      Engine.Run(1);
      string screen = Show.Screen();
      Assert.Contains("sprite Prologue1", screen);
      Assert.DoesNotContain("Prologue2", screen);
      // The doubled backslash matches the escaped newline the screen dump prints inside the first
      // subtitle, which spans two lines.
      Assert.Contains("text   Subtitle (480, 60) \"Prologue,\\nsubtitle 1\"", screen);

      // By 4 s the first subtitle is gone. By 5 s the second frame has replaced the first and
      // shows its own subtitle. The third subtitle follows by 9 s.
      Engine.Run(3);
      Assert.Null(GameObject.Find("Subtitle"));
      Engine.Run(1);
      screen = Show.Screen();
      Assert.Contains("sprite Prologue2", screen);
      Assert.DoesNotContain("Prologue1", screen);
      Assert.Contains("\"Prologue, subtitle 2\"", screen);
      Engine.Run(4);
      Assert.Contains("\"Prologue, subtitle 3\"", Show.Screen());

      // By 13 s the cinematic has handed over to MainScene, where the scene manager reports the
      // stage select screen.
      Engine.Run(4);
      Assert.Equal("MainScene", Engine.LevelName);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);
    }

    [Fact]
    public void Scene1PrologueWritesLineByLineMovesItsActorAndEndsInTheTutorial()
    {
      // Shortly after loading, only part of the first line is written, between 1 and 39
      // characters.
      PlayNovel("Scene1Prologue", 1);
      string first = Text("Narrative");
      Assert.True(first.Length > 0 && first.Length < 40, first);
      Assert.Contains("button Skip", Show.Screen());

      // A tap while the line is written shows all of it; the next tap goes on.
      TapAndWait(0.1f);
      Assert.StartsWith("Scene1Prologue, line 1", Text("Narrative"));
      Assert.EndsWith("line 1\n", Text("Narrative"));
      TapAndWait(2);
      Assert.EndsWith("line 1\n\nScene1Prologue, line 2\n", Text("Narrative"));

      // The actor enters with the dialogue box and speaks.
      Assert.Equal(0f, Alpha("RetaNormal"));
      // Before this tap the actor is fully transparent. Three seconds after it, the actor, her
      // smile sprite and the box are fully shown. The line has moved to the dialogue text under
      // the speaker's name, leaving the narrative empty.
      TapAndWait(3);
      Assert.Equal(1f, Alpha("RetaNormal"));
      Assert.Equal(1f, Alpha("RetaSmile"));
      Assert.Equal(1f, Alpha("Box"));
      Assert.Equal("Reta", Text("Name"));
      Assert.Equal("\"Scene1Prologue, line 3\"\n", Text("Dialogue"));
      Assert.Equal("", Text("Narrative"));

      // Her expression changes as her next line appears.
      TapAndWait(3);
      // The smile fades to 0 while the angry sprite is fully shown. The dialogue may still be
      // writing, so only its start is checked.
      Assert.Equal(0f, Alpha("RetaSmile"));
      Assert.Equal(1f, Alpha("RetaAngry"));
      Assert.StartsWith("\"Scene1Prologue, line 4", Text("Dialogue"));

      TapAndWait(3);
      Assert.StartsWith("Scene1Prologue, line 5", Text("Dialogue"));
      Assert.DoesNotContain("text   Name", Show.Screen());

      // She leaves with the box, and the novel ends in the tutorial of stage 1.
      Assert.True(Show.Tap("Narrative"));
      // Three tenths of a second into the exit, every sprite is below full alpha and the actor has
      // moved right past x 750.
      Engine.Run(0.3f);
      Assert.True(Alpha("RetaNormal") < 1f && Alpha("RetaAngry") < 1f && Alpha("Box") < 1f);
      Assert.True(GameObject.Find("RetaNormal").transform.position.x > 750f);
      // The tutorial load is logged 0.8 s after the tap. The scene manager reports the tutorial
      // only after one more short run.
      Engine.Run(0.5f);
      Assert.Contains("[level] TutorialScene", Output);
      Engine.Run(0.1f);
      Assert.Equal("TutorialScene", SceneManager.CurrentScene);
      Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void TutorialTurnsPagesAndRightOnTheLastLoadsTheGameplayScene()
    {
      // Loaded directly, the tutorial opens on page 1 with a Right button but no Left button.
      Engine.LoadLevel("TutorialScene");
      Engine.Run(1);
      string screen = Show.Screen();
      Assert.Contains("sprite Page1", screen);
      Assert.Contains("button Right", screen);
      Assert.DoesNotContain("button Left", screen);

      Assert.True(Show.Tap("Right"));
      Engine.Run(1);
      screen = Show.Screen();
      Assert.Contains("sprite Page2", screen);
      Assert.DoesNotContain("sprite Page1", screen);
      // The page label counts out of 4, and Left appears from page 2 onward.
      Assert.Contains("text   PageNumber (480, 40) \"2 / 4\"", screen);
      Assert.Contains("button Left", screen);

      Assert.True(Show.Tap("Left"));
      Engine.Run(1);
      Assert.Contains("sprite Page1", Show.Screen());
      Assert.Equal("1 / 4", Text("PageNumber"));

      // Three Right taps go from page 1 to page 4. A fourth Right on the last page loads the
      // gameplay scene.
      for (int page = 2; page <= 4; page++)
      {
        Assert.True(Show.Tap("Right"));
        Engine.Run(1);
      }
      Assert.Contains("sprite Page4", Show.Screen());
      Assert.True(Show.Tap("Right"));
      Engine.Run(1);
      Assert.Contains("[level] GameplayScene", Output);
    }

    [Fact]
    public void ResultAfterAStageCountsTheScoreShowsUnlocksAndNextOpensTheEpilogue()
    {
      // The saved score is 12345 and the stage is 3. The three Result keys choose the unlocks, and
      // their values 2 and 1 come back below in the rakyan2 and special1 sprite names.
      SaveDataManager.GeneralData.CurrentScore = 12345;
      SaveDataManager.SaveGeneralData();
      PlayerPrefs.SetInt("SelectedStage", 3);
      PlayerPrefs.SetInt("ResultPedia", 1);
      PlayerPrefs.SetInt("ResultRakyan", 2);
      PlayerPrefs.SetInt("ResultWeapon", 1);
      Engine.LoadLevel("ResultScene");
      Engine.Run(1.5f);
      // At 1.5 s the score text is still counting, strictly between 0 and 12345. By 3 s it shows
      // the full value.
      int counting = int.Parse(Text("ScoreText"));
      Assert.True(counting > 0 && counting < 12345, counting.ToString());
      Engine.Run(1.5f);
      Assert.Equal("12345", Text("ScoreText"));

      // The unlocks come one after another: the pedia entry with its stamp by 4.5 s, the rakyan
      // image by 7 s, and the special image by 10 s. By then ResultRakyan has been deleted, so
      // GetInt returns the default -1.
      Engine.Run(1.5f);
      Assert.Equal("New Pedia", Text("ScoreText"));
      Assert.Contains("sprite UnlockedStamp", Show.Screen());
      Engine.Run(2.5f);
      Assert.Equal("Result/rakyan2", GameObject.Find("UnlockedRakyan").GetComponent<SpriteRenderer>().sprite.name);
      Assert.Contains("sprite UnlockedRakyan", Show.Screen());
      Engine.Run(3);
      Assert.Equal("Result/special1", GameObject.Find("UnlockedSpecial").GetComponent<SpriteRenderer>().sprite.name);
      Assert.Equal(-1, PlayerPrefs.GetInt("ResultRakyan", -1));

      // No ad can load here, so Next comes at once after the unlocks.
      Engine.Run(1);
      Assert.Contains("button Next (820, 110)", Show.Screen());
      Assert.True(Show.Tap("Next"));
      Engine.Run(1.5f);
      // Next after stage 3 stores Scene3Epilogue as the novel title and loads the visual novel
      // scene, whose instance takes that name.
      Assert.Contains("[level] VisualNovelScene", Output);
      Assert.Equal("Scene3Epilogue", PlayerPrefs.GetString("VisualNovelSceneName", ""));
      Assert.Equal("Scene3Epilogue", VisualNovel.Instance.name);
      Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void ResultAfterAGameOverTakesANameForARankingScoreThenResetsToTheSplash()
    {
      // From the saves loaded in the constructor, a game-over score of 5000 ranks. The highscore
      // stamp shows, and Next stays hidden until a name is entered.
      SaveDataManager.GeneralData.CurrentScore = 5000;
      SaveDataManager.GeneralData.CurrentStage = 4;
      SaveDataManager.SaveGeneralData();
      PlayerPrefs.SetInt("ResultGameOver", 1);
      Engine.LoadLevel("ResultScene");
      Engine.Run(5);
      Assert.Contains("sprite HighscoreStamp", Show.Screen());
      Assert.DoesNotContain("button Next", Show.Screen());

      // The lowercase name is stored in uppercase as the top Normal entry. The highscore file is
      // reloaded so the entry is read back from disk.
      Assert.True(Engine.Type("ace"));
      Engine.Run(2);
      SaveDataManager.LoadHighscoreData();
      HighscoreData best = SaveDataManager.GetHighscores(Difficulty.Normal)[0];
      Assert.Equal("ACE", best.Name);
      Assert.Equal(5000, best.Score);

      // Next after a game over resets the general save to stage 1 and score 0 and returns to the
      // splash.
      Assert.True(Show.Tap("Next"));
      Engine.Run(2);
      Assert.Equal("MainScene", Engine.LevelName);
      Assert.Equal("SplashScene", SceneManager.CurrentScene);
      SaveDataManager.LoadGeneralData();
      Assert.Equal(1, SaveDataManager.GeneralData.CurrentStage);
      Assert.Equal(0, SaveDataManager.GeneralData.CurrentScore);
    }

    [Fact]
    public void EveryStageDialogueLoadsHiddenAndPlaysThrough()
    {
      // The in-stage novels are built here without a gameplay scene, so the test creates a main
      // camera at the screen centre itself. Camera.main finds it only through the MainCamera tag.
      new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
      Camera.main.transform.position = new Vector3(480, 320, -10);
      // Stages 1 to 10 each load their SceneNGame novel, which starts inactive.
      for (int stage = 1; stage <= 10; stage++)
      {
        // As GameManager loads it, hidden until the player has moved into place.
        VisualNovelData.Load("Scene" + stage + "Game");
        VisualNovelData.CreateVisualNovel();
        VisualNovel.SetVNOnGameplay();
        VisualNovel novel = VisualNovel.Instance;
        Assert.False(novel.gameObject.activeSelf);
        Engine.Step();

        // As Player shows it.
        bool ended = false;
        novel.gameObject.SetActive(true);
        // The callback sets ended when the novel is destroyed. Two taps play it through, and the
        // second line's speaker is Guardian. After the last tap the instance is destroyed, which
        // Unity's overloaded == reports as equal to null.
        VisualNovel.OnVNDestroyed = delegate () { ended = true; };
        VisualNovel.IsInputChecking = true;
        VisualNovel.NextEvent();
        Engine.Run(3);
        Assert.Contains("text   Dialogue", Show.Screen());
        TapAndWait(3);
        Assert.Equal("Guardian", Text("Name"));
        Assert.False(ended);
        TapAndWait(0.5f);
        Assert.True(ended);
        Assert.True(novel == null);
      }
      Assert.DoesNotContain("Exception", Output);
    }

    // ---------------------------------------------------------------- rules

    [Fact]
    public void SkipEndsTheCinematicAtOnceAndTheEndingRollsCreditsBeforeTheRatePopUp()
    {
      // Skip one second in reaches the stage select within 0.1 s.
      Engine.LoadLevel("CinematicScene");
      Engine.Run(1);
      Assert.True(Show.Tap("Skip"));
      Engine.Run(0.1f);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);

      PlayerPrefs.SetString("CinematicSceneName", "Ending");
      Engine.LoadLevel("CinematicScene");
      // The Ending credits show Line1 by 11 s and Line8 by 99 s. The rate pop-up is logged only
      // after three more seconds.
      Engine.Run(11);
      Assert.Contains("text   Line1", Show.Screen());
      Engine.Run(88);
      Assert.Contains("text   Line8", Show.Screen());
      Assert.DoesNotContain("Rate Us", Output);
      Engine.Run(3);
      Assert.Contains("[rate us] Rate Us", Output);

      // Skipped, the other ending asks at once.
      PlayerPrefs.SetString("CinematicSceneName", "EndingTrue");
      Engine.LoadLevel("CinematicScene");
      Engine.Run(1);
      Assert.Contains("sprite EndingTrue1", Show.Screen());
      // Splitting on the phrase gives its count plus one. One more piece after the tap means Skip
      // raised the pop-up at once, with no Step.
      int asked = Output.Split("Rate Us").Length;
      Assert.True(Show.Tap("Skip"));
      Assert.Equal(asked + 1, Output.Split("Rate Us").Length);
    }

    [Fact]
    public void EachAnswerToTheRatePopUpResetsTheProgressAndReturnsToTheSplash()
    {
      // answer: 0 rate, 1 later, 2 decline
      foreach (int answer in new[] { 0, 1, 2 })
      {
        // Each round clears IsRated and sets stage 12 before the ending. Skip raises the pop-up,
        // and the answer is given straight away.
        SaveDataManager.GeneralData.IsRated = false;
        SaveDataManager.GeneralData.CurrentStage = 12;
        SaveDataManager.SaveGeneralData();
        PlayerPrefs.SetString("CinematicSceneName", "EndingTrue");
        Engine.LoadLevel("CinematicScene");
        Engine.Run(0.5f);
        Assert.True(Show.Tap("Skip"));
        Assert.True(Dialogs.Answer(answer));
        Engine.Run(0.1f);
        // Choosing rate logs the store URL and stays in the cinematic. The reset to the splash
        // follows only after the application is paused.
        if (answer == 0)
        {
          Assert.Contains("[url] market://", Output);
          Assert.Equal("CinematicScene", Engine.LevelName);
          Engine.ApplicationPause(true);
          Engine.Run(0.1f);
        }
        Assert.Equal("MainScene", Engine.LevelName);
        Assert.Equal("SplashScene", SceneManager.CurrentScene);
        SaveDataManager.LoadGeneralData();
        Assert.Equal(1, SaveDataManager.GeneralData.CurrentStage);
        // Rate and decline both leave the game marked rated, and later leaves it unrated. In every
        // case the stage goes back to 1.
        Assert.Equal(answer != 1, SaveDataManager.GeneralData.IsRated);
      }

      // Once rated, the ending goes straight to the splash.
      PlayerPrefs.SetString("CinematicSceneName", "EndingTrue");
      Engine.LoadLevel("CinematicScene");
      Engine.Run(11);
      Assert.Equal("MainScene", Engine.LevelName);
    }

    [Fact]
    public void EachNovelEndsWhereTheStoryGoesOn()
    {
      // Skip ends a skippable novel: another prologue goes to the gameplay scene.
      PlayNovel("Scene2Prologue", 2);
      // Skip on this prologue logs the gameplay load without any Step.
      Assert.True(Show.Tap("Skip"));
      Assert.Contains("[level] GameplayScene", Output);

      // An epilogue goes back to the stage map.
      PlayNovel("Scene2Epilogue", 2);
      Assert.True(Show.Tap("Skip"));
      Engine.Run(0.1f);
      Assert.Equal("MainScene", Engine.LevelName);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);

      // The last epilogues go to their ending cinematics.
      foreach (KeyValuePair<int, string> ending in new Dictionary<int, string> { { 11, "Ending" }, { 12, "EndingTrue" } })
      {
        PlayNovel("Scene" + ending.Key + "Epilogue", ending.Key);
        Assert.True(Show.Tap("Skip"));
        Assert.Equal("CinematicScene", Engine.LevelName);
        Assert.Equal(ending.Value, PlayerPrefs.GetString("CinematicSceneName", ""));
      }
    }

    [Fact]
    public void Scene10EpilogueOffersTheEndingChoiceWithTheTrueEndingLockedUntilTheGameIsBeaten()
    {
      // The options appear only after Skip. Before GameBeatenCounter is raised, Option1 keeps
      // stage 10, while Option2 selects stage 11 and loads its prologue.
      PlayNovel("Scene10Epilogue", 10);
      Assert.DoesNotContain("sprite Option", Show.Screen());
      Assert.True(Show.Tap("Skip"));
      Engine.Run(1.5f);
      Assert.Contains("button Option1", Show.Screen());
      Assert.True(Show.Tap("Option1"));
      Engine.Run(1.5f);
      Assert.Equal(10, PlayerPrefs.GetInt("SelectedStage", 0));

      Assert.True(Show.Tap("Option2"));
      Engine.Run(1.5f);
      Assert.Equal(11, PlayerPrefs.GetInt("SelectedStage", 0));
      Assert.Equal("Scene11Prologue", VisualNovel.Instance.name);

      // Once the counter is 1, Option1 selects stage 12 and loads its prologue.
      SaveDataManager.GeneralData.GameBeatenCounter = 1;
      PlayNovel("Scene10Epilogue", 10);
      Assert.True(Show.Tap("Skip"));
      Engine.Run(1.5f);
      Assert.True(Show.Tap("Option1"));
      Engine.Run(1.5f);
      Assert.Equal(12, PlayerPrefs.GetInt("SelectedStage", 0));
      Assert.Equal("Scene12Prologue", VisualNovel.Instance.name);
    }

    [Fact]
    public void TutorialSkipLoadsTheGameplaySceneAtOnce()
    {
      // Skip two tenths of a second in logs the gameplay load within a second.
      Engine.LoadLevel("TutorialScene");
      Engine.Run(0.2f);
      Assert.True(Show.Tap("Skip"));
      Engine.Run(1);
      Assert.Contains("[level] GameplayScene", Output);
    }

    [Fact]
    public void AGameOverScoreThatDoesNotRankAsksNoName()
    {
      SaveDataManager.LoadHighscoreData();
      // Five entries of 9000 are added with 0 as the first argument, so a score of 100 does not
      // rank. No stamp shows, Type returns false, and Next appears without a name.
      for (int i = 0; i < 5; i++) SaveDataManager.AddHighScore(0, "TOP", 9000);
      SaveDataManager.GeneralData.CurrentScore = 100;
      PlayerPrefs.SetInt("ResultGameOver", 1);
      Engine.LoadLevel("ResultScene");
      Engine.Run(5);
      Assert.DoesNotContain("sprite HighscoreStamp", Show.Screen());
      Assert.False(Engine.Type("X"));
      Assert.Contains("button Next", Show.Screen());
    }
  }
}
