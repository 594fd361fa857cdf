/*
 * Runs a scene's start-of-level tutorial and then hands control to gameplay. Start caches the
 * panel rects and, in scene 1, the collector, then starts PrepareTutorial. PrepareTutorial stops
 * the ambient music, waits for the ad flag or a purchase, and decides from the scene index and
 * saved GameManager flags whether to show a tutorial. If it does, it grows the info box and button
 * and starts one ShowLevelN coroutine, which steps through its tips as GoToNextTip raises
 * tutorialNumber. Each ShowLevelN ends by restarting the music, hiding the panel, activating the
 * gameplay handlers and saving which tutorial was seen; skipped cases activate the handlers
 * straight away.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Set true by each ShowLevelN coroutine as its tutorial closes; PrepareTutorial's skip
	/// branches don't set it.
	/// </summary>
	[HideInInspector]
	public bool tutorialFinished;

	public GameObject tutorialPanel;
	public GameObject tutorialInfoBox;
	public GameObject nextButton;

	public GameObject reflector;
	public GameObject oneTouchTexture;
	public GameObject cometHandler;
	public GameObject reflectorHandler;
	public GameObject UFOHandler;
	public GameObject spaceship;
	public GameObject spaceshipWeapon;
	public GameObject weaponRing;

	[Space(20)]
	public Image energyArrow;
	public Image collectorArrow;
	public Image shieldArrow;
	public Image cometArrow;
	public Image weaponArrow;
	public Image weaponRingArrow;
	public Image hitPointArrow;
	public Image destroyerArrow;
	public Image slowmoArrow;

	[Space(20)]
	public Text tutorialInfo;
	public GameObject collector;
	public Text buttonText;

	private RectTransform infoBoxRect;
	private RectTransform buttonRect;

	private Collector collectorScript;

	/// <summary>
	/// Current x scale of the demo reflector and x position of the touch image in the level 1 swipe
	/// demo; both are seeded in PrepareTutorial and step by 0.05 together.
	/// </summary>
	private float reflectorLerpValue;
	private float oneTouchLerpValue;

	/// <summary>
	/// Captured before the level 1 demo starts so each demo cycle can restore the reflector and
	/// touch image.
	/// </summary>
	private Vector3 reflectorOriginalPosition;
	private Vector3 reflectorOriginalScale;

	private Vector3 oneTouchOriginalPosition;

	/// <summary>
	/// Current tip step, starting at 1 and only ever raised by GoToNextTip; each ShowLevelN loop
	/// waits while it equals a given step, so one increment moves the running coroutine to its next
	/// tip.
	/// </summary>
	private int tutorialNumber = 1;

	/// <summary>
	/// Offset added to each side of the info box per expand step, so the width grows by twice this
	/// value per step; PrepareTutorial halves it before the vertical expansion. E.g. 10 gives 20
	/// units of width per step, then 10 of height.
	/// </summary>
	public float expandLerpValue;

	void Start()
	{
		infoBoxRect = tutorialInfoBox.GetComponent<RectTransform>();
		buttonRect = nextButton.GetComponent<RectTransform> ();

		// Only scene 1 fetches the collector; its timer is read by ShowLevel1Tutorial, the only
		// user of collectorScript.
		if (Application.loadedLevel == 1)
		{
			collectorScript = collector.GetComponent<Collector>();
		}

		StartCoroutine(PrepareTutorial());
	}

	/// <summary>
	/// Level 1 runs a looping swipe demo for step 1, blinking arrows for steps 2 to 6, and a
	/// closing text for step 7.
	/// </summary>
	IEnumerator ShowLevel1Tutorial()
	{
		tutorialInfo.text = "swipe to draw a reflector to stop comets from hitting your city. you should swipe until the reflector becomes white.";
		yield return new WaitForSeconds(0.5f);

		reflector.SetActive(true);
		oneTouchTexture.SetActive(true);
		// Each pass grows the reflector by 0.05 every 0.03 s until its x scale reaches 1.5, then
		// holds 0.5 s and resets. Starting from, say, scale 0.5, it takes 20 steps, about 0.6 s
		// plus frame time, showing red while below 1.0 and white after.
		while (tutorialNumber == 1)
		{
			if (reflector.transform.localScale.x < 1.5f)
			{
				if (tutorialNumber != 1) //so that scripts could stop at any point of execution without delay of time
					break;

				yield return new WaitForSeconds(0.03f);

				if (reflector.transform.localScale.x < 1.0f)
				{
					reflector.GetComponent<SpriteRenderer>().color = Color.red;
				}
				else
				{
					reflector.GetComponent<SpriteRenderer>().color = Color.white;
				}

				reflectorLerpValue += 0.05f;
				oneTouchLerpValue += 0.05f;

				// The centre is placed half the running value right of the captured start
				// position, so the bar extends rightwards as it widens, and the touch image's x
				// follows the same running value.
				reflector.transform.localScale = new Vector3(reflectorLerpValue, reflector.transform.lossyScale.y, reflector.transform.lossyScale.z);
				reflector.transform.position = new Vector3(reflectorOriginalPosition.x + (reflectorLerpValue / 2.0f), reflector.transform.position.y, reflector.transform.position.z);
				oneTouchTexture.transform.position = new Vector3(oneTouchLerpValue, oneTouchTexture.transform.position.y, oneTouchTexture.transform.position.z);
			}
			else
			{
				if (tutorialNumber != 1) //so that scripts could stop at any point of execution without delay of time
					break;

				yield return new WaitForSeconds(0.5f);
				reflector.transform.position = reflectorOriginalPosition;
				reflector.transform.localScale = reflectorOriginalScale;
				oneTouchTexture.transform.position = oneTouchOriginalPosition;
				// Reseed from the restored transforms so the next cycle starts again from the
				// original scale and position.
				reflectorLerpValue = reflector.transform.localScale.x;
				oneTouchLerpValue = oneTouchTexture.transform.position.x;
			}
		}

		tutorialInfo.text = "swiping takes energy, so make your swipes as short as possible. The icon pointed to by the arrow shows how much energy you have left.";

		// The demo objects are only used in step 1.
		Destroy(reflector);
		Destroy(oneTouchTexture);
		energyArrow.enabled = true;

		// Steps 2 to 6 each blink one arrow, on 0.5 s and off 0.5 s, until GoToNextTip advances
		// the step.
		while (tutorialNumber == 2)
		{
			energyArrow.enabled = true;
			
			if (tutorialNumber != 2) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			energyArrow.enabled = false;
			
			if (tutorialNumber != 2) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		// collectorScript is set in Start only for scene 1, which is the only scene that runs this
		// coroutine.
		tutorialInfo.text = "You can gain energy by reflecting comets to the collector. If you collect a comet within " + collectorScript.timer + " seconds of the previous comet, you gain twice the energy of the previous comet.";

		energyArrow.enabled = false;
		collectorArrow.enabled = true;

		while (tutorialNumber == 3)
		{
			collectorArrow.enabled = true;
			
			if (tutorialNumber != 3) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			collectorArrow.enabled = false;
			
			if (tutorialNumber != 3) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		tutorialInfo.text = "The first comet collected gives you 1 unit of energy, so the 4th consecutive comet gives you 8 units of energy, which is also the maximum number of consecutive comets you can collect";

		// Step 4 reuses the collector arrow, so it keeps blinking without being switched off
		// between steps 3 and 4.
		while (tutorialNumber == 4)
		{
			collectorArrow.enabled = true;
			
			if (tutorialNumber != 4) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			collectorArrow.enabled = false;
			
			if (tutorialNumber != 4) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		tutorialInfo.text = "Everytime a comet hits your city, you lose a shield";

		collectorArrow.enabled = false;
		shieldArrow.enabled = true;

		while (tutorialNumber == 5)
		{
			shieldArrow.enabled = true;
			
			if (tutorialNumber != 5) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			shieldArrow.enabled = false;
			
			if (tutorialNumber != 5) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		tutorialInfo.text = "You win the level when comet count reaches zero";

		shieldArrow.enabled = false;
		cometArrow.enabled = true;

		while (tutorialNumber == 6)
		{
			cometArrow.enabled = true;
			
			if (tutorialNumber != 6) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			cometArrow.enabled = false;
			
			if (tutorialNumber != 6) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		tutorialInfo.text = "When you win a level, you gain points which you can you use to buy upgrades. You can play a level multiple times to gain points";

		cometArrow.enabled = false;


		buttonText.text = "Begin!";
		// Step 7 only waits; the button now reads Begin! so the next GoToNextTip closes the
		// tutorial.
		while (tutorialNumber == 7)
		{
			yield return null;
		}

		// Restarts the music PrepareTutorial stopped and starts gameplay by activating the
		// reflector and comet handlers.
		SoundManager.instance.ambientSong.Play();
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);

		// Records the level whose tutorial was shown, unless a later one was, so PrepareTutorial skips
		// it next time unless the tutorial toggle is on.
		GameManager.instance.highestTutorialShown = Mathf.Max(GameManager.instance.highestTutorialShown, 1);
		GameManager.instance.Save();
	}

	/// <summary>
	/// Levels 2 to 5 show one message; PrepareTutorial has already set the button to Begin!, so one
	/// GoToNextTip ends the tutorial.
	/// </summary>
	IEnumerator ShowLevel2Tutorial()
	{
		tutorialInfo.text = "New comet! some comets are initially un-intractable";
		while (tutorialNumber == 1)
		{
			yield return null;
		}

		SoundManager.instance.ambientSong.Play();
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);
		
		GameManager.instance.highestTutorialShown = Mathf.Max(GameManager.instance.highestTutorialShown, 2);
		GameManager.instance.Save();
	}

	IEnumerator ShowLevel3Tutorial()
	{
		tutorialInfo.text = "New comet! comets with orange tail are only intractable for a short time. take care of them as soon as you can!";
		while (tutorialNumber == 1)
		{
			yield return null;
		}
		
		SoundManager.instance.ambientSong.Play();
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);
		
		GameManager.instance.highestTutorialShown = Mathf.Max(GameManager.instance.highestTutorialShown, 3);
		GameManager.instance.Save();
	}

	IEnumerator ShowLevel4Tutorial()
	{
		tutorialInfo.text = "New comet! comets with green tail will break into smaller pieces. take care of them as soon as you can!";
		while (tutorialNumber == 1)
		{
			yield return null;
		}
		
		SoundManager.instance.ambientSong.Play();
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);
		
		GameManager.instance.highestTutorialShown = Mathf.Max(GameManager.instance.highestTutorialShown, 4);
		GameManager.instance.Save();
	}

	IEnumerator ShowLevel5Tutorial()
	{
		tutorialInfo.text = "UFO! destroy UFOs by reflecting comets to them before your citizens reach the UFO. You lose 1 shield for each citizen abducted.";
		while (tutorialNumber == 1)
		{
			yield return null;
		}
		
		SoundManager.instance.ambientSong.Play();
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);
		// Level 5 also enables the UFOManager component, as PrepareTutorial's skip branches do
		// when no tutorial runs.
		UFOHandler.GetComponent<UFOManager>().enabled = true;
		
		GameManager.instance.highestTutorialShown = Mathf.Max(GameManager.instance.highestTutorialShown, 5);
		GameManager.instance.Save();
	}

	/// <summary>
	/// Level 9 blinks the spaceship weapon between a transparent colour and
	/// SpaceshipManager.weaponOnColor, then blinks the ring, then shows two text steps before
	/// enabling the SpaceshipManager.
	/// </summary>
	IEnumerator ShowLevel9Tutorial()
	{
		tutorialInfo.text = "Destroy the alien planet by hitting its weapon.";

		weaponArrow.enabled = true;

		while (tutorialNumber == 1)
		{
			spaceshipWeapon.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			
			if (tutorialNumber != 1) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			spaceshipWeapon.GetComponent<SpriteRenderer>().color = spaceship.GetComponent<SpaceshipManager>().weaponOnColor;
			
			if (tutorialNumber != 1) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}

		// Leaves the weapon transparent whichever half of the blink the loop stopped on.
		spaceshipWeapon.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

		tutorialInfo.text = "You can only hit the weapon when the ring around it is red.";

		weaponArrow.enabled = false;
		weaponRingArrow.enabled = true;

		while (tutorialNumber == 2)
		{
			weaponRing.GetComponent<SpriteRenderer>().enabled = false;
			
			if (tutorialNumber != 2) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			weaponRing.GetComponent<SpriteRenderer>().enabled = true;
			
			if (tutorialNumber != 2) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}

		// Same for the ring: it ends hidden whichever blink half the loop left it in.
		weaponRing.GetComponent<SpriteRenderer>().enabled = false;
		weaponRingArrow.enabled = false;




		tutorialInfo.text = "When the ring becomes red, you have " + spaceship.GetComponent<SpaceshipManager>().weaponTimer + " seconds to hit it three times, otherwise the weapon will shoot a powerful laser beam and destroy the earth";

		while (tutorialNumber == 3)
		{
			yield return null;
		}

		hitPointArrow.enabled = true;



		
		buttonText.text = "Begin!";
		tutorialInfo.text = "You have to hit the weapon a total of " + spaceship.GetComponent<SpaceshipManager>().totalHitPoints + " times to destroy the planet.";

		while (tutorialNumber == 4)
		{
			yield return null;
		}

		SoundManager.instance.ambientSong.Play();
		
		hitPointArrow.enabled = false;
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);
		spaceship.GetComponent<SpaceshipManager>().enabled = true;
		
		GameManager.instance.highestTutorialShown = Mathf.Max(GameManager.instance.highestTutorialShown, 9);
		GameManager.instance.Save();
	}

	/// <summary>
	/// Level 10 records rankedPlayTutorialShown instead of highestTutorialShown, matching
	/// PrepareTutorial's separate check for that scene.
	/// </summary>
	IEnumerator ShowLevel10Tutorial()
	{
		tutorialInfo.text = "In Archade Mode, you have full upgrades.";

		yield return new WaitForSeconds(0.5f);

		while (tutorialNumber == 1)
		{
			yield return null;
		}


		tutorialInfo.text = "this is how many destroyers you have left, it will regenerate every 45 seconds if it is below the maximum. three touch the screen to activate";

		while (tutorialNumber == 2)
		{
			destroyerArrow.enabled = true;

			if (tutorialNumber != 2) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			destroyerArrow.enabled = false;

			if (tutorialNumber != 2) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		tutorialInfo.text = "This is how many slow motions you have left, it will regenerate every 45 seconds if it is below the maximum. two touch the screen to activate";

		destroyerArrow.enabled = false;

		while (tutorialNumber == 3)
		{
			slowmoArrow.enabled = true;

			if (tutorialNumber != 3) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
			slowmoArrow.enabled = false;

			if (tutorialNumber != 3) //so that scripts could stop at any point of execution without delay of time
				break;

			yield return new WaitForSeconds(0.5f);
		}




		tutorialInfo.text = "Also your shield regenrates every 45 seconds";
		buttonText.text = "Begin!";

		while (tutorialNumber == 4)
		{
			yield return null;
		}


		SoundManager.instance.ambientSong.Play();
		
		GameManager.instance.rankedPlayTutorialShown = true;
		tutorialFinished = true;
		tutorialPanel.SetActive(false);
		reflectorHandler.SetActive(true);
		cometHandler.SetActive(true);
		
		GameManager.instance.Save();
	}

	/// <summary>
	/// Decides whether this scene shows a tutorial and, if not, starts gameplay directly.
	/// </summary>
	IEnumerator PrepareTutorial()
	{
		SoundManager.instance.ambientSong.Stop();

		// Polls every 0.1 s until the ad manager reports an ad shown or the game is purchased, so
		// neither tutorial nor gameplay begins before one of those holds.
		while (!AdsManagerPersonal.instance.adShown && !GameManager.instance.gamePurchased)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// Scenes other than 10 show their tutorial when newer than highestTutorialShown or when
		// the tutorial toggle is on; scene 10 uses its own flag. E.g. with highestTutorialShown 3,
		// scene 4 shows its tutorial and scene 2 doesn't unless the toggle is on.
		if ((Application.loadedLevel != 10 && ((Application.loadedLevel > GameManager.instance.highestTutorialShown) || (GameManager.instance.tutorialToggleEnabled))) || 
		    (Application.loadedLevel == 10 && !GameManager.instance.rankedPlayTutorialShown))
		{
			// Scenes 6 to 8 pass the check but have no tutorial, so they go straight to starting
			// gameplay.
			if (!(Application.loadedLevel >= 6 && Application.loadedLevel <= 8))
			{
				yield return new WaitForSeconds(0.5f);
				tutorialPanel.SetActive(true);

				// Single-step tutorials get Begin! at once; scenes 1, 9 and 10 set it on their
				// last step.
				if (Application.loadedLevel != 1 && Application.loadedLevel != 9 && Application.loadedLevel != 10)
				{
					buttonText.text = "Begin!";
				}

				// Widens the box until 320 units, moving both side offsets outward so it grows
				// about its centre; the button grows by 0.281 of that step per side.
				while (infoBoxRect.rect.width < 320.0f)
				{
					// The wait shrinks as frame time grows: at 60 fps, 0.0001 / 0.0167 gives about
					// 0.006 s, so each step usually lasts one frame.
					yield return new WaitForSeconds(0.0001f/Time.deltaTime);
					infoBoxRect.offsetMin = new Vector2(infoBoxRect.offsetMin.x - expandLerpValue, infoBoxRect.offsetMin.y);
					infoBoxRect.offsetMax = new Vector2(infoBoxRect.offsetMax.x + expandLerpValue, infoBoxRect.offsetMax.y);
					buttonRect.offsetMin = new Vector2(buttonRect.offsetMin.x - expandLerpValue * 0.281f, buttonRect.offsetMin.y);
					buttonRect.offsetMax = new Vector2(buttonRect.offsetMax.x + expandLerpValue * 0.281f, buttonRect.offsetMax.y);
				}
				// Height then grows at half the rate until 150 units, with the button growing by
				// 0.214 of the step per side.
				expandLerpValue *= 0.5f;
				while (infoBoxRect.rect.height < 150.0f)
				{
					yield return new WaitForSeconds(0.0001f/Time.deltaTime);
					infoBoxRect.offsetMin = new Vector2(infoBoxRect.offsetMin.x, infoBoxRect.offsetMin.y - expandLerpValue);
					infoBoxRect.offsetMax = new Vector2(infoBoxRect.offsetMax.x, infoBoxRect.offsetMax.y + expandLerpValue);
					buttonRect.offsetMin = new Vector2(buttonRect.offsetMin.x, buttonRect.offsetMin.y - expandLerpValue * 0.214f);
					buttonRect.offsetMax = new Vector2(buttonRect.offsetMax.x, buttonRect.offsetMax.y + expandLerpValue * 0.214f);
				}

				// Captures the demo objects' starting transforms before ShowLevel1Tutorial begins
				// changing them.
				if (Application.loadedLevel == 1)
				{
					reflectorOriginalPosition = reflector.transform.position;
					reflectorOriginalScale = reflector.transform.localScale;
					oneTouchOriginalPosition = oneTouchTexture.transform.position;
					reflectorLerpValue = reflector.transform.localScale.x;
					oneTouchLerpValue = oneTouchTexture.transform.position.x;
				
					StartCoroutine(ShowLevel1Tutorial());
				}
				else if (Application.loadedLevel == 2)
				{
					StartCoroutine(ShowLevel2Tutorial());
				}
				else if (Application.loadedLevel == 3)
				{
					StartCoroutine(ShowLevel3Tutorial());
				}
				else if (Application.loadedLevel == 4)
				{
					StartCoroutine(ShowLevel4Tutorial());
				}
				else if (Application.loadedLevel == 5)
				{
					StartCoroutine(ShowLevel5Tutorial());
				}
				else if (Application.loadedLevel == 9)
				{
					StartCoroutine(ShowLevel9Tutorial());
				}
				else if (Application.loadedLevel == 10)
				{
					StartCoroutine(ShowLevel10Tutorial());
				}
			}
			else
			{
				// Scenes without a tutorial still need the music restarted and gameplay enabled;
				// the null checks let a scene leave the reflector handler, spaceship or UFOHandler
				// unassigned, while cometHandler must be set.
				SoundManager.instance.ambientSong.Play();
				if(reflectorHandler != null)
				    reflectorHandler.SetActive(true);
				cometHandler.SetActive(true);
				if(spaceship != null)
				    spaceship.GetComponent<SpaceshipManager>().enabled = true;
				if(UFOHandler != null)
				    UFOHandler.GetComponent<UFOManager>().enabled = true;
			}
		}
		else
		{
			SoundManager.instance.ambientSong.Play();
			if(reflectorHandler != null)
			    reflectorHandler.SetActive(true);
			cometHandler.SetActive(true);
			if(spaceship != null)
			    spaceship.GetComponent<SpaceshipManager>().enabled = true;
			if(UFOHandler != null)
			    UFOHandler.GetComponent<UFOManager>().enabled = true;
		}

		// Clears the ad flag so the next scene's PrepareTutorial waits again; this runs as soon as
		// a ShowLevelN coroutine is started, not when it ends.
		AdsManagerPersonal.instance.adShown = false;
	}

	/// <summary>
	/// Advances tutorialNumber, which moves the running ShowLevelN coroutine on at its next check.
	/// </summary>
	public void GoToNextTip()
	{
		tutorialNumber++;
	}
}
