// The start: does the engine's part for the game's scripts. Loads level MainScene, then reads one command a line
// from standard input (see README.md) and runs frames of game time, until input ends or the game quits.
using System;
using System.Globalization;
using Headless;
using UnityEngine;

public static class Program
{
  public static void Main(string[] args)
  {
    Engine.LoadLevel("MainScene");
    Engine.Step();
    string line;
    // The quit flag is tested before each read, so after quit no further line is consumed; a null
    // from ReadLine means input ended.
    while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
    {
      // Splitting drops empty entries, so extra spaces between words are harmless; only spaces
      // separate words.
      string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0 || words[0].StartsWith("#")) continue;
      try
      {
        // The trimmed line goes along whole so tap and type can take text that contains spaces.
        Run(words, line.Trim());
      }
      catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
      {
        Console.WriteLine("? " + line.Trim() + "  (commands: wait S, tap NAME, down F X Y, move F X Y, up F, key escape, type TEXT, answer N, pause, resume, show, quit)");
      }
    }
  }

  /// <summary>
  /// Invariant culture, so "0.5" parses the same under any locale.
  /// </summary>
  private static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

  private static void Run(string[] words, string line)
  {
    switch (words[0])
    {
      case "wait":
        Engine.Run(Number(words[1]));
        break;
      case "tap":
        // Substring(4) drops "tap" and the space after it: "tap Play Button" gives "Play Button".
        string name = line.Substring(4).Trim();
        if (!Show.Tap(name)) Console.WriteLine("? no object '" + name + "' is shown");
        break;
      case "down":
        // The finger id is truncated to int: "down 0 100 200" puts finger 0 at (100, 200).
        Engine.TouchDown((int)Number(words[1]), Number(words[2]), Number(words[3]));
        Engine.Step();
        break;
      case "move":
        Engine.TouchMove((int)Number(words[1]), Number(words[2]), Number(words[3]));
        Engine.Step();
        break;
      case "up":
        Engine.TouchUp((int)Number(words[1]));
        Engine.Step();
        break;
      case "key":
        if (words[1] != "escape") throw new FormatException();
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        break;
      case "type":
        if (!Engine.Type(line.Substring(4).Trim())) Console.WriteLine("? no keyboard is open");
        Engine.Step();
        break;
      case "answer":
        if (!Dialogs.Answer((int)Number(words[1]))) Console.WriteLine("? no dialog is open with button " + words[1]);
        Engine.Step();
        break;
      case "pause":
      case "resume":
        Engine.ApplicationPause(words[0] == "pause");
        Engine.Step();
        break;
      case "show":
        // wait and show run no extra step; input commands step once so the game sees them.
        Console.Write(Show.Screen());
        break;
      case "quit":
        Engine.QuitRequested = true;
        break;
      default:
        // Unknown commands end up in Main's usage message.
        throw new FormatException();
    }
  }
}
