using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void Level1PlayedToItsLastCometOpensLevel2()
	{
		Game.Start();
		Game.Do(File.ReadAllLines("level1.txt"));

		Assert.Equal(2, GameManager.instance.highestUnlockedLevel);
		Assert.Contains("Level 2 image on alpha 1\n    Lock image off", Game.Log.ToString().Replace("\r", ""));
		Assert.Empty(Host.Errors);
	}
}
