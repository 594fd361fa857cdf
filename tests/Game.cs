using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (its scenes, the engine stand-in, scene 0) with a fresh save folder, and
/// drives it with the example's own commands.
/// </summary>
static class Game
{
	public static StringWriter Log;
	public static string Data;

	public static void Start(int width = 1080, int height = 1920)
	{
		Scenes.RegisterAll();
		Host.SetScreen(width, height);
		Data = Directory.CreateTempSubdirectory("game").FullName;
		Host.SetDataPath(Data);
		UnityEngine.Random.InitState(1);
		Log = new StringWriter();
		Host.Output = Log;
		Host.Begin();
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Program.Execute(line);
	}

	/// <summary>The oldest active object of that name, as the example's commands pick it.</summary>
	public static GameObject Find(string name)
	{
		return Host.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public static T Get<T>(string name)
	{
		return Find(name).GetComponent<T>();
	}

	/// <summary>Opens a level from the menu with its tutorial already seen, and runs until its handlers start.</summary>
	public static void Level(int level)
	{
		GameManager.instance.highestUnlockedLevel = 9;
		GameManager.instance.rankedPlayModeUnlocked = true;
		GameManager.instance.highestTutorialShown = 9;
		GameManager.instance.rankedPlayTutorialShown = true;
		Do("click \"Main Menu\" LoadLevel " + level, "wait 1");
	}
}
