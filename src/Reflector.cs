/*
 * Draws one reflector segment per press. The first frame records the start point, dragging moves
 * the end point, and release or lack of energy freezes the segment. Once the segment reaches the
 * threshold length, the object's own transform is laid along it with an x-scale equal to its
 * length. That length times energyConsumptionRate is charged to the ReflectorHandler's energy. A
 * comet that hits the segment is marked as bouncing, and the reflector is then removed.
 */
using UnityEngine;

[RequireComponent (typeof (LineRenderer))]
public class Reflector : MonoBehaviour {

	private GameObject reflectorHandler;
	public float startWidth;
	public float endWidth;
	public float threshold;
	public float energyConsumptionRate;
	public float closestComet;
	public GameObject explosionEffect;
	
	private LineRenderer lineRenderer;
	private Vector3[] linePoints = new Vector3[2];
	private bool endOfLine;
	private Camera thisCamera;
	private int lineCount;
	private float lineLength;

	public GameObject CFX_ReferenceObject;

	void Awake () {
		closestComet = Mathf.Infinity;
		reflectorHandler = GameObject.Find("Reflector Handler");
		thisCamera = Camera.main;
		lineRenderer = GetComponent<LineRenderer>();
	}
	
	void Update()
	{			
		// Also fires once the remaining energy can no longer pay for the current length, which
		// forces the line to end.
		if((!endOfLine && Input.GetMouseButtonUp(0)) || (reflectorHandler.GetComponent<ReflectorHandler>().energyLeft <= transform.localScale.x * energyConsumptionRate)){
			// A lone start point, or a segment shorter than threshold, is discarded without any
			// charge.
			if(lineCount == 1 || lineLength < threshold){
				Destroy(gameObject);
			} else if(!endOfLine){
				reflectorHandler.GetComponent<ReflectorHandler>().energyLeft -= transform.localScale.x * energyConsumptionRate;
			} 
			endOfLine = true;
		}
		if(!endOfLine && Input.touchCount <= 1){
			Vector3 mousePosition = Input.mousePosition;
			// Uses a depth just inside the far clip plane, so the pointer maps to a world point at
			// that distance from the camera.
			mousePosition.z = thisCamera.farClipPlane - 5;
			Vector3 worldPosition = thisCamera.ScreenToWorldPoint(mousePosition);
			if(linePoints == null){
				linePoints = new Vector3[2];
			}
			if(lineCount == 0){
				linePoints[0] = worldPosition;
				lineCount = 1;
				lineLength = Vector3.Distance (linePoints[0], linePoints[1]);
				UpdateLine();
			} else if(Vector3.Distance(worldPosition, linePoints[1]) > 0.1f){
				linePoints[1] = worldPosition;
				lineCount = 2;
				lineLength = Vector3.Distance (linePoints[0], linePoints[1]);
				UpdateLine();
			}
		}
	}
	
	private void UpdateLine()
	{
		lineRenderer.SetWidth(startWidth, endWidth);
		lineRenderer.SetVertexCount(lineCount);
		lineRenderer.SetPosition(lineCount - 1, linePoints[lineCount - 1]);
		if(lineCount > 1 && lineLength >= threshold){
			lineRenderer.SetWidth (0f, 0f);
			AdjustCollider();
		} else if(lineCount > 1 && lineLength < threshold){
			transform.position = new Vector3(0f, 0f, Camera.main.farClipPlane + 1f);
		}
	}

	private void AdjustCollider(){
		Vector3 middleOfPoints = new Vector3((linePoints[1].x + linePoints[0].x) / 2, (linePoints[1].y + linePoints[0].y) / 2, linePoints[0].z);
		transform.position = middleOfPoints;
		// Example: a segment from (0,0) to (3,4) gives a centre of (1.5,2), an angle of about 53.1
		// degrees and an x-scale of 5, so the charge is 5 times the rate.
		float angle =  Mathf.Rad2Deg * Mathf.Atan2((linePoints[1].y - linePoints[0].y), (linePoints[1].x - linePoints[0].x));
		transform.eulerAngles = new Vector3(0, 0, angle);
		Vector3 newScale = transform.localScale;
		newScale.x = Mathf.Sqrt (Mathf.Pow( (linePoints[1].x - linePoints[0].x), 2) + Mathf.Pow( (linePoints[1].y - linePoints[0].y), 2));
		transform.localScale = newScale;
	}

	void OnCollisionEnter2D(Collision2D col){
		if(col.collider.name.Contains("Comet")){
			// An unfinished line has not been charged yet, so the hit charges it here.
			if(!endOfLine){
				reflectorHandler.GetComponent<ReflectorHandler>().energyLeft -= transform.localScale.x * energyConsumptionRate;
			}
			GameObject explosion = Instantiate(explosionEffect);
			explosion.transform.position = transform.position;
			explosion.transform.rotation = transform.rotation;
			explosion.transform.localScale = transform.localScale;
			SoundManager.instance.reflectorSound.Play();
			// The score rises only in scene index 10 and only on a comet's first bounce, because
			// bouncing is set just below.
			if(Application.loadedLevel == 10 && !col.gameObject.GetComponent<Comet>().bouncing){
				UICanvasManager.instance.rankedPlayScore.text = (++UICanvasManager.instance.rankedPlayScoreInt).ToString();
			}
			col.gameObject.GetComponent<Comet>().bouncing = true;
			Invoke("DestroyReflector", 0.01f);
		}
	}
	
	private void DestroyReflector(){
		Destroy(gameObject);
	}
}
