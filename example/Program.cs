using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part through the stand-in, starting at scene 0, and turns lines of
/// standard input into what a finger, the UI's buttons and the physics engine would deliver.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string screen = "1080x1920";
		string data = "save";
		int seed = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--screen")
				screen = args[i + 1];
			else if (args[i] == "--data")
				data = args[i + 1];
			else if (args[i] == "--seed")
				seed = int.Parse(args[i + 1]);
		}

		string[] size = screen.Split('x');
		Scenes.RegisterAll();
		Host.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
		Directory.CreateDirectory(data);
		Host.SetDataPath(Path.GetFullPath(data));
		UnityEngine.Random.InitState(seed);
		Host.Begin();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Execute(line);
		}
	}

	// Runs one command line; words are split on spaces, "quoted names" kept whole.
	public static void Execute(string line)
	{
		if (line.TrimStart().StartsWith("#"))
			return;
		List<string> words = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
		if (words.Count == 0)
			return;

		switch (words[0])
		{
			case "wait":
				Host.Run(Number(words[1]));
				break;
			case "click":
				Click(words);
				break;
			case "press":
				Host.Press(Number(words[1]), Number(words[2]));
				Host.Step();
				break;
			case "drag":
				Host.Drag(Number(words[1]), Number(words[2]));
				Host.Step();
				break;
			case "release":
				Host.Release();
				Host.Step();
				break;
			case "touches":
				Host.SetTouches(int.Parse(words[1]));
				break;
			case "collide":
			case "trigger":
				GameObject a = Find(words[1]);
				GameObject b = Find(words[2]);
				if (a != null && b != null && !Host.Contact(a, b, words[0] == "trigger"))
					Host.Output.WriteLine("no contact: " + words[1] + ", " + words[2]);
				break;
			case "show":
				if (words.Count > 1)
				{
					GameObject shown = Find(words[1]);
					if (shown != null)
						Show(shown, 0);
				}
				else
				{
					foreach (GameObject root in Host.Objects.Where(o => o.transform.parent == null && o.activeSelf).ToList())
						Show(root, 0);
				}
				break;
			default:
				Host.Output.WriteLine("unknown command: " + line);
				break;
		}
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// The oldest active object of that name.
	static GameObject Find(string name)
	{
		GameObject found = Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		if (found == null)
			Host.Output.WriteLine("no active object named " + name);
		return found;
	}

	// A button press: the method set on the button (int argument where it reads as one), or the
	// object's own Button.onClick; then one frame.
	static void Click(List<string> words)
	{
		GameObject target = Find(words[1]);
		if (target == null)
			return;
		int number;
		if (words.Count == 2)
			target.GetComponent<Button>().onClick.Invoke();
		else if (words.Count == 3)
			target.SendMessage(words[2]);
		else if (int.TryParse(words[3], out number))
			target.SendMessage(words[2], number);
		else
			target.SendMessage(words[2], words[3]);
		Host.Step();
	}

	// One line per active object, indented by depth: its text, and whether its image or sprite is on, with its alpha.
	static void Show(GameObject go, int depth)
	{
		string line = new string(' ', depth * 2) + go.name;
		Text text = go.GetComponent<Text>();
		if (text != null)
			line += " \"" + text.text + "\"";
		Image image = go.GetComponent<Image>();
		if (image != null)
			line += " image " + (image.enabled ? "on" : "off") + " alpha " + image.color.a.ToString("0.##", CultureInfo.InvariantCulture);
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null)
			line += " sprite " + (sprite.enabled ? "on" : "off") + " alpha " + sprite.color.a.ToString("0.##", CultureInfo.InvariantCulture);
		Host.Output.WriteLine(line);

		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			if (child.activeSelf)
				Show(child, depth + 1);
		}
	}
}
