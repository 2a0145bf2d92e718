/*
 * Drives the start of the game in simulated time: the splash, the Enter button on the start
 * screen, and the Escape exit dialog. Each test begins through the base class's Start with a
 * number of seconds. It then advances the engine with Run or Step and reads the scene name, the
 * screen dump and the output log.
 */
using System.IO;
using Headless;
using Xunit;

namespace Game.Tests
{
  /// <summary>The start: splash, start screen, exit dialog.</summary>
  public class StartTests : GameTest
  {
    [Fact]
    public void SplashMakesTheSavesAndHandsOnToTheStartScreen()
    {
      Start(3f);
      Assert.Equal("SplashScene", SceneManager.CurrentScene);
      foreach (string name in new[] { "GeneralData", "HighscoreData", "mDat" })
        Assert.True(File.Exists(Path.Combine(DataPath, "Data", name + ".txt")), name);
      // The flag is cleared first, so the assertion after the call shows that this load attempt
      // set it.
      SaveDataManager.InterstisialAdFailed = false;
      AndroidAdMobController.instance.LoadInterstitialAd();
      Assert.True(SaveDataManager.InterstisialAdFailed);

      Engine.Run(3f);
      Assert.Equal("StartScene", SceneManager.CurrentScene);
      string screen = Show.Screen();
      Assert.Contains("button EnterButton", screen);
      Assert.DoesNotContain("TinkerLogo", screen);
    }

    [Fact]
    public void EnterWaitsForTheIntroThenOpensTheMainMenu()
    {
      Start(5f);
      Assert.True(Show.Tap("EnterButton"));
      Assert.Equal("StartScene", SceneManager.CurrentScene);

      // The first tap during the intro leaves the scene unchanged. Two seconds later the button
      // sits at (480, 160), and a second tap opens the main menu within one more second.
      Engine.Run(2f);
      Assert.Contains("button EnterButton (480, 160)\n", Show.Screen().Replace("\r", ""));
      Assert.True(Show.Tap("EnterButton"));
      Engine.Run(1f);
      Assert.Equal("MainMenuScene", SceneManager.CurrentScene);
      Assert.Contains("button PlayButton", Show.Screen());
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
      Start(8f);
      Engine.PressKey(UnityEngine.KeyCode.Escape);
      Engine.Step();
      Assert.Contains("[dialog] Exit: Do you want to exit game? buttons: 0=Yes 1=No", Output);
      Assert.True(Dialogs.Answer(1));
      Engine.Step();
      Assert.False(Engine.QuitRequested);
      // With the dialog already closed, a further answer returns false.
      Assert.False(Dialogs.Answer(0));

      Engine.PressKey(UnityEngine.KeyCode.Escape);
      Engine.Step();
      // Answering Yes requests quit at once, with no Step needed.
      Assert.True(Dialogs.Answer(0));
      Assert.True(Engine.QuitRequested);
    }
  }
}
