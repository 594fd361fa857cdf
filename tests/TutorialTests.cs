/*
 * Opens levels from the menu and steps through their tutorial tips with GoToNextTip, checking that
 * the gameplay handlers start only after the last tip. Tips walks the panel tip by tip;
 * AssertSaved clears the tutorial flags and reloads the save, so it passes only if the shown
 * tutorial was written to disk.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
	// Each tip shows with the handlers held back; the last one's button reads "Begin!". Then the next button.
	static void Tips(int count)
	{
		for (int tip = 1; tip <= count; tip++)
		{
			Assert.NotNull(Game.Find("Tutorial Panel"));
			Assert.Null(Game.Find("Comet Handler"));
			// Only the last tip's button says "Begin!".
			Assert.Equal(tip == count ? "Begin!" : "Next", Game.Get<Text>("Button Text").text);
			Game.Do("click \"Tutorial Manager\" GoToNextTip", "wait 1");
		}
	}

	// The tutorial saved as shown, read back from the save.
	static void AssertSaved(int level)
	{
		// The flags are cleared first so Load alone must bring them back.
		GameManager.instance.highestTutorialShown = 0;
		GameManager.instance.rankedPlayTutorialShown = false;
		GameManager.instance.Load();
		// Level 10 records the ranked flag and leaves the level number at 0.
		Assert.Equal(level == 10 ? 0 : level, GameManager.instance.highestTutorialShown);
		Assert.Equal(level == 10, GameManager.instance.rankedPlayTutorialShown);
	}

	[Fact]
	public void FirstLevelTipsGoOnAndBeginStartsTheLevel()
	{
		Game.Start();
		Game.Do("click \"Main Menu\" LoadLevel 1", "wait 2");

		Tips(7);

		Assert.Null(Game.Find("Tutorial Panel"));
		Assert.NotNull(Game.Find("Comet Handler"));
		Assert.NotNull(Game.Find("Reflector Handler"));
		Assert.True(SoundManager.instance.ambientSong.isPlaying);
		AssertSaved(1);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(2, 1)]
	[InlineData(3, 1)]
	[InlineData(4, 1)]
	[InlineData(5, 1)]
	[InlineData(9, 4)]
	[InlineData(10, 4)]
	[InlineData(7, 0)]
	public void EachLevelShowsItsTipsOrStartsAtOnce(int level, int tips)
	{
		Game.Start();
		// Opens every level, ranked play included, so each case can load.
		GameManager.instance.highestUnlockedLevel = 9;
		GameManager.instance.rankedPlayModeUnlocked = true;
		Game.Do("click \"Main Menu\" LoadLevel " + level, "wait 2");

		Tips(tips);

		Assert.Null(Game.Find("Tutorial Panel"));
		Assert.NotNull(Game.Find("Comet Handler"));
		if (level == 5 || level == 7)
			Assert.True(Game.Get<UFOManager>("UFO Handler").enabled);
		if (level == 9)
			Assert.True(Game.Get<SpaceshipManager>("Spaceship").enabled);
		// A level with no tips writes nothing to check.
		if (tips > 0)
			AssertSaved(level);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AShownTutorialIsSkippedUnlessTheToggleIsOn()
	{
		Game.Start();
		Game.Level(3);
		// Game.Level marks tutorials seen, so level 3 starts without tips.
		Assert.Null(Game.Find("Tutorial Panel"));
		Assert.NotNull(Game.Find("Comet Handler"));

		GameManager.instance.tutorialToggleEnabled = true;
		Game.Do("click \"Game Manager\" LoadLevel 3", "wait 2");
		// With the toggle on, reloading shows level 3's single tip again.
		Tips(1);
		Assert.NotNull(Game.Find("Comet Handler"));
	}
}
