/*
 * Checks the UFO levels (5 and 7), the boss spaceship of level 9 and ranked play on level 10,
 * driving each level through Game.Start, Game.Level and scripted Game.Do commands and forcing hits
 * with Host.Contact. The Comet helper finds a comet that can still be struck, and Bounce draws a
 * reflector with a swipe and makes that comet hit it, returning it so a test can aim it at a UFO
 * or the weak point. Each test asserts on named scene objects, component fields and the saved
 * state read back by GameManager.Load, and most end by requiring Host.Errors to be empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests
{
	// The newest comet that can be hit and is not bouncing yet.
	static GameObject Comet()
	{
		// A comet whose collider is off is skipped, as is one already bouncing, so repeated calls
		// never hand back a comet that was reflected before; the result is null when no comet
		// qualifies.
		return Host.Objects.LastOrDefault(o => o.GetComponent<Comet>() != null && o.GetComponent<Collider2D>().enabled && !o.GetComponent<Comet>().bouncing);
	}

	// Draws a reflector by a swipe and lets the comet (or the newest one) hit it.
	static GameObject Bounce(GameObject comet = null)
	{
		Game.Do("press 300 1000", "wait 0.1", "drag 780 1000", "wait 0.1", "release");
		// When no comet is passed, the pick is made after the swipe, so it is whichever comet
		// qualifies at that moment.
		comet = comet ?? Comet();
		// The test fails at once if the reflector contact does not take effect, so later contacts
		// always start from a reflected comet.
		Assert.True(Host.Contact(Game.Find("Reflector(Clone)"), comet, false));
		return comet;
	}

	[Fact]
	public void UfoFadesInPullsACitizenUpAndItsAbductionCostsAShield()
	{
		Game.Start();
		Game.Level(5);
		// At 2.3 s the UFO exists but cannot be hit and the citizen is still; one second later
		// both change, which pins the fade-in between those two times.
		Game.Do("wait 2.3");
		GameObject ufo = Game.Find("UFO(Clone)");
		Rigidbody2D citizen = Game.Get<Rigidbody2D>("Citizen(Clone)");
		Assert.False(ufo.GetComponent<Collider2D>().enabled);
		Assert.Equal(0, citizen.velocity.y);

		Game.Do("wait 1");
		Assert.True(ufo.GetComponent<Collider2D>().enabled);
		Assert.NotNull(Game.Find("UFO Ray"));
		Assert.True(citizen.velocity.y > 0);

		// Taking the last shield loses the level.
		Game.Get<HitHandler>("City").shieldsLeft = 1;
		Game.Do("trigger UFO(Clone) Citizen(Clone)", "wait 2");
		Assert.Equal(0, Game.Get<HitHandler>("City").shieldsLeft);
		Assert.NotNull(Game.Find("Level Lost Panel"));
		Assert.Null(Game.Find("UFO(Clone)"));
		Assert.Null(Game.Find("Citizen(Clone)"));

		// The second spawn, on call, comes on the left.
		Game.Do("click \"UFO Handler\" InstantiateUFORankedPlay", "wait 0.1");
		Assert.Equal(-2.5f, Game.Find("UFO(Clone)").transform.position.x);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Level 5 has a plain UFO and level 7 a reflector UFO; the last value is the gravity scale the
	/// freed citizen falls with.
	/// </summary>
	[Theory]
	[InlineData(5, "UFO(Clone)", 0.3f)]
	[InlineData(7, "Reflector UFO(Clone)", 0.4f)]
	public void OnlyABouncingCometDestroysAUfoAndItsCitizenFallsBack(int level, string name, float gravity)
	{
		Game.Start();
		Game.Level(level);
		Game.Do("wait 3.2");
		GameObject ufo = Game.Find(name);
		GameObject comet = Comet();
		// A comet that has not bounced neither destroys the UFO nor loses its collider.
		Host.Contact(comet, ufo, true);
		Game.Do("wait 0.1");
		Assert.NotNull(Game.Find(name));
		Assert.True(comet.GetComponent<Collider2D>().enabled);

		Host.Contact(Bounce(comet), ufo, true);
		Game.Do("wait 0.1");
		Assert.Null(Game.Find(name));
		Assert.False(comet.GetComponent<Collider2D>().enabled);
		GameObject citizen = Game.Find("Citizen(Clone)");
		Assert.Equal(gravity, citizen.GetComponent<Rigidbody2D>().gravityScale);
		Game.Do("wait 2");
		Assert.True(citizen.transform.GetChild(0).gameObject.activeSelf);

		// The next UFO's abduction costs a shield; after a win, the last one does not lose the level.
		UICanvasManager.instance.OnLevelWon();
		Game.Get<HitHandler>("City").shieldsLeft = 1;
		// The name is quoted because "Reflector UFO(Clone)" contains a space.
		Game.Do("wait 8", "trigger \"" + name + "\" Citizen(Clone)", "wait 0.1");
		Assert.Equal(0, Game.Get<HitHandler>("City").shieldsLeft);
		Assert.Null(Game.Find("Level Lost Panel"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BossFallsToWeakPointHitsWhileItsRingIsUpUnlockingRankedPlay()
	{
		Game.Start();
		Game.Level(9);
		// The flag is cleared and saved first, so the later Load can only read true if the win
		// saved it.
		GameManager.instance.rankedPlayModeUnlocked = false;
		GameManager.instance.Save();
		SpaceshipManager ship = Game.Get<SpaceshipManager>("Spaceship");
		GameObject weakPoint = Game.Find("Weak Point");
		Game.Do("wait 5.5");
		Assert.True(ship.weaponHitable);

		// Three hits disable the weapon; a fourth on the disabled weapon costs a hit point only.
		for (int hit = 1; hit <= 4; hit++)
		{
			Host.Contact(Bounce(), weakPoint, true);
			Game.Do("wait 2");
			Assert.Equal(hit >= 3, ship.weaponDisabled);
		}
		Assert.Equal(3, ship.nDisableHitsLeft);
		Assert.Equal(1, ship.hitPointsLeft);

		// The next cycle charges again; the last hit point wins.
		Game.Do("wait 11");
		Assert.True(ship.weaponHitable && !ship.weaponDisabled);
		// This hit takes the last hit point and wins the game.
		Host.Contact(Bounce(), weakPoint, true);
		Game.Do("wait 1");
		Assert.True(GameManager.instance.gameWon);
		Assert.NotNull(Game.Find("Endgame Panel"));
		Assert.Null(Game.Find("HUD Panel"));
		// Clearing the flag before Load shows that the unlock was written to the save.
		GameManager.instance.rankedPlayModeUnlocked = false;
		GameManager.instance.Load();
		Assert.True(GameManager.instance.rankedPlayModeUnlocked);

		// The endgame sequence needs about 90 s before the Thanks text and the arcade button
		// appear.
		Game.Do("wait 90");
		Assert.NotNull(Game.Find("Thanks"));
		Assert.NotNull(Game.Find("Play Arcade Button"));
		Game.Do("click Spaceship LoadMainMenu", "wait 0.1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WeakPointHitsCountOnlyWhileTheRingIsUpAndAnUnansweredChargeLoses()
	{
		Game.Start();
		Game.Level(9);
		SpaceshipManager ship = Game.Get<SpaceshipManager>("Spaceship");
		GameObject weakPoint = Game.Find("Weak Point");
		Game.Do("wait 3.6");
		GameObject comet = Bounce();
		// At 3.6 s the ring is not up yet, so the same comet's hit leaves 5 hit points; the second
		// hit 0.9 s later counts, giving 4 hit points and 2 disable hits left.
		Host.Contact(comet, weakPoint, true);
		Assert.Equal(5, ship.hitPointsLeft);

		Game.Do("wait 0.9");
		Host.Contact(comet, weakPoint, true);
		Assert.Equal(4, ship.hitPointsLeft);
		Assert.Equal(2, ship.nDisableHitsLeft);

		// A charge left unanswered fires the weapon ray, lights the weak point in weaponOnColor
		// and loses the level.
		Game.Do("wait 10.2");
		Assert.NotNull(Game.Find("Weapon Ray"));
		Assert.Equal(ship.weaponOnColor, weakPoint.GetComponent<SpriteRenderer>().color);
		Assert.NotNull(Game.Find("Level Lost Panel"));

		// No more comets and no more charges.
		Game.Do("wait 10");
		Assert.False(ship.weaponHitable);
		Assert.DoesNotContain(Host.Objects, o => o.GetComponent<Comet>() != null);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// With a stored high score of 0 the new score of 1 is kept; with 5 the old score stays.
	/// </summary>
	[Theory]
	[InlineData(0, 1)]
	[InlineData(5, 5)]
	public void RankedPlayScoresEachBouncedCometOnceUntilTheShieldsRunOut(int highScore, int kept)
	{
		Game.Start();
		GameManager.instance.rankedPlayHighScoreInt = highScore;
		Game.Level(10);
		Game.Do("wait 21");
		// After 21 s of ranked play the comet frequency has dropped below 2.
		Assert.True(Game.Get<CometHandlerRankedPlay>("Comet Handler").CometFrequency < 2);

		// The same comet is bounced twice but scores only once.
		Bounce(Bounce());
		Assert.Equal(1, UICanvasManager.instance.rankedPlayScoreInt);
		Assert.Equal("1", Game.Get<Text>("Ranked Play Score").text);

		HitHandler city = Game.Get<HitHandler>("City");
		// Each pass sends a comet into the city and waits 2 s, until the shields run out or ten
		// hits have been made.
		for (int i = 0; i < 10 && city.shieldsLeft > 0; i++)
		{
			Host.Contact(Comet(), city.gameObject, false);
			Game.Do("wait 2");
		}
		Assert.NotNull(Game.Find("Level Lost Panel"));
		Assert.Equal(kept.ToString(), Game.Get<Text>("High Score").text);
		Game.Do("wait 10");
		Assert.DoesNotContain(Host.Objects, o => o.GetComponent<Comet>() != null);
		// Setting -1 before Load shows that the value asserted next comes from the save.
		GameManager.instance.rankedPlayHighScoreInt = -1;
		GameManager.instance.Load();
		Assert.Equal(kept, GameManager.instance.rankedPlayHighScoreInt);
		Assert.Empty(Host.Errors);
	}
}
