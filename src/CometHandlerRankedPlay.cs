using System;
using System.Collections;
using UnityEngine;

public class CometHandlerRankedPlay : MonoBehaviour
{
    public static CometHandlerRankedPlay instance;              //Singleton
    public GameObject comet;                                    //Comet gameobject
    public float cometSpeed;                                    //Comet speed
    public float CometFrequency;                                //Time between comets
    public float FrequencyIncreseTime;                          //Time at which the frequency increases next
    private float difficultyIncreaseFrequency;                  //Difficulty
    private GameObject theComet;                                //The comet itself
    private int cometNumber = 1;                                //Number of the comet

    void Awake()
    {
        instance = this;                                        //Singleton
    }

    void Start()
    {
        Physics2D.IgnoreLayerCollision(8, 8);                   //Layer 8 and 8 do not interact
        Physics2D.IgnoreLayerCollision(8, 9);                   //Layer 8 and 9 do not interact
        Physics2D.IgnoreLayerCollision(8, 11);                  //Layer 8 and 11 do not interact
        Physics2D.IgnoreLayerCollision(9, 9);                   //Layer 9 and 9 do not interact
        Physics2D.IgnoreLayerCollision(9, 11);                  //Layer 9 and 11 do not interact
        Physics2D.IgnoreLayerCollision(11, 11);                 //Layer 11 and 11 do not interact
        difficultyIncreaseFrequency = FrequencyIncreseTime;     //Interval between frequency increases
        StartCoroutine("DropComet");
    }

    // Keeping track with all the comets during the level.
    public static event Action DestroyAllComets;                //Event that destroy all comets

    public void OndestroyAllComets()
    {
        if (DestroyAllComets != null)
        {
            DestroyAllComets();                                 //Raising the event
        }
    }
    //Dropping comets to the screen
    IEnumerator DropComet()
    {   
        // Runs without end and never checks a count. Only StopComets ends it.
        while (true)
        {
            // Each time the interval passes, the gap between comets shrinks by 10%. For example 1
            // s becomes 0.9, then 0.81.
            if (Time.timeSinceLevelLoad >= FrequencyIncreseTime)    //While time has passed beyond the initinal comet frequency
            {
                FrequencyIncreseTime += difficultyIncreaseFrequency;    //Scheduling the next increase
                CometFrequency *= 0.9f;                                 //How much will the frequency be change with respect to their comets increasing frequency
            }
            theComet = Instantiate(comet);                          //Instantiating the comet
            yield return new WaitForSeconds(CometFrequency);        //Waiting before the next comet
        }
    }
    //Force Stop for Comets
    public void StopComets()
    {
        StopCoroutine("DropComet");                                 //Force stop the comets
    }
}
