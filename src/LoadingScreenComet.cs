using UnityEngine;

public class LoadingScreenComet : MonoBehaviour {

    private Vector3 tempPos;
    public float timeOffset;
    private float centreOffset = 1f;

	// Use this for initialization
	void Start () {
        tempPos = transform.position;
        // timeOffset is given in half-turns. Example: 1 becomes PI, which places this comet
        // opposite one with offset 0.
        timeOffset *= Mathf.PI;
	}
	
	// Update is called once per frame
	void Update () {
        // Ellipse 2 wide and 0.7 high radius-wise, clockwise at 2 rad/s, so one lap takes about
        // 3.14 s.
        tempPos.x = 2*centreOffset * Mathf.Cos(-Time.time * 2f + timeOffset);
        tempPos.y =  0.7f * centreOffset * Mathf.Sin(-Time.time * 2f + timeOffset);
        transform.position = tempPos;

	}
}
