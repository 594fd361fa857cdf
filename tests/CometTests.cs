/*
 * Tests how comets spawn, fly, fade, split, bounce and clean up across levels 1 to 9 and several
 * screen sizes, by stepping frames through Host and the Until helper and forcing contacts with
 * Host.Contact. Until runs single frames until a condition holds, All gathers objects by exact
 * name and Alpha reads a comet's sprite opacity, while Swipe is the command list that draws one
 * reflector. Tests assert on positions, velocities, enabled components, child objects, time scale
 * and named effect objects; several also require Host.Errors to be empty at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CometTests
{
	// Runs frames until done, a minute at most.
	static void Until(Func<bool> done)
	{
		// The condition is checked before each frame, so no frame runs if it already holds; the
		// final assert fails the test if the frame limit runs out first.
		for (int i = 0; i < 3600 && !done(); i++)
			Host.Step();
		Assert.True(done());
	}

	static GameObject[] All(string name)
	{
		// Names must match exactly, so spawned objects are looked up with their "(Clone)" suffix.
		return Host.Objects.Where(o => o.name == name).ToArray();
	}

	static float Alpha(GameObject comet)
	{
		return comet.GetComponent<SpriteRenderer>().color.a;
	}

	static readonly string[] Swipe = { "press 300 1000", "wait 0.1", "drag 780 1000", "wait 0.1", "release" };

	[Fact]
	public void LevelLostOnItsLastCometIsNotWon()
	{
		Game.Start();
		GameManager.instance.highestTutorialShown = 1;
		Game.Do("click \"Main Menu\" LoadLevel 1", "wait 1");
		// Each of the five comets hits the city on its way down.
		Func<GameObject> flying = () => All("Comet(Clone)").FirstOrDefault(c => c.GetComponent<Collider2D>().enabled && c.transform.position.y < 12);
		// Waiting for a flying comet before each contact relies on a comet no longer qualifying
		// once it has hit the city; otherwise the same one would be hit again.
		for (int i = 0; i < 5; i++)
		{
			Until(() => flying() != null);
			Host.Contact(flying(), Game.Find("City"), false);
		}
		Game.Do("wait 2");
		Assert.NotNull(Game.Find("Level Lost Panel"));
		Assert.Null(Game.Find("Level Won Panel"));
		Assert.False(SoundManager.instance.LevelWonSound.isPlaying);
		// Losing on the last comet leaves the highest unlocked level at 1.
		Assert.Equal(1, GameManager.instance.highestUnlockedLevel);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1, "Comet")]
	[InlineData(2, "Comet,Late Int Comet")]
	[InlineData(3, "Comet,Early Int Comet,Late Int Comet")]
	[InlineData(4, "Breakable Comet,Comet,Comet Pieces,Late Int Comet")]
	[InlineData(5, "Comet,Late Int Comet")]
	[InlineData(6, "Late Int Comet")]
	[InlineData(7, "Comet,Late Int Comet")]
	[InlineData(8, "Comet,Late Int Comet")]
	[InlineData(9, "Late Int Comet")]
	public void EachLevelDropsItsMixOfComets(int level, string mix)
	{
		Game.Start();
		Game.Level(level);
		var seen = new SortedSet<string>(StringComparer.Ordinal);
		// 7200 frames is two minutes at 60 frames a second; the sorted set keeps each prefab name
		// once in ordinal order, so the joined names match the sorted strings in the data.
		for (int i = 0; i < 60 * 120; i++)
		{
			Host.Step();
			foreach (GameObject o in Host.Objects)
				if (o.name.Contains("Comet") && o.name.EndsWith("(Clone)"))
					seen.Add(o.name.Replace("(Clone)", ""));
		}
		Assert.Equal(mix, string.Join(",", seen));
	}

	[Fact]
	public void BouncedBreakableCometSplitsIntoTwoBouncingPieces()
	{
		Game.Start();
		Game.Level(4);
		Game.Do(Swipe);
		Until(() => Game.Find("Breakable Comet(Clone)") != null);
		GameObject breakable = Game.Find("Breakable Comet(Clone)");
		Host.Step();
		Assert.True(Host.Contact(breakable, Game.Find("Reflector(Clone)"), false));
		// The velocity just after the reflector contact is the flight the pieces are measured
		// against.
		Vector2 flight = breakable.GetComponent<Rigidbody2D>().velocity;

		Until(() => Game.Find("Comet Pieces(Clone)") != null);
		Game.Do("wait 0.1");
		Vector2[] pieces = All("Comet Pieces(Clone)").Select(p => p.GetComponent<Rigidbody2D>().velocity).ToArray();
		Assert.Equal(2, pieces.Length);
		Assert.All(All("Comet Pieces(Clone)"), p => Assert.True(p.GetComponent<Comet>().bouncing));
		// Each piece leaves 20 degrees off that flight at the same speed, and the two lie 40
		// degrees apart, one on each side.
		Assert.All(pieces, v => Assert.Equal(20, Vector2.Angle(flight, v), 1));
		Assert.All(pieces, v => Assert.Equal(flight.magnitude, v.magnitude, 3));
		Assert.Equal(40, Vector2.Angle(pieces[0], pieces[1]), 1);
		Assert.False(breakable.GetComponent<SpriteRenderer>().enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BreakableCometTakenByTheDestroyerDoesNotSplit()
	{
		Game.Start();
		GameManager.instance.upgradeLevel["Destroyer"] = 1;
		Game.Level(4);
		// Within a second of the split height, so the comet is still there when it passes it.
		Until(() => Game.Find("Breakable Comet(Clone)") != null && Game.Find("Breakable Comet(Clone)").transform.position.y < 7);
		// Three touches set off the Destroyer, which takes the comet before it splits.
		Game.Do("touches 3", "wait 1");
		Assert.Null(Game.Find("Comet Pieces(Clone)"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OutOfBoundsCometIsCleanedUpOnce()
	{
		Game.Start();
		Game.Level(1);
		Until(() => Game.Find("Comet(Clone)") != null);
		GameObject comet = Game.Find("Comet(Clone)");
		// Below y -2 the comet is hidden, loses its collider and its second child is off, but the
		// object itself still exists.
		Until(() => comet.transform.position.y < -2);
		Assert.False(comet.GetComponent<SpriteRenderer>().enabled);
		Assert.False(comet.GetComponent<Collider2D>().enabled);
		Assert.False(comet.transform.GetChild(1).gameObject.activeSelf);

		// A destroyer now explodes the comets still flying, not this one.
		CometHandler.instance.OndestroyAllComets();
		Assert.NotEmpty(All("Comet Explosion(Clone)"));
		// Vector3 == uses its small tolerance here, so no explosion may sit at this comet's
		// position.
		Assert.DoesNotContain(All("Comet Explosion(Clone)"), e => e.transform.position == comet.transform.position);

		Game.Do("wait 1");
		// A second later the comet has been destroyed, and comparing it with null gives true.
		Assert.True(comet == null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void IntrudersFadeOutAndBackIn()
	{
		Game.Start();
		Game.Level(3);
		Game.Do(Swipe);
		Until(() => Game.Find("Early Int Comet(Clone)") != null);
		Host.Step();
		GameObject late = Game.Find("Late Int Comet(Clone)"), early = Game.Find("Early Int Comet(Clone)"), city = Game.Find("City");
		// Right after spawning, the late intruder is half transparent and passes through the city,
		// while the early one is fully opaque.
		Assert.Equal(0.5f, Alpha(late));
		Assert.False(Host.Contact(late, city, false));
		Assert.Equal(1f, Alpha(early));

		// The late intruder comes back opaque and hittable below y 5.6.
		Until(() => late.transform.position.y < 5.2f);
		Assert.Equal(1f, Alpha(late));
		Assert.True(late.transform.GetChild(1).gameObject.activeSelf);
		Assert.True(Host.Contact(late, city, false));
		Assert.False(late.GetComponent<SpriteRenderer>().enabled);

		// The early one fades and passes through reflectors.
		Until(() => early.transform.position.y < 5.2f);
		Assert.Equal(0.5f, Alpha(early));
		Assert.False(early.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(Host.Contact(early, Game.Find("Reflector(Clone)"), false));
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// The guide needs the Path upgrade and the slow motion started by two touches, which sets the
	/// time scale to 0.4; only the first comet in object order gets its line, and one Bounce Guide
	/// appears.
	/// </summary>
	[Theory]
	[InlineData(1, 2, true)]
	[InlineData(0, 2, false)]
	[InlineData(1, 0, false)]
	public void BounceGuideNeedsSlowMotionAndPathAndGoesToTheNearestComet(int path, int touches, bool guide)
	{
		Game.Start();
		GameManager.instance.upgradeLevel["Path"] = path;
		GameManager.instance.upgradeLevel["SlowMo"] = 1;
		Game.Level(1);
		// A reflector across the screen at y 5, under both comets.
		Game.Do("press 0 720", "wait 0.1", "drag 1080 720", "wait 0.1", "release");
		Until(() => All("Comet(Clone)").Length == 2);

		Game.Do("touches " + touches, "wait 0.1");
		Assert.Equal(touches == 2 ? 0.4f : 1f, Time.timeScale);
		Assert.Equal(new[] { guide, false }, All("Comet(Clone)").Select(c => c.GetComponent<LineRenderer>().enabled));
		Assert.Equal(guide ? 1 : 0, All("Bounce Guide(Clone)").Length);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpawnFarOutAimsBackAndInsideTheBandAimsEitherWay()
	{
		Game.Start();
		Game.Level(2);
		var right = new List<float>();
		var left = new List<float>();
		var inside = new List<float>();
		for (int seed = 0; seed < 60; seed++)
		{
			UnityEngine.Random.InitState(seed);
			// Every third seed spawns a late intruder, which always lands within x ±2.7; one frame
			// lets the new comet take its position and velocity.
			GameObject comet = UnityEngine.Object.Instantiate(seed % 3 == 0 ? CometHandler.instance.lateIntComet : CometHandler.instance.comet);
			Host.Step();
			float x = comet.transform.position.x;
			Vector2 v = comet.GetComponent<Rigidbody2D>().velocity;
			// The aim is where the flight meets the drop of 8.2 below the spawn.
			(x > 2.7f ? right : x < -2.7f ? left : inside).Add(x - 8.2f * v.x / v.y);
			if (seed % 3 == 0)
				Assert.InRange(x, -2.7f, 2.7f);
		}
		Assert.NotEmpty(right);
		Assert.NotEmpty(left);
		// Spawns beyond ±2.7 aim back toward the middle, up to 1 past it; the extra 0.0001 allows
		// for float rounding.
		Assert.All(right, aim => Assert.InRange(aim, -2.1001f, 1.0001f));
		Assert.All(left, aim => Assert.InRange(aim, -1.0001f, 2.1001f));
		Assert.All(inside, aim => Assert.InRange(aim, -2.1001f, 2.1001f));
		Assert.Contains(inside, aim => aim < -1);
		Assert.Contains(inside, aim => aim > 1);
	}

	[Fact]
	public void TabletScreenSpreadsCometSpawnsWider()
	{
		Game.Start(1536, 2048);
		Game.Level(8);
		var spawns = new Dictionary<GameObject, float>();
		for (int i = 0; i < 60 * 22; i++)
		{
			Host.Step();
			// A comet is recorded on the first frame it moves, and TryAdd keeps that first x for
			// each comet.
			foreach (GameObject o in Host.Objects.Where(o => o.name.EndsWith("Comet(Clone)") && o.GetComponent<Rigidbody2D>().velocity.magnitude > 0))
				spawns.TryAdd(o, Math.Abs(o.transform.position.x));
		}
		Assert.Equal(10, spawns.Count);
		// The widest tablet spawn lies past the 3.5 limit a 1080 by 1920 phone uses, up to 5.
		Assert.InRange(spawns.Values.Max(), 3.5f, 5f);
	}

	/// <summary>
	/// The three rows are 9:16, 1080:1600 and 3:4 screens, each with its own spawn limits, city
	/// scale and height, and Options Panel height.
	/// </summary>
	[Theory]
	[InlineData(1080, 1920, 3.5f, 2.7f, 0.6f, 4.5f, 27f)]
	[InlineData(1080, 1600, 4.2f, 3.1f, 0.68f, 5f, 35f)]
	[InlineData(1536, 2048, 5f, 3.5f, 0.77f, 5f, 0f)]
	public void EachScreenRatioHasItsLayout(int width, int height, float normal, float special, float scale, float cityY, float optionsY)
	{
		Game.Start(width, height);
		Game.Level(1);
		RatioManager ratio = Game.Get<RatioManager>("Ratio Manager");
		Assert.Equal(normal, ratio.cometHorizontalSpawnPositionLimitNormal);
		Assert.Equal(special, ratio.cometHorizontalSpawnPositionLimitSpecial);
		Assert.Equal(scale, Game.Find("City").transform.localScale.x);
		Assert.Equal(cityY, Game.Find("City").transform.position.y);
		Assert.Equal(optionsY, Game.Get<RectTransform>("Options Panel").anchoredPosition.y);
	}

	[Fact]
	public void EffectsRemoveThemselvesAndTheLoadingScreenTurns()
	{
		Game.Start();
		GameManager.instance.highestTutorialShown = 1;
		Game.Do("click \"Main Menu\" LoadLevel 1", "wait 0.05");
		GameObject[] loading = All("Loading Comet");
		Vector3 a = loading[0].transform.position, b = loading[1].transform.position;
		Transform image = Game.Find("Loading Image").transform;
		float turn = image.eulerAngles.z;
		// Both loading comets sit on the ellipse x²/4 + y²/0.49 = 1, with half-axes 2 and 0.7,
		// facing each other across its centre.
		Assert.Equal(1, a.x * a.x / 4 + a.y * a.y / 0.49f, 3);
		Assert.True(b == -a);
		Host.Step();
		Assert.True(loading[0].transform.position != a);
		// One 1/60 s frame turns the loading image by 100/60 degrees, a turn of 100 degrees a
		// second.
		Assert.Equal(turn + 100f / 60, image.eulerAngles.z, 3);

		Game.Do("wait 1");
		Game.Do(Swipe);
		Until(() => All("Comet(Clone)").Length == 2);
		GameObject[] comets = All("Comet(Clone)");
		// The first comet hits the reflector and then the collector, the second hits the city, so
		// all three effects appear.
		Host.Contact(comets[0], Game.Find("Reflector(Clone)"), false);
		Host.Contact(comets[0], Game.Find("Collector"), true);
		Host.Contact(comets[1], Game.Find("City"), false);
		string[] effects = { "Reflector Explosion(Clone)", "Bonus Canvas(Clone)", "City Explosion(Clone)" };
		Game.Do("wait 1.9");
		Assert.All(effects, e => Assert.NotNull(Game.Find(e)));
		// The effects still exist at 1.9 s and are gone by 2.1 s.
		Game.Do("wait 0.2");
		Assert.All(effects, e => Assert.Null(Game.Find(e)));
		Assert.Empty(Host.Errors);
	}
}
