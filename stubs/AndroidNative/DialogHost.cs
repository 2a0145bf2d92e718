// Host side of the Android Native stand-in (namespace Headless, not part of the plug-in): the
// start's `answer N` and tests press pop-up buttons here; the stand-in device is offline by a setting or a test.
using System;
using System.Collections.Generic;

namespace Headless
{
	public static class Dialogs
	{
		private static readonly List<AndroidPopUpBase> s_open = new List<AndroidPopUpBase>();

		/// <summary>
		/// Presses button N (0-based, as printed) of the most recently opened pop-up still open: it
		/// closes and dispatches "complete". False if none is open or it has no button N.
		/// </summary>
		public static bool Answer(int button)
		{
			AndroidPopUpBase top = Top();
			if (top == null || button < 0 || button >= top.ButtonCount)
				return false;
			s_open.Remove(top);
			top.Press(button);
			return true;
		}

		/// <summary>A native pop-up is modal: while one is open, touches and keys do not reach the game.</summary>
		public static bool IsOpen { get { return Top() != null; } }

		internal static void Opened(AndroidPopUpBase popUp)
		{
			s_open.Add(popUp);
		}

		// A pop-up whose object was destroyed (by a level load) can no longer answer; it is dropped.
		private static AndroidPopUpBase Top()
		{
			s_open.RemoveAll(p => p == null);
			return s_open.Count == 0 ? null : s_open[s_open.Count - 1];
		}
	}

	public static class Device
	{
		/// <summary>
		/// Whether the stand-in device has internet: at the start, true unless the environment variable
		/// GAME_OFFLINE is 1; a test may set it.
		/// </summary>
		public static bool Online { get; set; } = OnlineAtStart();

		internal static bool OnlineAtStart() { return Environment.GetEnvironmentVariable("GAME_OFFLINE") != "1"; }
	}
}
