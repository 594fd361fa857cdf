/*
 * Spawns UFOs on a timer, alternating sides. Start schedules InstantiateUFO first after 3 s and
 * then every UFOSpawnDelayTime seconds, and the prefab is picked by the scene name. leftSpawn
 * flips after each spawn, so every second UFO is mirrored across x = 0 and tilted on z;
 * InstantiateUFORankedPlay does the same with the UFO prefab and a 12.5 degree tilt, sharing that
 * alternation.
 */
using System;
using UnityEngine;

public class UFOManager : MonoBehaviour
{
	public GameObject UFO;
	public GameObject reflectorUFO;
	public int UFOSpawnDelayTime;

	private GameObject theUFO;

	private bool leftSpawn;

	void Start()
	{
		// The int interval is used as float seconds; e.g. 8 spawns at 3 s, 11 s, 19 s and so on.
		InvokeRepeating("InstantiateUFO", 3.0f, UFOSpawnDelayTime);
	}

	void InstantiateUFO()
	{
		if (Application.loadedLevelName.Contains("05"))
		{
			theUFO = Instantiate(UFO);
		}
		else if (Application.loadedLevelName.Contains("07"))
		{
			theUFO = Instantiate(reflectorUFO);
		}

		if (leftSpawn)
		{
			// Mirrors the prefab's spawn x and sets the z rotation to 10 degrees, replacing
			// whatever z rotation it had.
			theUFO.transform.position = new Vector3(-theUFO.transform.position.x, theUFO.transform.position.y, theUFO.transform.position.z);
			theUFO.transform.eulerAngles = new Vector3(theUFO.transform.rotation.eulerAngles.x, theUFO.transform.rotation.eulerAngles.y, 10.0f);
		}

		leftSpawn = !leftSpawn;
	}

	public void InstantiateUFORankedPlay()
	{
		theUFO = Instantiate(UFO);

		if (leftSpawn)
		{
			theUFO.transform.position = new Vector3(-theUFO.transform.position.x, theUFO.transform.position.y, theUFO.transform.position.z);
			theUFO.transform.eulerAngles = new Vector3(theUFO.transform.rotation.eulerAngles.x, theUFO.transform.rotation.eulerAngles.y, 12.5f);
		}
		
		leftSpawn = !leftSpawn;
	}
}
