/*
 * Plays levels with press, drag, collide, trigger and touches commands and checks reflector
 * energy, catch streaks, the destroyer charge and shields. Play opens a level through Game.Level,
 * so tutorials are marked seen and the handlers are running; timings assume comets arrive every 2
 * s. Energy and Shields read live fields of the current level's handlers, so they are only valid
 * while a level is loaded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
	static float Energy
	{
		get { return Game.Get<ReflectorHandler>("Reflector Handler").energyLeft; }
	}

	static int Shields
	{
		get { return Game.Get<HitHandler>("City").shieldsLeft; }
	}

	// Starts the game, sets these upgrades to level 1 and opens the level from the menu.
	static void Play(int level, params string[] upgrades)
	{
		Game.Start();
		foreach (string upgrade in upgrades)
			GameManager.instance.upgradeLevel[upgrade] = 1;
		Game.Level(level);
	}

	// A swipe at screen y 1000 (world y 7.33); world x = (screen x - 540) / 120, so 300 to 780 is 4 units.
	static void Swipe(int toX = 780, int fromX = 300)
	{
		// Press, drag and release are each 0.1 s apart, enough for the handler to see every step.
		Game.Do("press " + fromX + " 1000", "wait 0.1", "drag " + toX + " 1000", "wait 0.1", "release");
	}

	[Fact]
	public void ASwipeDrawsAReflectorThatBouncesAComet()
	{
		Play(1);
		Game.Do("wait 2.5");
		Swipe();
		// Four units at 5 energy each come off 85, leaving 65.
		Assert.Equal(85 - 4 * 5, Energy, 3);
		Assert.NotNull(Game.Find("Reflector(Clone)"));

		Game.Do("collide \"Comet(Clone)\" \"Reflector(Clone)\"");
		Assert.True(Game.Get<Comet>("Comet(Clone)").bouncing);
		Assert.True(SoundManager.instance.reflectorSound.isPlaying);
		Assert.NotNull(Game.Find("Reflector Explosion(Clone)"));
		Assert.Equal(0, UICanvasManager.instance.rankedPlayScoreInt);
		Game.Do("wait 0.1");
		// The reflector is gone 0.1 s after the bounce.
		Assert.Null(Game.Find("Reflector(Clone)"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(330, 85)] // 0.25 units, below the threshold of 0.5
	[InlineData(300, 85)] // a tap
	[InlineData(780, 0)] // no energy
	public void ShortSwipesTapsAndEmptyEnergyLeaveNoReflectorAndCostNothing(int toX, float energy)
	{
		Play(1);
		Game.Get<ReflectorHandler>("Reflector Handler").energyLeft = energy;
		Game.Do("press 300 1000");
		// With energy the press spawns a reflector at once; at 0 none appears.
		Assert.Equal(energy > 0, Game.Find("Reflector(Clone)") != null);
		Game.Do("wait 0.1", "drag " + toX + " 1000", "wait 0.1", "release");
		Assert.Null(Game.Find("Reflector(Clone)"));
		// Every case ends with no reflector and the energy untouched.
		Assert.Equal(energy, Energy);
	}

	[Fact]
	public void TheDestroyerDestroysEveryComet()
	{
		Play(1, "Destroyer");
		Game.Do("wait 4.5");
		var comets = Host.Objects.Where(o => o.GetComponent<Comet>() != null).ToList();
		// By 4.5 s two comets are on screen.
		Assert.Equal(2, comets.Count);

		Game.Do("touches 3", "wait 0.1");
		// Three touches fire the destroyer and each comet gets its own explosion.
		Assert.Equal(2, Host.Objects.Count(o => o.name == "Comet Explosion(Clone)"));
		Game.Do("wait 1");
		Assert.All(comets, c => Assert.DoesNotContain(c, Host.Objects));
		Assert.Empty(Host.Errors);

		// The spent charge comes back within 45 s, never above the upgrade level.
		Text destroyers = Game.Get<Text>("Destroyers");
		Assert.Equal("0", destroyers.text);
		Game.Do("wait 45");
		Assert.Equal("1", destroyers.text);
		Game.Do("wait 45");
		Assert.Equal("1", destroyers.text);
	}

	[Fact]
	public void TouchesDuringATutorialSpendNothing()
	{
		Game.Start();
		GameManager.instance.upgradeLevel["Destroyer"] = 1;
		// The tutorial is showing on a fresh save, so touches during it keep the charge at 1.
		Game.Do("click \"Main Menu\" LoadLevel 1", "wait 2", "touches 3", "wait 0.1", "touches 0", "wait 0.1");
		Assert.Equal("1", Game.Get<Text>("Destroyers").text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ABouncingCometCaughtGivesEnergyWithPopupSoundDustAndEffects()
	{
		Play(1);
		Game.Do("wait 2.5");
		Swipe();
		Game.Do("collide \"Comet(Clone)\" \"Reflector(Clone)\"", "trigger \"Comet(Clone)\" Collector");
		// 85, minus 20 for the 4-unit swipe, plus 1 for the first catch.
		Assert.Equal(85 - 20 + 1, Energy, 3);
		Assert.Equal("1", Game.Get<Text>("Streak").text);
		Assert.NotNull(Game.Find("Bonus Canvas(Clone)"));
		Assert.NotNull(Game.Find("Collect Particles(Clone)"));
		Assert.True(SoundManager.instance.collector1Sound.isPlaying);
		Assert.True(Game.Get<Collector>("Collector").dustParticle.enableEmission);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void QuickCatchesGive1248AndALateOrFifthCatchRestartsTheStreak()
	{
		Play(3);
		// Comets come every 2 s; the streak holds within 3 s of the previous catch.
		string[] waits = { "2.3", "2", "4", "2", "2", "2", "2" };
		// Traced: 1, 2, then the 4 s gap resets to 1; then 2, 4, 8, and the fifth catch in a row
		// restarts at 1.
		float[] gains = { 1, 2, 1, 2, 4, 8, 1 };
		for (int i = 0; i < waits.Length; i++)
		{
			Game.Do("wait " + waits[i]);
			Swipe(420);
			Game.Do("collide \"Comet(Clone)\" \"Reflector(Clone)\"");
			float before = Energy;
			Game.Do("trigger \"Comet(Clone)\" Collector");
			Assert.Equal(gains[i], Energy - before, 3);
		}
		Assert.NotNull(Game.Find("Fourth Comet Particles(Clone)"));

		Game.Do("wait 2");
		float energy = Energy;
		// A comet that was never bounced gives nothing, and the streak stays at 1.
		Game.Do("trigger \"Comet(Clone)\" Collector", "wait 0.1");
		Assert.Equal(energy, Energy);
		Assert.Equal("1", Game.Get<Text>("Streak").text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLastShieldLostLosesTheLevelAndStopsCometsAndRegeneration()
	{
		Play(3, "ShieldReg");
		Game.Do("wait 2.5", "collide \"Comet(Clone)\" City");
		Assert.NotNull(Game.Find("City Explosion(Clone)"));
		Assert.NotNull(Game.Find("City Smoke(Clone)"));
		Assert.True(SoundManager.instance.cityHitSound.isPlaying);
		Game.Do("wait 0.1");
		// The first hit takes the shields from 5 to 4.
		Assert.Equal("4", Game.Get<Text>("Shields").text);
		for (int i = 0; i < 4; i++)
			Game.Do("wait 2", "collide \"Comet(Clone)\" City");
		Game.Do("wait 0.1");
		Assert.True(GameManager.instance.gameLost);
		Game.Do("wait 6");
		Assert.NotNull(Game.Find("Level Lost Panel"));
		Assert.DoesNotContain(Host.Objects, o => o.GetComponent<Comet>() != null);

		// No shield comes back after the loss.
		Game.Do("wait 90");
		Assert.Equal(0, Shields);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(3, null, 90, 4)]
	[InlineData(3, "ShieldReg", 90, 5)]
	[InlineData(10, null, 45, 5)]
	public void ShieldsRegenerateWithTheUpgradeOrInRankedPlayNeverAboveTheStart(int level, string upgrade, float every, int after)
	{
		Play(level, upgrade == null ? new string[0] : new[] { upgrade });
		Game.Do("wait 1.5", "collide \"Comet(Clone)\" City", "wait " + (every - 4));
		Assert.Equal(4, Shields);
		Game.Do("wait 2");
		Assert.Equal(after, Shields);
		// The check straddles the end of the period, then a whole further period adds nothing
		// above the starting five.
		Game.Do("wait " + every);
		Assert.Equal(after, Shields);
	}
}
