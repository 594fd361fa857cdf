/*
 * Keeps a single player-progress object alive across scene loads. The first instance to wake
 * becomes the singleton, seeds the six upgrade keys, reads the save file and survives scene
 * changes; any later copy destroys itself. Save and Load copy the progress fields to and from a
 * PlayerData object, which BinaryFormatter writes to PlayerInfo.dat under the persistent data
 * path. LoadLevel checks the unlock rule, then a coroutine shows a loading panel until the scene
 * is active and counts level loads toward the next ad. Save and Load index upgradeLevel by key, so
 * all six keys must exist before either runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Assigned only by the first Awake, and cleared by nothing shown, so other scripts can read it
	/// from any scene once that Awake has run.
	/// </summary>
	public static GameManager instance
    {
        get;
        private set;
    }

    public bool gameWon;
    /// <summary>
    /// Set by HitHandler.Update once shields reach zero while gameWon is false.
    /// </summary>
    public bool gameLost;
    /// <summary>
    /// LoadLevel allows any level up to this number, and UpdateUnlockedLevels only ever raises it.
    /// </summary>
    public int highestUnlockedLevel;
    public int highestTutorialShown;
    public bool tutorialToggleEnabled;
	public bool rankedPlayTutorialShown;
    public int totalScore;
    /// <summary>
    /// Multiplier starts at 1 and every other upgrade at 0, matching the PlayerData defaults.
    /// </summary>
    public Dictionary<string, int> upgradeLevel;
    /// <summary>
    /// Not written by Save, so it is false on every launch and the menu roll-in plays once per run.
    /// </summary>
    public bool splashTextShown;
	public int rankedPlayHighScoreInt;
	public bool rankedPlayModeUnlocked;
	public bool gamePurchased;

	[HideInInspector]
	public AsyncOperation async = null; // When assigned, load is in progress.

	/// <summary>
	/// Not saved: it starts at 4 on each launch and changes only after an ad is shown.
	/// </summary>
	public int showAdsEveryXTimes = 4;
	public int timesAdsNotShown;

	public GameObject LoadingPanel;

	void Awake () {
		if (instance == null) {
			instance = this;
			// Seeded before Load so that Save never indexes a missing key, even when no save file
			// exists yet.
			upgradeLevel = new Dictionary<string, int>() {
				{ "Collector", 0 },
				{ "SlowMo", 0 },
				{ "Destroyer", 0 },
				{ "Path", 0 },
				{ "ShieldReg", 0 },
				{ "Multiplier", 1 }
			};
			Load();
			DontDestroyOnLoad(gameObject);
		} else if (instance != this) {
			// A copy that arrives with a later scene removes itself, leaving the original and its
			// loaded progress in place.
			Destroy(gameObject);
		}
	}

    // Use this for initialization
    void Start () {
		// Registers Play Games as the Social implementation, which Authenticate needs; the result
		// passed to the callback is ignored.
		GooglePlayGames.PlayGamesPlatform.Activate ();

        Social.localUser.Authenticate((bool success) =>
        {
        });
    }

	public void LoadLevel (int level) {

		// With highestUnlockedLevel 3, levels 0 to 3 load. Level 10 also loads once ranked play is
		// unlocked, and any other level does nothing.
		if (instance.highestUnlockedLevel >= level || (level == 10 && rankedPlayModeUnlocked)) {
			StartCoroutine (LoadLevelAsync (level));
		}

	}

	IEnumerator LoadLevelAsync (int level) {

		AdsManagerPersonal.instance.adShown = false;

        async = Application.LoadLevelAsync(level);
		LoadingCanvas.instance.loadingPanel.SetActive (true);

        // Polls every 0.1 seconds until the requested scene is the active one, so the panel stays
        // visible for the whole load.
        while (level != Application.loadedLevel) {
            yield return new WaitForSeconds(0.1f);
        }

		LoadingCanvas.instance.loadingPanel.SetActive (false);

		// Level 0 neither shows ads nor counts toward them.
		if (level != 0) {
			// An ad is due when this load would bring the counter up to the interval. For example,
			// with interval 4 and counter 3, an ad shows, the counter resets, and the interval
			// becomes 3, or 2 for level 10; level 1 leaves it unchanged.
			if (!gamePurchased && showAdsEveryXTimes == timesAdsNotShown + 1) {

				AdsManagerPersonal.instance.ShowAd (level);

				timesAdsNotShown = 0;

				Save();

				if (level == 10) {
					showAdsEveryXTimes = 2;
				} else if (level > 1) {
					showAdsEveryXTimes = 3;
				}

			} else {

				// A counter already at or past the interval is reset without showing an ad. This
				// happens when the interval has been lowered, for example counter 3 against a new
				// interval of 2. When the game is purchased, the counter is not touched.
				if (!gamePurchased && timesAdsNotShown >= showAdsEveryXTimes) {
					timesAdsNotShown = 0;
				} else if (!gamePurchased) {
					timesAdsNotShown = timesAdsNotShown + 1;
				}

				Save ();
				AdsManagerPersonal.instance.adShown = true;

			}
		}
	}

    /// <summary>
    /// Saves even when the level is not higher, so any call rewrites the file.
    /// </summary>
    public void UpdateUnlockedLevels(int level)
    {
        if (level > highestUnlockedLevel)
        {
            highestUnlockedLevel = level;
        }
        Save();
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing save, so every field must be copied below or it is
        // written back as its PlayerData default.
        FileStream file = File.Create(Application.persistentDataPath + "/PlayerInfo.dat");
        PlayerData data = new PlayerData();
		data.totalScore = totalScore;
		data.highestUnlockedLevel = highestUnlockedLevel;
		data.highestTutorialShown = highestTutorialShown;
		data.tutorialToggleEnabled = tutorialToggleEnabled;
		data.rankedPlayTutorialShown = rankedPlayTutorialShown;

		data.Multiplier = upgradeLevel["Multiplier"];
		data.Collector = upgradeLevel["Collector"];
		data.SlowMo = upgradeLevel["SlowMo"];
		data.Destroyer = upgradeLevel["Destroyer"];
		data.Path = upgradeLevel["Path"];
		data.ShieldReg = upgradeLevel["ShieldReg"];

		data.rankedPlayHighScoreInt = rankedPlayHighScoreInt;

		data.rankedPlayModeUnlocked = rankedPlayModeUnlocked;
		data.gamePurchased = gamePurchased;
		data.timesAdsNotShown = timesAdsNotShown;

        bf.Serialize(file, data);
        file.Close();
    }

    public void Load()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // The binder rejects every type except PlayerData, so a save holding anything else is not
        // deserialized.
        bf.Binder = new PlayerDataBinder();
        FileStream file;
        // With a save present, its fields are read; otherwise a default save is written.
        if (File.Exists(Application.persistentDataPath + "/PlayerInfo.dat")) {
            file = File.Open(Application.persistentDataPath + "/PlayerInfo.dat", FileMode.Open);

            try {
				PlayerData data = (PlayerData)bf.Deserialize(file);

				totalScore = data.totalScore;
				highestUnlockedLevel = data.highestUnlockedLevel;
				highestTutorialShown = data.highestTutorialShown;
				tutorialToggleEnabled = data.tutorialToggleEnabled;
				rankedPlayTutorialShown = data.rankedPlayTutorialShown;

				upgradeLevel["Multiplier"] = data.Multiplier;
				upgradeLevel["Collector"] = data.Collector;
				upgradeLevel["SlowMo"] = data.SlowMo;
				upgradeLevel["Destroyer"] = data.Destroyer;
				upgradeLevel["Path"] = data.Path;
				upgradeLevel["ShieldReg"] = data.ShieldReg;

				rankedPlayHighScoreInt = data.rankedPlayHighScoreInt;

				rankedPlayModeUnlocked = data.rankedPlayModeUnlocked;
				gamePurchased = data.gamePurchased;
				timesAdsNotShown = data.timesAdsNotShown;
            } catch (SerializationException) {
                // A corrupt save, or one the binder refuses, is not read: the in-memory fields keep
                // their current values and the file is still closed below.
            }
        }
        else
        {
            // A new PlayerData written here has highestUnlockedLevel 1 and Multiplier 1, but the
            // in-memory fields are not changed from it.
            file = File.Create(Application.persistentDataPath + "/PlayerInfo.dat");
            PlayerData data = new PlayerData();
            bf.Serialize(file, data);
        }
        file.Close();
    }

    /// <summary>
    /// Changes only memory, without calling Save, and then rebuilds UpgradesManager so it picks up
    /// the level-3 upgrades.
    /// </summary>
    public void UnlockAllUpgrades() {
        totalScore = 0;
        highestUnlockedLevel = 9;
        highestTutorialShown = 0;
        tutorialToggleEnabled = false;

        upgradeLevel["Multiplier"] = 1;
        upgradeLevel["Collector"] = 3;
        upgradeLevel["SlowMo"] = 3;
        upgradeLevel["Destroyer"] = 3;
        upgradeLevel["Path"] = 3;
        upgradeLevel["ShieldReg"] = 3;
        UpgradesManager.instance.InitializeUpgradesManager();
    }
    /// <summary>
    /// Like UnlockAllUpgrades but with upgrades at 0. It also clears rankedPlayTutorialShown, and
    /// it neither saves nor rebuilds UpgradesManager.
    /// </summary>
    public void LockAllUpgrades()
    {
        totalScore = 0;
        highestUnlockedLevel = 9;
        highestTutorialShown = 0;
        tutorialToggleEnabled = false;
        rankedPlayTutorialShown = false;

        upgradeLevel["Multiplier"] = 1;
        upgradeLevel["Collector"] = 0;
        upgradeLevel["SlowMo"] = 0;
        upgradeLevel["Destroyer"] = 0;
        upgradeLevel["Path"] = 0;
        upgradeLevel["ShieldReg"] = 0;
    }

    /// <summary>
    /// Each chained assignment sets the field and the saved copy to the same value.
    /// timesAdsNotShown keeps its current value, so the ad counter survives a reset.
    /// </summary>
    public void Reset()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/PlayerInfo.dat");
        PlayerData data = new PlayerData();
        data.totalScore = totalScore = 0;
        data.highestUnlockedLevel = highestUnlockedLevel = 1;
        data.highestTutorialShown = highestTutorialShown = 0;
        data.tutorialToggleEnabled = tutorialToggleEnabled = false;
		data.rankedPlayTutorialShown = rankedPlayTutorialShown = false;

        data.Multiplier = upgradeLevel["Multiplier"] = 1;
        data.Collector = upgradeLevel["Collector"] = 0;
        data.SlowMo = upgradeLevel["SlowMo"] = 0;
        data.Destroyer = upgradeLevel["Destroyer"] = 0;
        data.Path = upgradeLevel["Path"] = 0;
        data.ShieldReg = upgradeLevel["ShieldReg"] = 0;

		data.rankedPlayHighScoreInt = rankedPlayHighScoreInt = 0;

		data.rankedPlayModeUnlocked = rankedPlayModeUnlocked = false;
		data.gamePurchased = gamePurchased = false;
		data.timesAdsNotShown = timesAdsNotShown;

        UpgradesManager.instance.InitializeUpgradesManager();

        bf.Serialize(file, data);
        file.Close();

        // Reads the just-written file back one second later.
        Invoke("DelayedLoad", 1);
    }

    /// <summary>
    /// A named public method so that Invoke can call it by string.
    /// </summary>
    public void DelayedLoad()
    {
        Load();
    }
}

/// <summary>
/// Field initializers are the values of a fresh save: level 1 unlocked, Multiplier 1, everything
/// else zero or false.
/// </summary>
[Serializable]
class PlayerData
{
    public int highestUnlockedLevel = 1;
    public int highestTutorialShown;
    public bool tutorialToggleEnabled;
	public bool rankedPlayTutorialShown;
    public int totalScore;
    public int Multiplier = 1;
    public int Collector;
    public int SlowMo;
    public int Destroyer;
    public int Path;
    public int ShieldReg;
	public int rankedPlayHighScoreInt = 0;
	public bool rankedPlayModeUnlocked = false;
	public bool gamePurchased = false;
	public int timesAdsNotShown;
}

sealed class PlayerDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Only the type name is compared, and the assembly name is ignored; any other type throws,
        // and Load catches that exception.
        if (typeName == typeof(PlayerData).FullName)
        {
            return typeof(PlayerData);
        }
        throw new SerializationException("Unexpected type in save data: " + typeName);
    }
}
