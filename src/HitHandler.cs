/*
 * Counts a city's shields during a level. Awake sets the count from startingShields, each 2D
 * collision removes one and plays the hit effects, and Update mirrors the count to the UI text and
 * marks the game lost at zero unless it is already won. Start may launch a coroutine that restores
 * one shield per interval up to the starting count, for scene 10 or when the ShieldReg upgrade is
 * above 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class HitHandler : MonoBehaviour {

    public int startingShields;
    public int shieldsLeft;
    public Text shieldsLeftText;

    public GameObject explosionEffect;
    public GameObject explosionLight;

    public GameObject citySmokePrefab;

    void Awake()
    {
        shieldsLeft = startingShields;
        shieldsLeftText.text = startingShields.ToString();
    }

	// Use this for initialization
	void Start () {
	    // Regenerate Shields based on upgrades and levels
        if (Application.loadedLevel == 10) // Ranked play
        {
            // The interval comes from UpgradesManager, so it must already hold a value for this
            // scene.
            StartCoroutine(RegenerateShield(UpgradesManager.instance.shieldRegenerationDuration));
        }
        else if (GameManager.instance.upgradeLevel["ShieldReg"] > 0)
        {
            StartCoroutine(RegenerateShield(UpgradesManager.instance.shieldRegenerationDuration));
        }
	}
	
	// Update is called once per frame
	void Update () {
        shieldsLeftText.text = shieldsLeft.ToString();
        // A city hit or an abduction can take the last shield; a won level is not lost after.
        if (shieldsLeft <= 0 && !GameManager.instance.gameWon)
        {
            GameManager.instance.gameLost = true;
        }
    }

    IEnumerator RegenerateShield(float shieldRegenerationDuration)
    {
        while (!GameManager.instance.gameLost && !GameManager.instance.gameWon)
        {
            yield return new WaitForSeconds(shieldRegenerationDuration);
            // The state is checked again after the wait, because the level may have ended during
            // it, and the count never goes past startingShields.
            if (shieldsLeft < startingShields && !GameManager.instance.gameLost && !GameManager.instance.gameWon)
            {
                shieldsLeft++;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Flips the CityHit flag, so each hit changes the Animator parameter whatever its previous
        // state.
        if (Camera.main.GetComponent<Animator>().GetBool("CityHit"))
        {
            Camera.main.GetComponent<Animator>().SetBool("CityHit", false);
        }
        else
        {
            Camera.main.GetComponent<Animator>().SetBool("CityHit", true);
        }

        SoundManager.instance.cityHitSound.Play();
        shieldsLeft--;
        // Hides the colliding object's first two children, which requires it to have at least two.
        col.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        col.gameObject.transform.GetChild(1).gameObject.SetActive(false);
        GameObject explosionInstance = Instantiate(explosionEffect);
        explosionInstance.transform.position = col.transform.position;


        // City smoke is spawned only in scenes numbered below 9.
        if (Application.loadedLevel < 9)
        {
            GameObject citySmokeInstance = Instantiate(citySmokePrefab);
            citySmokeInstance.transform.position = col.transform.position;
        }
    }
}
