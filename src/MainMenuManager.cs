/*
 * Runs the main menu. Awake records Instance, finds the upgrades panel, and either plays the
 * splash roll-in once per run, using GameManager's flag, or snaps the panels straight to their
 * final anchors. Button handlers swap panels, pass level choices to GameManager, show the info
 * panel when ranked play is locked, open external pages and start the game purchase. The level
 * buttons use the images and lockImages lists, indexed in parallel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour {

    /// <summary>
    /// Overwritten by every Awake, unlike GameManager's first-wins singleton.
    /// </summary>
    public static MainMenuManager Instance;

    public GameObject levelsPanel;
    public GameObject modesPanel;
    public GameObject SplashTextL;
    public GameObject SplashTextR;
    public GameObject background;
    public GameObject creditsPanel;
    public GameObject LinksPanel;

	public GameObject rankedPlayInfoPanel;
	public GameObject removeAdsPanel;
	public Text rankedPlayPurchaseButtonText;
	public Text removeAdsPurchaseButtonText;
	public Text rankedPlayText;

    private GameObject upgradePanel;

    private RectTransform modesRect;
    private RectTransform splashRectL;
    private RectTransform splashRectR;
    private RectTransform backgroundRect;

	public List<Image> images;
	public List<Image> lockImages;

    void Awake() {

        Instance = this;

        // Requires a scene object named exactly "Upgrades Canvas" with at least one child.
        upgradePanel = GameObject.Find("Upgrades Canvas").transform.GetChild(0).gameObject;
        modesRect = modesPanel.GetComponent<RectTransform>();
        splashRectL = SplashTextL.GetComponent<RectTransform>();
        splashRectR = SplashTextR.GetComponent<RectTransform>();
        backgroundRect = background.GetComponent<RectTransform>();

        if (!GameManager.instance.splashTextShown)
        {
            GameManager.instance.splashTextShown = true;
            StartCoroutine(RollScreen());
        }
        else
        {
            // These are the end anchors RollScreen moves toward, so the menu looks the same with
            // or without the animation.
            modesRect.anchorMin = new Vector2(0, 0.41f);
            modesRect.anchorMax = new Vector2(1, 0.75f);
            splashRectL.anchorMin = new Vector2(0, 1);
            splashRectL.anchorMax = new Vector2(1, 1.1f);
            splashRectR.anchorMin = new Vector2(0, 1);
            splashRectR.anchorMax = new Vector2(1, 1.1f);
            backgroundRect.anchorMin = new Vector2(0, 0.8f);
            backgroundRect.anchorMax = new Vector2(1, 0.8f);
        }
    }

	public void LoadPrivacyPolicy() {
		Application.OpenURL ("https://policy.example/privacy-policy");
	}

	public void LoadLevel(int level) {
		// Ranked play while locked opens the info panel; GameManager.LoadLevel checks the unlock
		// rule again.
		if (level == 10 && !GameManager.instance.rankedPlayModeUnlocked) {
			rankedPlayInfoPanel.SetActive (true);
		} else {
			GameManager.instance.LoadLevel (level);
		}
	}

	public void PurchaseGame() {
		// Shows the loading panel before the purchase starts, which needs an object named
		// "Purchaser".
		LoadingCanvas.instance.gameObject.transform.GetChild (0).gameObject.SetActive (true);
		// Function to Purchase Game
		GameObject.Find ("Purchaser").GetComponent<Purchaser> ().BuyNonConsumable ();
	}

	public void OpenRemoveAdsPanel() {
		if (!GameManager.instance.gamePurchased) { 
			removeAdsPanel.SetActive (true);
		}
	}

	public void UnlockLevels() {
		// Always the first nine entries, so both lists need at least nine.
		for (int i = 0; i < 9; i++) {
			images [i].color = new Color (1, 1, 1, 1);
			lockImages [i].enabled = false;
		}
	}

	public void RankedGame() {
		StartCoroutine (RankedGameCoroutine ());
	}

	public IEnumerator RankedGameCoroutine() {
		// Shows the label for one second and then restores it.
		rankedPlayText.text = "Coming Soon";
		yield return new WaitForSeconds (1);
		rankedPlayText.text = "Ranked Play";
	}

    IEnumerator RollScreen()
    {
        float deltaPosSRL = 0;
        float deltaPosSRR = 0;
        yield return new WaitForSeconds(1f);
        SoundManager.instance.StartSound.Play();
        // Moves by fixed amounts per frame, not per second. The splash speeds ease toward their
        // targets with factor 0.07, so the first frame moves 0.07 × 0.0033 ≈ 0.00023. The loop
        // stops once the modes panel's top reaches 0.75, and can pass it by less than 0.0035.
        while (modesRect.anchorMax.y < 0.75f)
        {
            deltaPosSRL = Mathf.Lerp(deltaPosSRL, 0.0033f, 0.07f);
            deltaPosSRR = Mathf.Lerp(deltaPosSRR, 0.0036f, 0.07f);
            modesRect.anchorMin += new Vector2(0, 0.0035f);
            modesRect.anchorMax += new Vector2(0, 0.0035f);
            splashRectL.anchorMin += new Vector2(0, deltaPosSRL);
            splashRectL.anchorMax += new Vector2(0, deltaPosSRL);
            splashRectR.anchorMin += new Vector2(0, deltaPosSRR);
            splashRectR.anchorMax += new Vector2(0, deltaPosSRR);
            backgroundRect.anchorMin += new Vector2(0, 0.0017f);
            backgroundRect.anchorMax += new Vector2(0, 0.0017f);
            yield return new WaitForEndOfFrame();
        }
    }

    public void OpenLevelsPanel()
    {
        SplashTextL.SetActive(false);
        SplashTextR.SetActive(false);
        levelsPanel.SetActive(true);
        modesPanel.SetActive(false);

		// With highestUnlockedLevel 3, buttons 0 to 2 are shown unlocked; the lists must have at
		// least that many entries.
		for (int i = 0; i < GameManager.instance.highestUnlockedLevel; i++) {
			images [i].color = new Color (1, 1, 1, 1);
			lockImages [i].enabled = false;
		}
    }

    public void OpenCreditsPanel()
    {
        SplashTextL.SetActive(false);
        SplashTextR.SetActive(false);
        creditsPanel.SetActive(true);
        modesPanel.SetActive(false);
    }


    /// <summary>
    /// The splash texts hidden by the other panels are not shown again here.
    /// </summary>
    public void OpenModesPanel()
    {
        levelsPanel.SetActive(false);
        creditsPanel.SetActive(false);
        modesPanel.SetActive(true);
    }

    public void BackToCredits()
    {
        LinksPanel.SetActive(false);
        creditsPanel.SetActive(true);
    }

    public void OpenLinkPanel()
    {
        creditsPanel.SetActive(false);
        LinksPanel.SetActive(true);
    }

    /// <summary>
    /// Keys must match exactly, and an unknown key opens nothing.
    /// </summary>
    public void OpenLink(string item)
    {
        if (item == "Level2")
        {
            Application.OpenURL("http://freemusicarchive.org/music/Chris_Zabriskie/2014010103336111/Chris_Zabriskie_-_Cylinders_-_09_-_Cylinder_Nine");
        }
        else if (item == "Level4")
        {
            Application.OpenURL("http://freepd.com/Atmosphere/Ambient%20B");
        }
        else if (item == "Level5")
        {
            Application.OpenURL("http://freemusicarchive.org/music/Chris_Zabriskie/2014010103336111/Chris_Zabriskie_-_Cylinders_-_04_-_Cylinder_Four");
        }
        else if (item == "Level7")
        {
            Application.OpenURL("http://freemusicarchive.org/music/Chris_Zabriskie/Divider/04_-_Wonder_Cycle");
        }
        else if (item == "Level9")
        {
            Application.OpenURL("http://freemusicarchive.org/music/Winjer3/Incomprehensible_Bleeping_14-15/Winjer3_-_35_-_skywave");
        }
        else if (item == "Sanidana")
        {
            Application.OpenURL("http://www.dafont.com/sadana-square.font");
        }
        else if (item == "Ubuntu Title")
        {
            Application.OpenURL("http://www.dafont.com/ubuntu-title.font");
        }
        else if (item == "Hacked")
        {
            Application.OpenURL("http://bit.ly/WatchDogsFont");
        }
        else if (item == "iqq")
        {
            Application.OpenURL("http://www.dafont.com/iqq.font");
        }
    }

    public void OpenUpgradesPage()
    {
        // Uses the panel cached in Awake.
        upgradePanel.SetActive(true);
    }
}
