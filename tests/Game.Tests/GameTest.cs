using System;
using System.IO;
using Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
  /// <summary>
  /// Each test runs on a fresh engine with its own GAME_DATA_PATH, and reads what the game printed.
  /// The Data folder is made beforehand: SaveDataManager makes it only once per process, in its
  /// static constructor, as on a device.
  /// </summary>
  public abstract class GameTest : IDisposable
  {
    protected readonly string DataPath;
    private readonly StringWriter m_output = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    protected GameTest()
    {
      DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(DataPath, "Data"));
      Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
      Console.SetOut(m_output);
      Engine.Reset();
    }

    /// <summary>Everything printed since the test began.</summary>
    protected string Output { get { return m_output.ToString(); } }

    /// <summary>Starts as the program does: MainScene, then the given seconds of play.</summary>
    protected static void Start(float seconds)
    {
      Engine.LoadLevel("MainScene");
      Engine.Step();
      Engine.Run(seconds);
    }

    /// <summary>
    /// Loads the gameplay level for a stage as the stage map leaves it: the saved game with this
    /// difficulty, and PlayerPrefs SelectedStage.
    /// </summary>
    protected static void StartStage(int stage, Difficulty difficulty)
    {
      SaveDataManager.LoadGeneralData();
      SaveDataManager.GeneralData.CurrentDifficulty = difficulty;
      UnityEngine.PlayerPrefs.SetInt("SelectedStage", stage);
      Engine.LoadLevel("GameplayScene");
      Engine.Step();
    }

    /// <summary>Runs frames until the condition holds or the seconds run out; true if it held.</summary>
    protected static bool RunUntil(float seconds, Func<bool> condition)
    {
      for (int i = 0; i < (int)(seconds * 60); i++)
      {
        Engine.Step();
        if (condition()) return true;
      }
      return false;
    }

    public void Dispose()
    {
      Engine.Reset();
      Console.SetOut(m_console);
      try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
  }
}
