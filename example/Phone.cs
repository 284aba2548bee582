// The phone's part: taps and held buttons as NGUI sends them, the device tilt, and the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Phone
{
	/// <summary>Starts the game afresh, keeping the player's data unless wipe.</summary>
	public static void Start(bool wipe = true)
	{
		Scenes.Register();
		if (wipe)
			Engine.Reset();
		SceneManager.LoadScene("Menu");
		Engine.Frame();
	}

	/// <summary>The active object of that name that a tap can reach: NGUI needs its collider on.</summary>
	static GameObject Touchable(string name)
	{
		GameObject target = GameObject.Find(name);
		Collider collider = target == null ? null : target.GetComponent<Collider>();
		return collider != null && collider.enabled ? target : null;
	}

	public static bool Tap(string name)
	{
		GameObject target = Touchable(name);
		if (target == null)
			return false;
		target.SendMessage("OnPress", true);
		target.SendMessage("OnPress", false);
		target.SendMessage("OnClick");
		Engine.Frame();
		return true;
	}

	public static bool Press(string name, bool pressed)
	{
		GameObject target = Touchable(name);
		if (target == null)
			return false;
		target.SendMessage("OnPress", pressed);
		Engine.Frame();
		return true;
	}

	public static void Tilt(float x)
	{
		Input.acceleration = new Vector3(x, 0, 0);
		Engine.Frame();
	}

	/// <summary>The text of every active label, by object name.</summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			screen.AppendLine("  " + label.name + ": " + label.text);
		return screen.ToString();
	}

	/// <summary>Plays one typed line; returns what the phone shows for it.</summary>
	public static string Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words.Length == 0 ? "" : words[0])
		{
			case "tap": return Tap(arg) ? "" : "  nothing to tap: " + arg + "\n";
			case "press": return Press(arg, true) ? "" : "  nothing to press: " + arg + "\n";
			case "release": return Press(arg, false) ? "" : "  nothing to release: " + arg + "\n";
			case "tilt": Tilt(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
			case "wait": Engine.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); return "";
			case "screen": return Screen();
			case "quit": Engine.Quit(); return "";
			case "": return "";
			default: return "  commands: tap NAME, press NAME, release NAME, tilt X, wait SECONDS, screen, quit\n";
		}
	}
}
