using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Input as a player gives it: frames, taps, swipes, the back key, button clicks and toggles.
/// The example and the tests drive the game through it.
/// </summary>
public static class Player
{
	public const float FrameTime = 1f / 60f;
	static readonly Vector2 center = new Vector2(540, 960);

	public static void Step()
	{
		Host.Frame(FrameTime);
	}

	public static void Wait(float seconds)
	{
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
		for (int i = 0; i < frames && !Application.quitRequested; i++)
			Step();
	}

	public static void Tap()
	{
		Input.SetTouch(center, TouchPhase.Began);
		Step();
		Input.SetTouch(center, TouchPhase.Ended);
		Step();
	}

	public static void Swipe(float dx)
	{
		Input.SetTouch(center, TouchPhase.Began);
		Step();
		for (int i = 1; i <= 10; i++)
		{
			Input.SetTouch(center + new Vector2(dx * i / 10f, 0), TouchPhase.Moved);
			Step();
		}
		Input.SetTouch(center + new Vector2(dx, 0), TouchPhase.Ended);
		Step();
	}

	public static void Escape()
	{
		Input.SetKeyDown(KeyCode.Escape);
		Step();
	}

	/// <summary>
	/// Clicks an active Button found by object name or path; returns why it was refused, or null.
	/// </summary>
	public static string Click(string name)
	{
		Button b = Find<Button>(name);
		if (b == null)
			return "no active button " + name;
		if (!b.interactable)
			return name + " is not interactable";
		b.onClick.Invoke();
		Step();
		return null;
	}

	public static string SetToggle(string name, bool on)
	{
		Toggle t = Find<Toggle>(name);
		if (t == null)
			return "no active toggle " + name;
		if (!t.interactable)
			return name + " is not interactable";
		t.isOn = on;
		Step();
		return null;
	}

	public static T Find<T>(string name) where T : Component
	{
		foreach (T c in Object.FindObjectsOfType<T>())
		{
			string path = Path(c.transform);
			if (path == name || path.EndsWith("/" + name))
				return c;
		}
		return null;
	}

	public static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// Every active Text by path.
	/// </summary>
	public static Dictionary<string, string> Texts()
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (Text t in Object.FindObjectsOfType<Text>())
			if (!string.IsNullOrEmpty(t.text) && !InClosedMenu(t.transform))
				texts[Path(t.transform)] = t.text;
		return texts;
	}

	// A closed Menu panel is out of view (its animator keeps it off screen).
	static bool InClosedMenu(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			Menu m = t.GetComponent<Menu>();
			if (m != null && !m.isOpen)
				return true;
		}
		return false;
	}
}
