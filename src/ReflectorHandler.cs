/*
 * Sets the starting energy from the scene name and spawns the reflector prefab on each press while
 * energy is positive. Each frame it also clamps negative energy to zero and shows the value
 * rounded.
 */
using UnityEngine;

public class ReflectorHandler : MonoBehaviour {

	public Transform reflector;
	public float energyLeft;

	public UnityEngine.UI.Text energyText;
	
	void Start () {
		if(Application.loadedLevelName == "_Level 09"){
			energyLeft = 300f;
		} else if(Application.loadedLevelName == "Ranked Play"){
			energyLeft = 90f;
		} else {
			energyLeft = 85f;
		}
	}
		
	void Update ()
	{
		if(Input.GetMouseButtonDown(0) && energyLeft > 0f){
			Instantiate(reflector);
		} else if(energyLeft < 0f){
			energyLeft = 0f;
		}
		energyText.text = Mathf.Round(energyLeft) + "";
	}
}
