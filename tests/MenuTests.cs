/*
 * Drives the game from the menu and checks saved progress, level unlocking, interstitial cadence,
 * purchases, menu pages, the intro and the upgrade figures. Each test calls Game.Start first,
 * which gives it a fresh temporary save folder and a fixed random seed, so no test sees another's
 * save file. Assertions read the shared singletons (GameManager, MainMenuManager,
 * UpgradesManager), or count prefixed lines in the captured log through Lines. Most tests end by
 * requiring Host.Errors to be empty, so an error logged anywhere along the way fails them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TalroDor.Ads;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The log line for one interstitial; tests count its occurrences instead of reading ad state.
	/// </summary>
	const string Ad = "Ads: interstitial shown and closed";

	/// <summary>
	/// The save file inside this test's data folder; the binder test overwrites it with a foreign
	/// object.
	/// </summary>
	static string SavePath { get { return Path.Combine(Game.Data, "PlayerInfo.dat"); } }

	static string[] Lines(string start)
	{
		// Carriage returns are dropped before splitting so both line-ending styles give the same
		// lines; the result covers the whole log since Game.Start, so counts are cumulative.
		return Game.Log.ToString().Replace("\r", "").Split('\n').Where(l => l.StartsWith(start)).ToArray();
	}

	// Every saved field, the upgrade levels distinct per key.
	static void Fill(GameManager gm, int n)
	{
		// The offsets by n make every numeric field differ between Fill(gm, 0) and Fill(gm, 1), so
		// a save that dropped any field would change State.
		gm.totalScore = 100 + n;
		gm.highestUnlockedLevel = 2 + n;
		gm.highestTutorialShown = 4 + n;
		gm.rankedPlayHighScoreInt = 50 + n;
		gm.timesAdsNotShown = n;
		// All four flags are true for n == 1 and false for n == 0.
		gm.tutorialToggleEnabled = gm.rankedPlayTutorialShown = gm.rankedPlayModeUnlocked = gm.gamePurchased = n == 1;
		int i = 0;
		// The keys are copied first so the loop does not enumerate the collection it writes to;
		// with n = 1 the upgrade levels become 1, 2, 3 and so on in key order.
		foreach (string key in gm.upgradeLevel.Keys.ToList())
			gm.upgradeLevel[key] = n + i++;
	}

	static string State(GameManager gm)
	{
		// One comma string of every saved field and then all upgrade values, so a single
		// Assert.Equal compares a whole save; booleans appear as True or False.
		return string.Join(",", gm.totalScore, gm.highestUnlockedLevel, gm.highestTutorialShown, gm.rankedPlayHighScoreInt, gm.timesAdsNotShown,
			gm.tutorialToggleEnabled, gm.rankedPlayTutorialShown, gm.rankedPlayModeUnlocked, gm.gamePurchased, string.Join(",", gm.upgradeLevel.Values));
	}

	static string Figures()
	{
		UpgradesManager u = UpgradesManager.instance;
		// Invariant formatting keeps values like 1.4 with a dot on any machine culture, so the
		// strings compare exactly.
		return FormattableString.Invariant($"{u.collectorRadius} {u.bounceLength} {u.trajectoryEnabled} {u.shieldRegenerationDuration}");
	}

	[Fact]
	public void ProgressIsSavedReadBackAndResetKeepingTheAdCounter()
	{
		Game.Start();
		GameManager gm = GameManager.instance;
		// These values are absent from the expected string, so Load with no save file puts the
		// defaults back over them.
		gm.highestUnlockedLevel = 7;
		gm.upgradeLevel["Multiplier"] = 3;
		gm.Load();
		Assert.Equal("0,1,0,0,0,False,False,False,False,0,0,0,0,0,1", State(gm));

		// Save the n = 1 state, overwrite every field with n = 0, then Load must give back the n =
		// 1 state exactly.
		Fill(gm, 1);
		string saved = State(gm);
		gm.Save();
		Fill(gm, 0);
		gm.Load();
		Assert.Equal(saved, State(gm));

		gm.Reset();
		Fill(gm, 0);
		// After Reset the state settles to the defaults with the ad counter at 1, the value it
		// held before Reset, even though Fill(gm, 0) had just zeroed it.
		Game.Do("wait 1.1");
		Assert.Equal("0,1,0,0,1,False,False,False,False,0,0,0,0,0,1", State(gm));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BinderRefusesASaveOfAnotherTypeAndTheGameStillStarts()
	{
		Game.Start();
		// A BinaryFormatter save of a List<int> instead of the game's own data; Host.Begin then
		// starts the game again over that file.
		using (FileStream file = File.Create(SavePath))
			new BinaryFormatter().Serialize(file, new List<int> { 9 });
		Host.Begin();
		// The foreign save is not loaded and logs no error, so every field keeps its default.
		Assert.Empty(Host.Errors);
		Assert.Equal("0,1,0,0,0,False,False,False,False,0,0,0,0,0,1", State(GameManager.instance));

		// The refused file was closed, so the next save writes it again.
		GameManager.instance.Save();
		// A normal level load afterwards shows the game still runs.
		Game.Do("click \"Main Menu\" LoadLevel 1", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LevelsPanelUnlocksExactlyTheUnlockedLevels()
	{
		Game.Start();
		MainMenuManager menu = MainMenuManager.Instance;
		// With highest level 3, levels 1 to 3 show at full red channel and locks cover 4 to 10.
		GameManager.instance.highestUnlockedLevel = 3;
		Game.Do("click \"Main Menu\" OpenLevelsPanel");
		Assert.True(menu.levelsPanel.activeSelf);
		Assert.False(menu.modesPanel.activeSelf || menu.SplashTextL.activeSelf || menu.SplashTextR.activeSelf);
		// One digit per level image: 1 where the red channel is exactly 1.
		Assert.Equal("1110000000", string.Concat(menu.images.Select(i => i.color.r == 1 ? 1 : 0)));
		Assert.Equal("0001111111", string.Concat(menu.lockImages.Select(i => i.enabled ? 1 : 0)));

		Game.Do("click \"Main Menu\" UnlockLevels");
		// UnlockLevels opens levels 1 to 9; the tenth slot stays locked.
		Assert.Equal("1111111110", string.Concat(menu.images.Select(i => i.color.r == 1 ? 1 : 0)));
		Assert.Equal("0000000001", string.Concat(menu.lockImages.Select(i => i.enabled ? 1 : 0)));
	}

	[Fact]
	public void LevelLoadsBehindThePanelOnlyWhenUnlocked()
	{
		Game.Start();
		// Level 2 is above the default highest level of 1, so the scene stays at 0.
		Game.Do("click \"Main Menu\" LoadLevel 2", "wait 1");
		Assert.Equal(0, Application.loadedLevel);
		Game.Do("click \"Main Menu\" LoadLevel 1");
		// The loading panel shows at once and is hidden again once the scene has loaded.
		Assert.True(LoadingCanvas.instance.loadingPanel.activeSelf);
		Game.Do("wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(LoadingCanvas.instance.loadingPanel.activeSelf);
		Assert.NotNull(Game.Find("Tutorial Panel"));

		// Ranked play goes by its own flag, not by the highest level.
		GameManager.instance.highestUnlockedLevel = 9;
		GameManager.instance.LoadLevel(10);
		Game.Do("wait 1");
		// Still scene 1, the level loaded earlier.
		Assert.Equal(1, Application.loadedLevel);
		GameManager.instance.highestUnlockedLevel = 1;
		GameManager.instance.rankedPlayModeUnlocked = true;
		GameManager.instance.LoadLevel(10);
		Game.Do("wait 1");
		Assert.Equal(10, Application.loadedLevel);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InterstitialOnTheFourthLoadThenSoonerAndNoneOnceBought()
	{
		Game.Start();
		GameManager gm = GameManager.instance;
		Game.Level(2);
		// Cumulative ad lines, starting after the first load from the menu.
		List<int> ads = new List<int> { Lines(Ad).Length };
		// Loads a level the given number of times and records the ad count after each.
		Action<int, int> load = (level, times) =>
		{
			for (int i = 0; i < times; i++)
			{
				gm.LoadLevel(level);
				Game.Do("wait 1");
				// The level starts on both branches (adShown set).
				Assert.NotNull(Game.Find("Comet Handler"));
				ads.Add(Lines(Ad).Length);
			}
		};
		load(2, 3);
		Assert.Equal(3, gm.showAdsEveryXTimes);
		load(2, 3);
		load(10, 3);
		Assert.Equal(2, gm.showAdsEveryXTimes);
		load(10, 2);
		// Traced: loads 1 to 3 show none, the fourth shows one, then every third (7, 10); after
		// ranked loads the period is 2, so the twelfth shows the fourth ad.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 4 }, ads);

		gm.gamePurchased = true;
		load(2, 3);
		// Once bought, three more loads add no ad line and the counter stays at 0.
		Assert.Equal(4, Lines(Ad).Length);
		Assert.Equal(0, gm.timesAdsNotShown);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LockedRankedPlayOpensItsInfoPanelAndRankedGameSaysComingSoon()
	{
		Game.Start();
		MainMenuManager menu = MainMenuManager.Instance;
		// With ranked play locked, level 10 keeps the menu and opens the info panel instead.
		Game.Do("click \"Main Menu\" LoadLevel 10", "wait 1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(menu.rankedPlayInfoPanel.activeSelf);

		Game.Do("click \"Main Menu\" RankedGame");
		// The label reads "Coming Soon" and is back to "Ranked Play" within a second.
		Assert.Equal("Coming Soon", menu.rankedPlayText.text);
		Game.Do("wait 1");
		Assert.Equal("Ranked Play", menu.rankedPlayText.text);

		GameManager.instance.rankedPlayModeUnlocked = true;
		Game.Do("click \"Main Menu\" LoadLevel 10", "wait 1");
		Assert.Equal(10, Application.loadedLevel);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MenuPagesSwitchAndEachLinkOpensItsAddress()
	{
		Game.Start();
		MainMenuManager menu = MainMenuManager.Instance;
		Game.Do("click \"Main Menu\" OpenCreditsPanel");
		Assert.True(menu.creditsPanel.activeSelf);
		Assert.False(menu.modesPanel.activeSelf || menu.SplashTextL.activeSelf || menu.SplashTextR.activeSelf);
		Game.Do("click \"Main Menu\" OpenLinkPanel");
		Assert.True(menu.LinksPanel.activeSelf && !menu.creditsPanel.activeSelf);
		Game.Do("click \"Main Menu\" BackToCredits");
		Assert.True(menu.creditsPanel.activeSelf && !menu.LinksPanel.activeSelf);
		Game.Do("click \"Main Menu\" OpenModesPanel", "click \"Main Menu\" OpenUpgradesPage", "click \"Main Menu\" OpenRemoveAdsPanel");
		Assert.True(menu.modesPanel.activeSelf && !menu.creditsPanel.activeSelf);
		Assert.NotNull(Game.Find("Upgrades Page"));
		Assert.True(menu.removeAdsPanel.activeSelf);
		menu.removeAdsPanel.SetActive(false);
		GameManager.instance.gamePurchased = true;
		// Once bought, the remove-ads panel does not open again.
		Game.Do("click \"Main Menu\" OpenRemoveAdsPanel");
		Assert.False(menu.removeAdsPanel.activeSelf);

		Game.Do("click \"Main Menu\" LoadPrivacyPolicy");
		// Keys in the same order as the expected addresses after the privacy policy.
		foreach (string key in new[] { "Level2", "Level4", "Level5", "Level7", "Level9", "Sanidana", "Ubuntu Title", "Hacked", "iqq", "Level1" })
			Game.Do("click \"Main Menu\" OpenLink \"" + key + "\"");
		// Substring(8) strips the "OpenURL " prefix from each logged line.
		Assert.Equal(new[]
		{
			"https://policy.example/privacy-policy",
			"http://freemusicarchive.org/music/Chris_Zabriskie/2014010103336111/Chris_Zabriskie_-_Cylinders_-_09_-_Cylinder_Nine",
			"http://freepd.com/Atmosphere/Ambient%20B",
			"http://freemusicarchive.org/music/Chris_Zabriskie/2014010103336111/Chris_Zabriskie_-_Cylinders_-_04_-_Cylinder_Four",
			"http://freemusicarchive.org/music/Chris_Zabriskie/Divider/04_-_Wonder_Cycle",
			"http://freemusicarchive.org/music/Winjer3/Incomprehensible_Bleeping_14-15/Winjer3_-_35_-_skywave",
			"http://www.dafont.com/sadana-square.font",
			"http://www.dafont.com/ubuntu-title.font",
			"http://bit.ly/WatchDogsFont",
			"http://www.dafont.com/iqq.font"
		}, Lines("OpenURL ").Select(l => l.Substring(8)));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void IntroRollsOncePerRunWithTheStartSound()
	{
		Game.Start();
		RectTransform modes = MainMenuManager.Instance.modesPanel.GetComponent<RectTransform>();
		Game.Do("wait 0.9");
		Assert.False(SoundManager.instance.StartSound.isPlaying);
		// Before the intro the modes panel's top anchor is 0 and the start sound is silent.
		Assert.Equal(0, modes.anchorMax.y);
		Game.Do("wait 5");
		Assert.True(SoundManager.instance.StartSound.isPlaying);
		Assert.InRange(modes.anchorMax.y, 0.75f, 0.754f);

		GameManager.instance.LoadLevel(0);
		Game.Do("wait 2");
		// Back in scene 0 the panel sits at 0.75 at once and the sound does not play again.
		Assert.Equal(0.75f, MainMenuManager.Instance.modesPanel.GetComponent<RectTransform>().anchorMax.y);
		Assert.False(SoundManager.instance.StartSound.isPlaying);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PurchaseFailsUnpaidAndUnlocksTheGameWhenPaid()
	{
		Game.Start();
		GameManager gm = GameManager.instance;
		MainMenuManager menu = MainMenuManager.Instance;
		// The loading canvas's first child; it must be hidden again after every purchase attempt.
		GameObject overlay = LoadingCanvas.instance.transform.GetChild(0).gameObject;
		// Purchases are refused here, so exactly one failure is logged and nothing unlocks.
		Game.Do("wait 0.1", "click \"Main Menu\" PurchaseGame");
		Assert.False(overlay.activeSelf);
		Assert.False(gm.gamePurchased || gm.rankedPlayModeUnlocked);
		Assert.Single(Lines("OnPurchaseFailed"));

		// The banner is shown first so the purchase can be seen hiding it.
		Game.Do("click \"Show Banner Button\"");
		try
		{
			StandInStore.ApprovePurchases = true;
			Game.Do("click \"Main Menu\" PurchaseGame", "click Purchaser BuyConsumable", "click Purchaser BuySubscription");
		}
		finally
		{
			// The flag is static, so it is cleared even on failure to keep later tests refused.
			StandInStore.ApprovePurchases = false;
		}
		Assert.False(overlay.activeSelf);
		Assert.True(gm.gamePurchased && gm.rankedPlayModeUnlocked);
		Assert.Equal(5, gm.upgradeLevel["Multiplier"]);
		Assert.False(Game.Get<AdsManager>("Ads Manager").bannerShown);
		Assert.All(new[] { menu.rankedPlayPurchaseButtonText, menu.removeAdsPurchaseButtonText, UpgradesManager.instance.upgradeActionText },
			t => Assert.Equal("Game Purchased", t.text));
		gm.gamePurchased = false;
		// Clearing the flag and loading shows the purchase was saved.
		gm.Load();
		Assert.True(gm.gamePurchased);
		// One PASS line for each of the three purchases.
		Assert.Equal(3, Lines("ProcessPurchase: PASS").Length);

		Game.Do("click Purchaser RestorePurchases");
		// Restore is not supported here and logs exactly that line once.
		Assert.Single(Lines("RestorePurchases FAIL. Not supported on this platform."));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StartSignsInToTheGamesService()
	{
		Game.Start();
		Game.Do("wait 0.1");
		// One sign-in line is logged by 0.1 s.
		Assert.Single(Lines("Sign-in: not signed in"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AdButtonsReachTheAdNetwork()
	{
		Game.Start();
		AdsManager ads = Game.Get<AdsManager>("Ads Manager");
		Game.Do("wait 0.1");
		Assert.Equal("Show Banner", Game.Find("Show Banner Button").GetComponentInChildren<Text>().text);
		Assert.Equal("Destroy Banner", Game.Find("Destroy Banner Button").GetComponentInChildren<Text>().text);
		Assert.Equal("Show Interstitial", Game.Find("Show Interstitial Button").GetComponentInChildren<Text>().text);

		Game.Do("click \"Show Banner Button\"");
		Assert.True(ads.bannerShown);
		Game.Do("click \"Destroy Banner Button\"");
		Assert.False(ads.bannerShown);
		// Enabled again, the button still answers once per click.
		GameObject interstitial = Game.Find("Show Interstitial Button");
		interstitial.SetActive(false);
		interstitial.SetActive(true);
		Game.Do("click \"Show Interstitial Button\"");
		// Single proves a re-enabled button answers one click with one interstitial.
		Assert.Single(Lines(Ad));

		// A new AdBase shares the manager's adIds instance, checked by reference.
		Assert.Same(ads.adIds, new GameObject("Ad").AddComponent<AdBase>().adIds);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UpgradesFollowTheSavedLevelsAndAreFullInRankedPlay()
	{
		Game.Start();
		GameManager gm = GameManager.instance;
		// Fresh-save figures: collector radius 1, bounce length 0, no trajectory, 120 s shield
		// regeneration.
		Assert.Equal("1 0 False 120", Figures());
		gm.upgradeLevel["Collector"] = 2;
		gm.upgradeLevel["Path"] = 1;
		gm.upgradeLevel["ShieldReg"] = 1;
		Game.Level(1);
		Assert.Equal("1.4 1 True 90", Figures());
		gm.LoadLevel(10);
		Game.Do("wait 1");
		// Ranked play gives the same figures whatever upgrade levels are saved.
		Assert.Equal("1.6 2 True 45", Figures());

		gm.LoadLevel(0);
		Game.Do("wait 1", "click \"Game Manager\" UnlockAllUpgrades");
		// Unlocking in the menu changes the saved levels but not these figures.
		Assert.Equal("1.6 2 True 45", Figures());
		// Five keys go to 3 and the last stays at 1; locking sets the same five to 0.
		Assert.Equal("3,3,3,3,3,1", string.Join(",", gm.upgradeLevel.Values));
		Game.Do("click \"Game Manager\" LockAllUpgrades");
		Assert.Equal("0,0,0,0,0,1", string.Join(",", gm.upgradeLevel.Values));
		Assert.Equal(9, gm.highestUnlockedLevel);
		Assert.Empty(Host.Errors);
	}
}
