using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void Level1PlayedToItsLastCometOpensLevel2()
	{
		Game.Start();
		// The script up to the last comet's hit on the city, then to its end, then back in the menu.
		string[] script = File.ReadAllLines("level1.txt");
		int hit = Array.LastIndexOf(script, "collide \"Comet(Clone)\" \"City\"") + 1;
		int back = Array.IndexOf(script, "click \"Game Manager\" LoadLevel 0");
		Game.Do(script.Take(hit).ToArray());
		Assert.Equal("0", Game.Get<Text>("Comets Left").text);
		Assert.Null(Game.Find("Level Won Panel"));
		Game.Do(script.Take(back).Skip(hit).ToArray());
		Assert.NotNull(Game.Find("Level Won Panel"));
		Assert.True(SoundManager.instance.LevelWonSound.isPlaying);
		Game.Do(script.Skip(back).ToArray());

		Assert.Equal(2, GameManager.instance.highestUnlockedLevel);
		Assert.Contains("Level 2 image on alpha 1\n    Lock image off", Game.Log.ToString().Replace("\r", ""));
		Assert.Empty(Host.Errors);
	}
}
