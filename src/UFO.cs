/*
 * Drives one UFO from appearance to removal. Start hides the sprite and spawns a citizen, and
 * Update fades the UFO in, then turns on its collider, ray and sound and launches the citizen
 * toward it. A bouncing comet entering the trigger destroys the UFO with an explosion, while the
 * citizen reaching it costs the city a shield, removes the citizen and ray, and fades the UFO out
 * before destroying it.
 */
using System;
using UnityEngine;

public class UFO : MonoBehaviour {
	public GameObject citizen;
	public float abductVelocity;
	public GameObject explosionEffect;

	private GameObject UFORay;
	private GameObject theCitizen;

	private SpriteRenderer sprite;
	private Color initColor;

	private bool citizenAbducted;
	private bool UFOFullyVisible;

	// Use this for initialization
	void Start ()
	{
		UFORay = transform.GetChild(0).gameObject;
		sprite = GetComponent<SpriteRenderer>();
		initColor = sprite.color;
		// Alpha starts at 0 so Update can fade toward initColor.
		sprite.color = new Vector4(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
		theCitizen = Instantiate(citizen);
	}

	// Update is called once per frame
	void Update ()
	{
		if (citizenAbducted)
		{
			SoundManager.instance.UFOSound.Stop();
			GetComponent<Collider2D>().enabled = false;
			// Fades toward alpha 0; from 1 it falls to 0.05 after about 59 frames, and the
			// disabled collider stops further hits meanwhile.
			sprite.color = Vector4.Lerp(sprite.color, new Vector4(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f), 0.05f);
			if (sprite.color.a <= 0.05f)
			{
				Destroy(gameObject);
			}
		}

		if (!UFOFullyVisible)
		{
			// Each frame moves the colour 5% of the way to initColor, so with an initColor alpha
			// of 1 it crosses 0.9 after about 45 frames, since 0.95 to the 45th is about 0.1.
			sprite.color = Vector4.Lerp(sprite.color, initColor, 0.05f);
			if (sprite.color.a >= 0.9f)
			{
				GetComponent<Collider2D>().enabled = true;
				UFOFullyVisible = true;
				sprite.color = initColor;
				UFORay.SetActive(true);
				SoundManager.instance.UFOSound.Play();
				// Velocity is set once, proportional to the citizen-to-UFO offset, so the citizen
				// covers that offset in about 1 / abductVelocity seconds if nothing alters its
				// velocity; e.g. 0.2 gives about 5 s.
				theCitizen.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.position.x - theCitizen.transform.position.x, transform.position.y - theCitizen.transform.position.y) * abductVelocity;
			}
		}
	}

	void Disappear()
	{
		// Finds the city by object name on each call; the lost shield is the abduction penalty.
		GameObject.Find("City").GetComponent<HitHandler>().shieldsLeft--;
		Destroy(theCitizen);
		Destroy(UFORay);
		CancelInvoke("Disappear");
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Matching is by collider object name, so comets and citizens must keep those words in
		// their names.
		if (col.name.Contains("Comet"))
		{
			if (col.gameObject.GetComponent<Comet>().bouncing)
			{
				SoundManager.instance.cityHitSound.Play();
				SoundManager.instance.UFOSound.Stop();
				Instantiate(explosionEffect).transform.position = col.transform.position;
				theCitizen.GetComponent<Rigidbody2D>().gravityScale = 0.3f;
				col.gameObject.GetComponent<Comet>().PrepareForDestruction();
				Destroy(gameObject);
			}
		}
		else if (col.name.Contains("Citizen"))
		{
			citizenAbducted = true;
			Invoke("Disappear", 0.0f);
		}
	}
}
