using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Per-scene holder of the upgrade figures that the collector, comets and shields read, and of the
/// slow motion (two touches) and destroyer (three touches) charges of the current level.
/// </summary>
public class UpgradesManager : MonoBehaviour {

	public static UpgradesManager instance;

	// Figures per upgrade level, index 0 to 3, set on the object in the scene.
	public float[] collectorRadiusLevels;
	public float[] bounceLengthLevels;
	public float[] shieldRegenerationDurationLevels;
	public float slowMoTimeScale;
	public float slowMoDuration;

	public Text upgradeActionText;
	// The charges left on a level's HUD; the menu has none.
	public Text destroyersLeftText;
	public Text slowMosLeftText;

	public float collectorRadius;
	public float bounceLength;
	public bool trajectoryEnabled;
	public float shieldRegenerationDuration;
	public bool slowMoActive;

	private int slowMosLeft;
	private int destroyersLeft;
	private int prevTouchCount;

	void Awake () {
		instance = this;
		InitializeUpgradesManager ();
		// One of each charge comes back every 45 seconds, as the ranked play tutorial tells.
		InvokeRepeating ("RegenerateCharges", 45, 45);
	}

	public void InitializeUpgradesManager () {
		collectorRadius = collectorRadiusLevels [UpgradeLevel ("Collector")];
		bounceLength = bounceLengthLevels [UpgradeLevel ("Path")];
		// The bounce guide comes with the first Path level.
		trajectoryEnabled = UpgradeLevel ("Path") >= 1;
		shieldRegenerationDuration = shieldRegenerationDurationLevels [UpgradeLevel ("ShieldReg")];
		slowMosLeft = UpgradeLevel ("SlowMo");
		destroyersLeft = UpgradeLevel ("Destroyer");
	}

	int UpgradeLevel (string upgrade) {
		// Ranked play has full upgrades.
		if (Application.loadedLevel == 10) {
			return 3;
		}
		return GameManager.instance.upgradeLevel [upgrade];
	}

	void RegenerateCharges () {
		// Never above the maximum, the upgrade level.
		if (slowMosLeft < UpgradeLevel ("SlowMo")) {
			slowMosLeft++;
		}
		if (destroyersLeft < UpgradeLevel ("Destroyer")) {
			destroyersLeft++;
		}
	}

	void Update () {
		if (destroyersLeftText != null) {
			destroyersLeftText.text = destroyersLeft.ToString ();
			slowMosLeftText.text = slowMosLeft.ToString ();
		}
		// Only the frame on which the touch count changes counts, so a held touch spends one
		// charge. The menu, and a level whose tutorial has not started the comet handler yet, have
		// no comets to slow or destroy.
		if (Input.touchCount != prevTouchCount && Application.loadedLevel != 0
			&& (CometHandler.instance != null || CometHandlerRankedPlay.instance != null)) {
			if (Input.touchCount == 2 && slowMosLeft > 0 && !slowMoActive) {
				slowMosLeft--;
				StartCoroutine (SlowMotion ());
			} else if (Input.touchCount == 3 && destroyersLeft > 0) {
				destroyersLeft--;
				if (Application.loadedLevel == 10) {
					CometHandlerRankedPlay.instance.OndestroyAllComets ();
				} else {
					CometHandler.instance.OndestroyAllComets ();
				}
			}
		}
		prevTouchCount = Input.touchCount;
	}

	IEnumerator SlowMotion () {
		slowMoActive = true;
		Time.timeScale = slowMoTimeScale;
		// WaitForSeconds counts scaled time, so slowMoDuration is in game seconds.
		yield return new WaitForSeconds (slowMoDuration);
		Time.timeScale = 1;
		slowMoActive = false;
	}

	void OnDestroy () {
		// Time.timeScale outlives the scene, so a slow motion cut short by a load is undone here.
		if (slowMoActive) {
			Time.timeScale = 1;
		}
	}
}
