/*
 * Lays out the scene for the device's screen shape once, in Awake, and exposes the result through
 * the static instance. The height-to-width ratio picks one of three bands. Each band scales and
 * lifts the city, scales and places the city mask in scene indices 5 and 7, and shifts the options
 * panel in the two taller bands. It also sets the comet horizontal spawn limits that other code
 * reads from this object.
 */
using UnityEngine;

public class RatioManager : MonoBehaviour
{

    public static RatioManager instance;
    public GameObject city;
    public GameObject cityMask;
    public GameObject optionsPanel;

    public float cometHorizontalSpawnPositionLimitNormal;
    public float cometHorizontalSpawnPositionLimitSpecial;
    public float cometHorizontalImpactPositionLimit;

    void Awake()
    {
        instance = this;
        AdjustElementsForRatio();
    }

    void AdjustElementsForRatio(){
        // Height over width: 2048x1536 gives 1.33 and falls in the first band, 960x640 gives 1.5
        // and falls in the second, and 1920x1080 gives 1.78 and falls in the third.
        float ratio = (float)Screen.height / Screen.width;
        if(ratio < 1.34f){
            print("Aspect Ratio < 1.34");
            if(Application.loadedLevel != 9){
                city.transform.localScale = new Vector3(0.77f, 0.77f, 1f);
                city.transform.position = new Vector3(city.transform.position.x, 5f, city.transform.position.z);
                if(Application.loadedLevel == 7 || Application.loadedLevel == 5){
                    cityMask.transform.localScale = new Vector3(0.77f, 0.77f, 1f);
                    if(Application.loadedLevel == 7){
                        // The mask takes the city's x and z, so it follows the city's horizontal
                        // placement; in this band the mask is adjusted only outside scene index 9,
                        // unlike in the other two bands.
                        cityMask.transform.position = new Vector3(city.transform.position.x, 1.45f, city.transform.position.z);
                    } else {
                        cityMask.transform.position = new Vector3(city.transform.position.x, 0.88f, city.transform.position.z);
                    }
                }
            }
            cometHorizontalSpawnPositionLimitNormal = 5f;
            cometHorizontalSpawnPositionLimitSpecial = 3.5f;
        } else if(ratio < 1.51){
            print("Aspect Ratio < 1.51");
            if(Application.loadedLevel != 9){
                city.transform.localScale = new Vector3(0.68f, 0.68f, 1f);
                city.transform.position = new Vector3(city.transform.position.x, 5f, city.transform.position.z);
                if(Application.loadedLevel != 10){
                    // The offset is added to the panel's current anchored position, so the shift
                    // is relative to where the scene placed it.
                    optionsPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 35f);
                }
            }
            if(Application.loadedLevel == 7 || Application.loadedLevel == 5){
                cityMask.transform.localScale = new Vector3(0.68f, 0.68f, 1f);
                if(Application.loadedLevel == 7){
                    cityMask.transform.position = new Vector3(city.transform.position.x, 1.87f, city.transform.position.z);
                } else {
                    cityMask.transform.position = new Vector3(city.transform.position.x, 1.35f, city.transform.position.z);
                }
            }
            // Taller screens get narrower spawn limits: 5 and 3.5 in the first band, down to 3.5
            // and 2.7 in the tallest band.
            cometHorizontalSpawnPositionLimitNormal = 4.2f;
            cometHorizontalSpawnPositionLimitSpecial = 3.1f;
        } else {
            print("Aspect Ratio > 1.51");
            if(Application.loadedLevel != 9){
                city.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                city.transform.position = new Vector3(city.transform.position.x, 4.5f, city.transform.position.z);
                if(Application.loadedLevel != 10){
                    optionsPanel.GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 27f);
                }
            }
            if(Application.loadedLevel == 7 || Application.loadedLevel == 5){
                cityMask.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                if(Application.loadedLevel == 7){
                    cityMask.transform.position = new Vector3(city.transform.position.x, 1.73f, city.transform.position.z);
                } else {
                    cityMask.transform.position = new Vector3(city.transform.position.x, 1.28f, city.transform.position.z);
                }
            }
            cometHorizontalSpawnPositionLimitNormal = 3.5f;
            cometHorizontalSpawnPositionLimitSpecial = 2.7f;
        }
    }
}
