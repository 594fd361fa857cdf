/*
 * Fades a UFO in, then enables its collider and ray and pulls a freshly spawned citizen toward
 * itself. A citizen reaching its trigger costs the city one shield and removes the citizen, the
 * ray and both obstacles, and then the UFO fades out. A bouncing comet instead destroys the UFO at
 * once and lets the citizen fall at gravity scale 0.4.
 */
using UnityEngine;

public class ReflectorUFO : MonoBehaviour {

	public GameObject citizen;
	public GameObject explosionEffect;

	private GameObject UFORay;
	private GameObject obstacleL;
	private GameObject obstacleR;
	private GameObject theCitizen;
	private SpriteRenderer sprite;
	private Color initColor;

	private bool citizenAbducted = false;
	private bool UFOFullyVisible = false;
	void Start () {
		UFORay = transform.GetChild(0).gameObject;
		obstacleR = transform.GetChild(1).gameObject;
		obstacleL = transform.GetChild(2).gameObject;
		sprite = GetComponent<SpriteRenderer>();
		initColor = sprite.color;
		sprite.color = new Vector4(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		theCitizen = Instantiate(citizen);
	}
	
	void Update () {
		if(citizenAbducted){
			SoundManager.instance.UFOSound.Stop();
			GetComponent<Collider2D>().enabled = false;
			// Each frame closes 5% of the gap, so alpha falls from 1 to below 0.05 after 59
			// frames.
			sprite.color = Color.Lerp(sprite.color, new Vector4(sprite.color.r, sprite.color.g, sprite.color.b, 0), 0.05f);
			if(sprite.color.a <= 0.05f){
				Destroy(gameObject);
			}
		}
		if(!UFOFullyVisible){
			sprite.color = Color.Lerp(sprite.color, initColor, 0.05f);
			// Fading in from 0 reaches 0.9 after about 45 frames when the original alpha is 1; an
			// original alpha below 0.9 never passes this test.
			if(sprite.color.a >= 0.9f){
				SoundManager.instance.UFOSound.Play();
				GetComponent<Collider2D>().enabled = true;
				UFOFullyVisible = true;
				sprite.color = initColor;
				UFORay.SetActive(true);
				// Velocity is 0.2 times the offset: a UFO at (0,4) and a citizen at (0,-1) give
				// (0,1).
				theCitizen.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.position.x - theCitizen.transform.position.x, transform.position.y - theCitizen.transform.position.y) * 0.2f;
			}
		}
	}
	
	void Disappear(){
		GameObject.Find("City").GetComponent<HitHandler>().shieldsLeft--;
		Destroy(theCitizen);
		Destroy(UFORay);
		Destroy(obstacleL);
		Destroy(obstacleR);
		CancelInvoke("Disappear");
	}
	
	void OnTriggerEnter2D(Collider2D col){
		if(col.name.Contains("Comet")){
			if(col.gameObject.GetComponent<Comet>().bouncing){
				SoundManager.instance.cityHitSound.Play();
				SoundManager.instance.UFOSound.Stop();
				GameObject explosion = Instantiate(explosionEffect);
				explosion.transform.position = col.transform.position;
				theCitizen.GetComponent<Rigidbody2D>().gravityScale = 0.4f;
				col.gameObject.GetComponent<Comet>().PrepareForDestruction();
				Destroy(gameObject);
			}
		} else if(col.name.Contains("Citizen")){
			citizenAbducted = true;
			Invoke("Disappear", 0.0f);
		}
	}
}
