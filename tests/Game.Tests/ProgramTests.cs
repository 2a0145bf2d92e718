/*
 * Runs the built game as a child dotnet process, writes a whole scripted session to its standard
 * input, and checks the printed log after the process exits. The save folder is a fresh temporary
 * directory passed in through the GAME_DATA_PATH environment variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
  /// <summary>The start command, driven on standard input as a user drives it.</summary>
  public class ProgramTests
  {
    [Fact]
    public void TheReadmeExampleRuns()
    {
      // A new GUID folder on each run means saves left by earlier runs cannot change what the
      // splash creates.
      string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
      ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll"))
      {
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        UseShellExecute = false,
      };
      start.Environment["GAME_DATA_PATH"] = data;
      using (Process game = Process.Start(start))
      {
        game.StandardInput.Write("wait 6\nkey escape\nanswer 1\nwait 2\ntap EnterButton\nwait 3\ntap PlayButton\nwait 3\ntap Normal-Button\nwait 3\ntap Skip\nwait 3\nshow\n");
        // Closing standard input ends the script, and ReadToEnd then returns only once the game
        // stops writing.
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();

        Assert.StartsWith("[level] MainScene", output);
        // Carriage returns are stripped so that the two-line match also holds for Windows line
        // endings.
        Assert.Contains("[level] CinematicScene\n[level] MainScene", output.Replace("\r", ""));
        Assert.Contains("button 1-Map (180, 430)", output);
        Assert.Contains("[dialog] Exit: Do you want to exit game? buttons: 0=Yes 1=No", output);
        Assert.DoesNotContain("Exception", output);
        Assert.True(File.Exists(Path.Combine(data, "Data", "GeneralData.txt")));
      }
      Directory.Delete(data, true);
    }
  }
}
