/*
 * Drives a boss spaceship: it counts the ship's hit points and runs a repeating charged weapon,
 * and when hit points reach zero it plays the victory ending. Start resets the counters and
 * schedules StartWeapon. StartWeapon shows the ring and polls WarmUpWeapon every 0.05 s. Each
 * charge either fires after weaponTimer seconds, leading to the lose panel, or is disarmed once
 * nDisableHitsLeft or hitPointsLeft hits zero. Update watches for zero hit points and calls
 * DestroySpaceship, which chains coroutines: surface explosions, a fade to the end panel, four
 * captioned slides, then an endless colour cycle on the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpaceshipManager : MonoBehaviour {

	/// <summary>
	/// Number of hits that cancel one charge; nDisableHitsLeft is set back to this after every
	/// disarm.
	/// </summary>
	public const int nDisableHits = 3;
	public GameObject HUDPanel;
	public GameObject restartText;
	public GameObject mainMenuText;
	public GameObject explosionEffect;
	public GameObject endgamePanel;
	public Image endgameImage1;
	public Image endgameImage2;
	public Image endgameImage3;
	public Image endgameImage4;
	public Text endgameText;
	public GameObject thanks;
	public GameObject playArcade;
	public GameObject weakPoint;
	public GameObject weaponRay;
	public GameObject weaponRing;
	public GameObject LosePanel;
	public GameObject particle;
	public Text hitPonitsLeftText;
	public int totalHitPoints;
	public int hitPointsLeft;
	public Color weaponOnColor;
	public Color weaponOffColor;
	public int nDisableHitsLeft;
	public bool weaponHitable;
	public bool weaponDisabled;
	public float magnitude;
	public float weaponTimer;
	public float duration;
	public float magnitude2;
	public GameObject optionsPanel;

	private Vector3 originalCamPos;
	private float weaponStartTime;
	/// <summary>
	/// Cached Image of endgamePanel, read and written by the colour-cycle coroutines.
	/// </summary>
	private Image endgamePanelImage;
	private Text thanksText;
	// Use this for initialization
	void Start () {
		endgamePanelImage = endgamePanel.GetComponent<Image>();
		thanksText = thanks.GetComponent<Text>();
		hitPointsLeft = totalHitPoints;
		nDisableHitsLeft = nDisableHits;
		// The first charge starts at 5 s and later ones every weaponTimer*2 seconds, so a charge
		// of weaponTimer seconds is followed by an equal idle gap. For example, weaponTimer 5
		// starts charges at 5, 15 and 25 s.
		InvokeRepeating("StartWeapon", 5.0f, weaponTimer * 2);
	}

	void Update()
	{
		hitPonitsLeftText.text = hitPointsLeft.ToString();
		// DestroySpaceship activates endgamePanel, so the activeSelf test lets this branch run
		// only once.
		if (hitPointsLeft == 0 && !endgamePanel.activeSelf)
		{
			GameManager.instance.rankedPlayModeUnlocked = true;
			GameManager.instance.Save();
			CometHandler.instance.OndestroyAllComets();
			// Only future charges are stopped here; a charge already polling is disarmed by
			// WarmUpWeapon's own hitPointsLeft check.
			GameObject.Find("Spaceship").GetComponent<SpaceshipManager>().CancelInvoke("StartWeapon");
			GameObject.Find("Comet Handler").GetComponent<CometHandler>().CancelInvoke("DropComet");
			GameManager.instance.gameWon = true;
			DestroySpaceship();
		}
	}

	public void DestroySpaceship()
	{
		HUDPanel.SetActive (false);
		optionsPanel.SetActive (false);
		// Lowers volume by 0.02 every 0.03 s, so a full-volume track reaches the 0.01 stop
		// threshold after about 50 ticks, roughly 1.5 s.
		InvokeRepeating("FadeOutBackgroundMusic", 0.0f, .03f);
		endgamePanel.SetActive (true);
		Camera.main.GetComponent<Animator>().SetBool("Pan Camera",true);
		// Started by name so FadeOutLevel can stop it with StopCoroutine by the same string; both
		// coroutines run at once.
		StartCoroutine("ExplosionsOnSurface");
		StartCoroutine(FadeOutLevel());
	}

	void FadeOutBackgroundMusic()
	{
		if (SoundManager.instance.ambientSong.volume > 0.01f)
		{
			SoundManager.instance.ambientSong.volume -= 0.02f;
		}
		else
		{
			SoundManager.instance.ambientSong.Stop();
			CancelInvoke("FadeOutBackgroundMusic");
		}
	}

	IEnumerator ExplosionsOnSurface()
	{
		// After 2 s, spawns explosions at random points within 3 units of the ship in x and y
		// until FadeOutLevel stops this loop.
		yield return new WaitForSeconds(2.0f);
		while (true)
		{
			SoundManager.instance.cityHitSound.Play();
			GameObject theExplosionEffect = Instantiate(explosionEffect);
			theExplosionEffect.transform.position = transform.position + new Vector3(Random.Range(-3.0f,3.0f),Random.Range(-3.0f,3.0f),0);
			yield return new WaitForSeconds(Random.Range(0.4f,1.0f));
		}
	}

	IEnumerator FadeOutLevel()
	{
		yield return new WaitForSeconds(10.0f);
		// Alpha rises 0.005 per step, so going from 0 to 1 takes 200 steps of at least 0.01 s
		// each. The slides therefore begin no sooner than about 17 s after DestroySpaceship.
		while (endgamePanel.GetComponent<Image>().color.a < 1.0f)
		{
			Image image = endgamePanel.GetComponent<Image>();
			image.color = image.color + new Color(0,0,0,0.005f);
			yield return new WaitForSeconds(0.01f);
		}
		StartCoroutine(ShowEndGame());
		StopCoroutine("ExplosionsOnSurface");
	}

	IEnumerator ShowEndGame()
	{
		yield return new WaitForSeconds(5.0f);
		SoundManager.instance.ambientSong.clip = Resources.Load<AudioClip>("Audio/Background2");
		SoundManager.instance.ambientSong.Play();
		// Ramps the new track up by 0.01 every 0.03 s.
		InvokeRepeating("TurnUpEndMusic",0.0f,0.03f);
		yield return new WaitForSeconds(4.0f);
		
		// Each slide fades in while its anchors slide right by 0.0002 per step. LerpText then
		// brings in the caption. Once anchorMax.x passes 0.59 the caption fades out, and past 0.6
		// the image fades too. Slide 1 fades in at 0.01, taking 100 steps and a 0.02 shift; it
		// sets no caption, so endgameText keeps whatever text it already holds.
		RectTransform rect = endgameImage1.gameObject.GetComponent<RectTransform>();
		while (endgameImage1.color.a < 1.0f)
		{
			endgameImage1.color = endgameImage1.color + new Color(0,0,0,0.01f);
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		// LerpText adds 0.02 alpha per call and the loop below removes 0.02 past 0.59, so both can
		// act on the caption at once; Clamp01 keeps the result in 0 to 1.
		InvokeRepeating("LerpText",0.5f,0.01f);
		while (endgameImage1.color.a > 0)
		{
			if (rect.anchorMax.x > 0.59f)
			{
				endgameText.color = new Color(endgameText.color.r, endgameText.color.g, endgameText.color.b, Mathf.Clamp01(endgameText.color.a - 0.02f));
			}
			if (rect.anchorMax.x > 0.6f)
			{
				endgameImage1.color = endgameImage1.color + new Color(0,0,0,-0.015f);
			}
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1.5f);
		
		rect = endgameImage2.gameObject.GetComponent<RectTransform>();
		while (endgameImage2.color.a < 1.0f)
		{
			endgameImage2.color = endgameImage2.color + new Color(0,0,0,0.02f);
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		// The caption text changes only after this image is fully opaque, while the previous
		// caption has already faded out.
		endgameText.text = "And all the humans abducted...";
		InvokeRepeating("LerpText",0.0f,0.01f);
		while (endgameImage2.color.a > 0)
		{
			if (rect.anchorMax.x > 0.59f)
			{
				endgameText.color = new Color(endgameText.color.r, endgameText.color.g, endgameText.color.b, Mathf.Clamp01(endgameText.color.a - 0.02f));
			}
			if (rect.anchorMax.x > 0.6f)
			{
				endgameImage2.color = endgameImage2.color + new Color(0,0,0,-0.015f);
			}
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1.5f);
		
		rect = endgameImage3.gameObject.GetComponent<RectTransform>();
		while (endgameImage3.color.a < 1.0f)
		{
			endgameImage3.color = endgameImage3.color + new Color(0,0,0,0.02f);
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		endgameText.text = "You have finally destroyed the alien planet...";
		InvokeRepeating("LerpText",0.0f,0.01f);
		while (endgameImage3.color.a > 0)
		{
			if (rect.anchorMax.x > 0.59f)
			{
				endgameText.color = new Color(endgameText.color.r, endgameText.color.g, endgameText.color.b, Mathf.Clamp01(endgameText.color.a - 0.02f));
			}
			if (rect.anchorMax.x > 0.6f)
			{
				endgameImage3.color = endgameImage3.color + new Color(0,0,0,-0.015f);
			}
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1.5f);
		
		rect = endgameImage4.gameObject.GetComponent<RectTransform>();
		while (endgameImage4.color.a < 1.0f)
		{
			endgameImage4.color = endgameImage4.color + new Color(0,0,0,0.02f);
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		endgameText.text = "And peace has been restored on Earth";
		InvokeRepeating("LerpText",0.0f,0.01f);
		while (endgameImage4.color.a > 0)
		{
			if (rect.anchorMax.x > 0.59f)
			{
				endgameText.color = new Color(endgameText.color.r, endgameText.color.g, endgameText.color.b, Mathf.Clamp01(endgameText.color.a - 0.02f));
			}
			if (rect.anchorMax.x > 0.6f)
			{
				// The last slide fades out at 0.005 instead of 0.015, so it stays on screen about
				// three times longer.
				endgameImage4.color = endgameImage4.color + new Color(0,0,0,-0.005f);
			}
			rect.anchorMin = rect.anchorMin + new Vector2(0.0002f,0);
			rect.anchorMax = rect.anchorMax + new Vector2(0.0002f,0);
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1.5f);
		thanks.SetActive(true);
		playArcade.SetActive(true);
		// Starts the colour cycle, which never ends on its own.
		StartCoroutine(FillRedChannel());
	}

	/// <summary>
	/// Each channel step changes by 0.003 every 0.03 s between about 0.01 and 0.08. The
	/// three-argument Color constructor sets alpha to 1. Traced from red rising: red up, green up,
	/// red down, blue up, green down, red up, then blue down, green up and so on. That walks the
	/// hue wheel red, yellow, green, cyan, blue, magenta, red.
	/// </summary>
	IEnumerator FillRedChannel()
	{
		while (endgamePanelImage.color.r < 0.08f)
		{
			endgamePanelImage.color = new Color(endgamePanelImage.color.r + 0.003f, 
			                                    endgamePanelImage.color.g, 
			                                    endgamePanelImage.color.b);
			yield return new WaitForSeconds(0.03f);
		}
		// Blue tells which half of the wheel is active: if it is still high, the magenta phase is
		// next, so blue is cleared; otherwise green is added.
		if (endgamePanelImage.color.b >= 0.08f)
			StartCoroutine(ClearBlueChannel());
		else
			StartCoroutine(FillGreenChannel());
	}
	
	IEnumerator ClearRedChannel()
	{
		while (endgamePanelImage.color.r > 0.01f)
		{
			endgamePanelImage.color = new Color(endgamePanelImage.color.r - 0.003f, 
			                                    endgamePanelImage.color.g, 
			                                    endgamePanelImage.color.b);
			yield return new WaitForSeconds(0.03f);
		}
		StartCoroutine(FillBlueChannel());
	}
	
	IEnumerator FillGreenChannel()
	{
		while (endgamePanelImage.color.g < 0.08f)
		{
			endgamePanelImage.color = new Color(endgamePanelImage.color.r, 
			                                    endgamePanelImage.color.g + 0.003f, 
			                                    endgamePanelImage.color.b);
			yield return new WaitForSeconds(0.03f);
		}
		StartCoroutine(ClearRedChannel());
	}
	
	IEnumerator ClearGreenChannel()
	{
		while (endgamePanelImage.color.g > 0.01f)
		{
			endgamePanelImage.color = new Color(endgamePanelImage.color.r, 
			                                    endgamePanelImage.color.g - 0.003f, 
			                                    endgamePanelImage.color.b);
			yield return new WaitForSeconds(0.03f);
		}
		StartCoroutine(FillRedChannel());
	}
	
	IEnumerator FillBlueChannel()
	{
		while (endgamePanelImage.color.b < 0.08f)
		{
			endgamePanelImage.color = new Color(endgamePanelImage.color.r, 
			                                    endgamePanelImage.color.g, 
			                                    endgamePanelImage.color.b + 0.003f);
			yield return new WaitForSeconds(0.03f);
		}
		StartCoroutine(ClearGreenChannel());
	}
	
	IEnumerator ClearBlueChannel()
	{
		while (endgamePanelImage.color.b > 0.01f)
		{
			endgamePanelImage.color = new Color(endgamePanelImage.color.r, 
			                                    endgamePanelImage.color.g, 
			                                    endgamePanelImage.color.b - 0.003f);
			yield return new WaitForSeconds(0.03f);
		}
		StartCoroutine(FillGreenChannel());
	}

	public void LoadMainMenu()
	{
		// Loads the first scene in the build list.
		Application.LoadLevel(0);
	}

	void TurnUpEndMusic()
	{
		SoundManager.instance.ambientSong.volume += 0.01f;
	}
	
	/// <summary>
	/// Called on a timer; about 50 calls take the caption from transparent to opaque, then it
	/// cancels itself.
	/// </summary>
	void LerpText()
	{
		endgameText.color = endgameText.color + new Color(0,0,0,0.02f);
		if (endgameText.color.a >= 1.0f)
		{
			CancelInvoke("LerpText");
		}
	}

	/// <summary>
	/// Uses realtimeSinceStartup, so the charge length is measured in real seconds and is
	/// unaffected by Time.timeScale.
	/// </summary>
	public void StartWeapon()
	{
		TurnOnWeaponRing();
		weaponDisabled = false;
		weaponStartTime = Time.realtimeSinceStartup;
		InvokeRepeating("WarmUpWeapon",0.0f,0.05f);
	}

	void WarmUpWeapon()
	{
		// The timeout is checked before the disable counters, so on the poll where weaponTimer is
		// exceeded the weapon fires even if the counters are zero. Firing stops comet drops and
		// all further charges, then shows the lose panel 0.5 s later.
		if (Time.realtimeSinceStartup - weaponStartTime > weaponTimer)
		{
			GameObject.Find("Comet Handler").GetComponent<CometHandler>().CancelInvoke("DropComet");
			Camera.main.GetComponent<Animator>().SetBool("Laser On", true);
			SoundManager.instance.weaponFiredSound.Play();
			SoundManager.instance.ambientSong.Stop();
			weakPoint.GetComponent<SpriteRenderer>().color = weaponOnColor;
			weaponRay.SetActive(true);
			particle.GetComponent<ParticleSystem>().Play();
			Invoke("LevelLost", 0.5f);
			CancelInvoke("WarmUpWeapon");
			CancelInvoke("StartWeapon");
		}
		else if (nDisableHitsLeft == 0 || hitPointsLeft == 0)
		{
			// Disarming resets the hit counter for the next charge; the ring stays visible until
			// its own 10-second timer ends.
			weaponDisabled = true;
			weakPoint.GetComponent<SpriteRenderer>().color = weaponOffColor;
			nDisableHitsLeft = nDisableHits;
			CancelInvoke("WarmUpWeapon");
		}
	}

	void TurnOnWeaponRing()
	{
		// The ring and weaponHitable last 10 s no matter what weaponTimer is.
		weaponHitable = true;
		weaponRing.GetComponent<SpriteRenderer>().enabled = true;
		Invoke("TurnOffWeaponRing",10.0f);
	}

	void TurnOffWeaponRing()
	{
		weaponHitable = false;
		weaponRing.GetComponent<SpriteRenderer>().enabled = false;
	}

	void LevelLost()
	{
		LosePanel.SetActive(true);
		CancelInvoke("LevelLost");
	}
}
