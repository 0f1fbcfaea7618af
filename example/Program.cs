// The host program: starts the loading scene, then steps frames of 1/30 s as the typed commands ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public static void Main(string[] args)
	{
		// Read before Register and Load, since the game scene copies LowHardware into the
		// GameManager when it is built.
		Scenes.LowHardware = args.Contains("low_hardware");
		Scenes.Register();
		// Builds and wakes the loading scene; no frame runs until a command steps one.
		Engine.Load(0);
		string line;
		// Stops at the end of input or once Application.Quit has set Engine.Quit.
		while (!Engine.Quit && (line = Console.ReadLine()) != null)
		{
			string output = Do(line);
			if (output != "") Console.WriteLine(output);
		}
	}

	public static string Do(string line)
	{
		// At most two parts: "touch 10 20" gives the command "touch", rest "10 20" and xy {"10",
		// "20"}.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		string[] xy = rest.Split(' ');
		switch (words[0])
		{
			case "show":
				return Show();
			case "wait":
				Wait(float.Parse(rest, CultureInfo.InvariantCulture));
				return "";
			case "tap":
				return Tap(rest);
			case "key":
				if (!Enum.TryParse(rest, true, out KeyCode key)) return "keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode)));
				// The key is held for one frame and released the next, so GetKeyDown is true in
				// the first of them only.
				Input.Held.Add(key);
				Frame();
				Input.Held.Remove(key);
				Frame();
				return "";
			case "touch":
			case "drag":
				Input.Pointer = true;
				// touch and drag both press the pointer at X Y; Joystick measures its offset from
				// the position of the first pressed frame.
				Input.mousePosition = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
				Frame();
				return "";
			case "release":
				Input.Pointer = false;
				Frame();
				return "";
			case "fire":
				if (!Scenes.FireButton.activeInHierarchy) return "the fire button is not shown";
				// "on" starts shooting; any other word stops it.
				Scenes.Gun.SendMessage(rest == "on" ? "shot_start" : "shot_stop");
				Frame();
				return "";
			default:
				return "commands: show, wait S, tap LABEL, key K, touch X Y, drag X Y, release, fire on, fire off";
		}
	}

	public static void Wait(float seconds)
	{
		// seconds * 30, rounded, is the frame count: wait 0.5 steps 15 frames, wait 0 steps none.
		for (int i = 0; i < Math.Round(seconds * 30); i++) Frame();
	}

	static void Frame()
	{
		if (!Engine.Quit) Engine.Step();
	}

	// Every active Text as "Name: text" and every active Slider as "Name: value/max".
	public static string Show()
	{
		var lines = new List<string>();
		foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			var text = go.GetComponent<Text>();
			if (text != null) lines.Add(go.name + ": " + string.Join(" | ", text.text.Split('\n', StringSplitOptions.RemoveEmptyEntries)));
			var slider = go.GetComponent<Slider>();
			if (slider != null) lines.Add(go.name + ": " + slider.value.ToString("0.#", CultureInfo.InvariantCulture) + "/" + slider.maxValue);
		}
		return string.Join("\n", lines);
	}

	// Clicks the active button named label, or whose child Text reads label.
	public static string Tap(string label)
	{
		GameObject[] active = Engine.Objects.Where(o => o.activeInHierarchy).ToArray();
		// An object with that name that carries a Button wins; otherwise a Text reading label
		// whose parent carries the Button is used.
		Button button = active.Where(o => o.name == label).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null)
			?? active.Where(o => o.GetComponent<Text>() != null && o.GetComponent<Text>().text == label && o.transform.parent != null)
				.Select(o => o.transform.parent.GetComponent<Button>()).FirstOrDefault(b => b != null);
		if (button == null) return "no button " + label;
		if (!button.interactable) return label + " is not interactable";
		button.onClick.Invoke();
		Frame();
		return "";
	}
}
