// Stand-in for the Android Native plug-in's pop-ups (AndroidDialog, AndroidRateUsPopUp and their
// AndroidDialogResult), toasts and message boxes (AndroidNative). A pop-up prints its text and
// numbered buttons and stays open until the host answers it (Headless.Dialogs.Answer); it then
// closes and dispatches "complete" with the pressed result as a boxed int.
using System;
using UnityEngine;

public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}

public abstract class AndroidPopUpBase : EventDispatcher
{
	private string[] m_buttons;
	private AndroidDialogResult[] m_results;

	internal string Title { get; private set; }
	internal int ButtonCount { get { return m_buttons.Length; } }

	// Each pop-up lives on a GameObject of its own, as in the plug-in, so a level load drops it.
	internal static T Open<T>(string kind, string title, string message, string[] buttons, AndroidDialogResult[] results)
		where T : AndroidPopUpBase
	{
		T popUp = new GameObject("AndroidPopUp").AddComponent<T>();
		popUp.Title = title;
		popUp.m_buttons = buttons;
		popUp.m_results = results;
		string list = "";
		for (int i = 0; i < buttons.Length; i++)
			list += " " + i + "=" + buttons[i];
		Console.WriteLine("[" + kind + "] " + title + ": " + message + " buttons:" + list);
		Headless.Dialogs.Opened(popUp);
		return popUp;
	}

	internal void Press(int button)
	{
		AndroidDialogResult result = m_results[button];
		OnPressed(result);
		dispatch("complete", (int)result);
		Destroy(gameObject);
	}

	protected virtual void OnPressed(AndroidDialogResult result)
	{
	}
}

public class AndroidDialog : AndroidPopUpBase
{
	public static AndroidDialog Create(string title, string message, string yes = "Yes", string no = "No")
	{
		return Open<AndroidDialog>("dialog", title, message, new[] { yes, no },
			new[] { AndroidDialogResult.YES, AndroidDialogResult.NO });
	}
}

public class AndroidRateUsPopUp : AndroidPopUpBase
{
	private string m_url;

	public static AndroidRateUsPopUp Create(string title, string message, string url,
		string rate = "Rate", string later = "Later", string no = "No thanks")
	{
		AndroidRateUsPopUp popUp = Open<AndroidRateUsPopUp>("rate us", title, message, new[] { rate, later, no },
			new[] { AndroidDialogResult.RATED, AndroidDialogResult.REMIND, AndroidDialogResult.DECLINED });
		popUp.m_url = url;
		return popUp;
	}

	// Rating opens the store page, as the plug-in does.
	protected override void OnPressed(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.RATED)
			Application.OpenURL(m_url);
	}
}

public static class AndroidNative
{
	public static void ShowToastNotification(string text, int duration)
	{
		Console.WriteLine("[toast] " + text);
	}

	public static void showMessage(string title, string message)
	{
		Console.WriteLine("[message] " + title + ": " + message);
	}
}
