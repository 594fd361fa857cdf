using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level UI on the "UI Canvas" object: the ranked play score and the level won and level lost
/// panels, whose buttons go on through GameManager.LoadLevel.
/// </summary>
public class UICanvasManager : MonoBehaviour {

	public static UICanvasManager instance;

	public Text rankedPlayScore;
	public int rankedPlayScoreInt;
	// Shown on the ranked play lost panel.
	public Text rankedPlayHighScore;

	public GameObject levelWonPanel;
	public GameObject levelLostPanel;

	void Awake () {
		instance = this;
		// Both flags live on the persistent GameManager, so each level starts them cleared.
		GameManager.instance.gameWon = false;
		GameManager.instance.gameLost = false;
	}

	void Update () {
		// The panel's active state makes this run once per loss.
		if (GameManager.instance.gameLost && !levelLostPanel.activeSelf) {
			levelLostPanel.SetActive (true);
			if (Application.loadedLevel == 10) {
				CometHandlerRankedPlay.instance.StopComets ();
				// Only a higher score replaces the saved high score.
				if (rankedPlayScoreInt > GameManager.instance.rankedPlayHighScoreInt) {
					GameManager.instance.rankedPlayHighScoreInt = rankedPlayScoreInt;
					GameManager.instance.Save ();
				}
				rankedPlayHighScore.text = GameManager.instance.rankedPlayHighScoreInt.ToString ();
			} else {
				CometHandler.instance.CancelInvoke ("DropComet");
			}
		}
	}

	public void OnLevelWon () {
		GameManager.instance.gameWon = true;
		SoundManager.instance.LevelWonSound.Play ();
		levelWonPanel.SetActive (true);
		// Opens the next level and saves.
		GameManager.instance.UpdateUnlockedLevels (Application.loadedLevel + 1);
	}
}
