/*
 * Reads stdin line by line, turning each command into Player or Host input and then printing only
 * the on-screen texts that changed. Print keeps the previous snapshot, compares it with
 * Player.Texts and returns the new one, which becomes the baseline for the next command. The loop
 * stops on end of input or once a quit has been requested, and then Host.ApplicationQuit runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the scene, runs frames at 1/60 s and turns the commands typed
/// on stdin into input, printing the on-screen texts that change.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// A fixed seed makes the same input give the same output.
		UnityEngine.Random.InitState(1);
		GameScene.Build();
		// One frame runs before the first print, so texts set during startup are shown.
		Player.Step();
		Dictionary<string, string> shown = Print(new Dictionary<string, string>());
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			// Everything after '#' is dropped: "tap # hit" becomes "tap".
			line = line.Split('#')[0].Trim();
			if (line.Length == 0)
				continue;
			Console.WriteLine("> " + line);
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string refused = null;
			switch (w[0])
			{
				case "wait": Player.Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "tap": Player.Tap(); break;
				case "swipe": Player.Swipe(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "key": Player.Escape(); break;
				case "click": refused = Player.Click(w[1]); break;
				// Only an explicit third word "on" turns the toggle on; a missing or different
				// word turns it off.
				case "toggle": refused = Player.SetToggle(w[1], w.Length > 2 && w[2] == "on"); break;
				case "pause": Host.ApplicationPause(true); break;
				case "unpause": Host.ApplicationPause(false); break;
				case "screen": Screen(); break;
				case "quit": Application.Quit(); break;
				default: refused = "unknown command"; break;
			}
			if (refused != null)
				Console.WriteLine("  refused: " + refused);
			shown = Print(shown);
		}
		Host.ApplicationQuit();
		return 0;
	}

	static Dictionary<string, string> Print(Dictionary<string, string> before)
	{
		Dictionary<string, string> now = Player.Texts();
		foreach (KeyValuePair<string, string> t in now)
		{
			string old;
			// Entries that are new or have changed are printed: a text going from "Ready" to
			// "Paused" prints its path with "Paused".
			if (!before.TryGetValue(t.Key, out old) || old != t.Value)
				Console.WriteLine("  " + t.Key + ": " + t.Value);
		}
		// Paths that were shown before but are missing now are reported as "(gone)".
		foreach (string key in before.Keys)
			if (!now.ContainsKey(key))
				Console.WriteLine("  " + key + ": (gone)");
		return now;
	}

	static void Screen()
	{
		foreach (KeyValuePair<string, string> t in Player.Texts())
			Console.WriteLine("  " + t.Key + ": " + t.Value);
		foreach (string label in GUI.labels)
			Console.WriteLine("  GUI: " + label);
		Console.WriteLine("  state: " + GameManager.instance.gState + ", level " + GameManager.instance.level);
		Console.WriteLine("  marker: " + GameManager.instance.marker.transform.position);
		foreach (GameObject e in GameManager.instance.em.energies)
			if (e.activeInHierarchy)
				Console.WriteLine("  " + e.name + ": " + e.transform.position);
		Console.WriteLine("  chaser: " + GameManager.instance.chaser.transform.position);
	}
}
