using System;
using UnityEngine;
using UnityEngine.UI;

public class CometHandler : MonoBehaviour 
{
    public static CometHandler instance;                    // Singleton instance
    public GameObject comet;                                // Simple comet object
    public GameObject earlyIntComet;                        // Early intruder comet object
    public GameObject lateIntComet;                         // Late intruder comet object
    public GameObject breakableComet;                       // Breakable comet object
    public GameObject cometPieces;                          // What comet breaks into
    public GameObject prevComet;                            // Previous comet object
    public float CometFrequency = 1;                        // Freq for comets
    public int cometsLeft;                                  // Comets left to see
    private int cometNumber = 1;                            // Count number
    public Text cometsLeftText;                             // The display comets left textbox
    private GameObject theComet;                            // The comet itself            
    
    void Awake()
    {
        instance = this;                                    // Setting the singleton instance
    }

    void Start()
    {   //Ignoring layer physics when collision occurs
        // Layers 8, 9 and 11 never collide with each other or within themselves, so comets and
        // pieces pass through one another.
        Physics2D.IgnoreLayerCollision(8, 8);               // Layer 8 and 8 do not interact
        Physics2D.IgnoreLayerCollision(8, 9);               // Layer 8 and 9 do not interact
        Physics2D.IgnoreLayerCollision(8, 11);              // Layer 8 and 11 do not interact
        Physics2D.IgnoreLayerCollision(9, 9);               // Layer 9 and 9 do not interact
        Physics2D.IgnoreLayerCollision(9, 11);              // Layer 9 and 11 do not interact
        Physics2D.IgnoreLayerCollision(11, 11);             // Layer 11 and 11 do not interact

        // The first comet comes after 2 seconds. CometFrequency is read only here, so changing it
        // later has no effect.
        InvokeRepeating("DropComet", 2, CometFrequency);    //Dropping comets repeatedly
        cometsLeftText.text = cometsLeft.ToString();        //Converting int cometsLeft to string cometsLeftText
    }

    // Keeping track with all the comets during the level.
    public static event Action DestroyAllComets;             // Forced Comet destruction event

    public void OndestroyAllComets()
    {
        if (DestroyAllComets != null)
        {                       // Nuking comets if there are comets to nuke 
            DestroyAllComets();
        }
    }
    
    void DropComet()                                         //Dropping a comet
    {
        // The repeating call keeps running after the count reaches zero. It only refreshes the
        // text and prevComet.
        if (cometsLeft > 0)                                  // If there are vometys left
        { 
            
            if (Application.loadedLevelName == "_Level 01")  // Checking for level_01
            {
                theComet = Instantiate(comet);               // Dropping comets

            }
            else if (Application.loadedLevelName == "_Level 02") // Checking for level_02
            {
                if (UnityEngine.Random.value > 0.45f)             // Random comet sets
                {
                    theComet = Instantiate(comet);                // Dropping a comet
                    theComet.GetComponent<Comet>().cometSpeed = 3.5f;       // Getting refference from the components and setting cometSpeed to 3.5f
                }
                else
                {
                    theComet = Instantiate(lateIntComet);                   // Dropping an Intruder comet
                }
            }
            else if (Application.loadedLevelName == "_Level 03")            // Checking for level_03
            {
                // After a late intruder there is a 50% chance of an early one, so they often come
                // in pairs.
                if (prevComet != null && prevComet.name.Contains("Late") && UnityEngine.Random.value < 0.5f)
                {
                    theComet = Instantiate(earlyIntComet);                                                            //Instantiation of early intruder comet
                }
                else if (UnityEngine.Random.value > (145 - cometsLeft) / 135.0f)                                      //Normal comets get rarer as the level goes on
                {
                    theComet = Instantiate(comet);                                                                    //Instantiation of comet
                }
                else if (UnityEngine.Random.value > 0.33f)                                                            //67 percent chance of the late intruder
                {
                    theComet = Instantiate(lateIntComet);                                                             //Instantiation of late intruder comet
                }
                else
                {
                    theComet = Instantiate(earlyIntComet);                                                            //Instantiation of early intruder comet
                }
            }
            else if (Application.loadedLevelName == "_Level 04")                                                      // Checking for level_04
            {
                if (prevComet != null && prevComet.name.Contains("Late") && UnityEngine.Random.value < 0.5f)
                {
                    theComet = Instantiate(breakableComet);                                                           //Instantiation of breakable comet
                }
                else if (UnityEngine.Random.value > (160 - cometsLeft) / 135.0f)                                      //Normal comets get rarer as the level goes on
                {
                    theComet = Instantiate(comet);                                                                    //Instantiation of comet
                }
                else if (UnityEngine.Random.value > 0.33f)                                                            //67 percent chance of the late intruder
                {
                    theComet = Instantiate(lateIntComet);                                                             //Instantiation of late intruder comet
                }
                else
                {
                    theComet = Instantiate(breakableComet);                                                           //Instantiation of breakable comet
                }
            }
            else if (Application.loadedLevelName == "_Level 05")                                                      // Checking for level_05
            {
                if (UnityEngine.Random.value > 0.3f) //70 percent chance of a normal comet
                {
                    theComet = Instantiate(comet);   //Instantiation of comet
                }
                else
                {
                    theComet = Instantiate(lateIntComet); //Instantiation of late intruder comet
                }
            }
            else if (Application.loadedLevelName == "_Level 06")         // Checking for 06_Level
            {
                theComet = Instantiate(lateIntComet);                    // Instantiation of late intruder comet
            }
            else if (Application.loadedLevelName == "_Level 07")         // Checking for 07_Level
            {
                if (UnityEngine.Random.value > 0.3f)                     //70 percent chance of a normal comet
                {
                    theComet = Instantiate(comet);                       //Instantiation of comet
                }
                else
                {
                    theComet = Instantiate(lateIntComet);                // Instantiation of late intruder comet
                }
            }
            else if (Application.loadedLevelName == "_Level 08")        // Checking for 08_Level
            {
                if (UnityEngine.Random.value > 0.3f)                    //70 percent chance of a normal comet
                {
                    theComet = Instantiate(comet);                      //Instantiation of comet
                }
                else
                {
                    theComet = Instantiate(lateIntComet);               // Instantiation of late intruder comet
                }
            }
            else if (Application.loadedLevelName == "_Level 09")        // Checking for 09_Level
            {
                theComet = Instantiate(lateIntComet);                   // Instantiation of late intruder comet
            }
            else if (Application.loadedLevelName == "Ranked Play")      // Checking for Ranked_PLay
            {
                theComet = Instantiate(earlyIntComet);                  // Instantiation of early intruder comet
            }
            // Throws if the level name matched none of the branches above, because theComet would
            // be null or a stale object.
            theComet.GetComponent<Comet>().cometNumber = cometNumber;   // Getting reference from the component and setting it to cometNumber
            cometNumber++;                                              // Incrementing cometNumber
            cometsLeft--;                                               // Decrementing cometsLeft 
            // Only the comet that brings cometsLeft to zero is marked last, and it triggers the
            // win.
            if (cometsLeft == 0)                                        // Check for last comet
            {
                theComet.GetComponent<Comet>().lastComet = true;        // Getting reference from the component and setting last comet to true
            }
        }
        cometsLeftText.text = cometsLeft.ToString();                    //Getting reference from the component and setting cometLeftText to Int conversion
        // This runs even when no comet was dropped, so prevComet then stays the last one dropped.
        prevComet = theComet;                                           //Remembering the dropped comet as the previous one
    }

    /// <summary>
    /// Spawns two pieces, with the same bouncing flag, spread 20 degrees either side of the angle
    /// between the velocity and the horizontal.
    /// </summary>
    public void BreakComet(Vector3 position, Vector2 velocity, bool bouncing) //Comet breaks into pieces
    {
        // Vector2.Angle gives 0 to 90 here, and 90 for a straight fall. The signs are put back through
        // Mathf.Sign below.
        float velocityAngle = Vector2.Angle(velocity, new Vector2(Mathf.Sign(velocity.x), 0));                          //Breaking into different angle categories
        float brokenCometXSpeed = Mathf.Sign(velocity.x) * velocity.magnitude * Mathf.Cos((velocityAngle - 20) * Mathf.Deg2Rad);   //This part of comet x
        float brokenCometYSpeed = Mathf.Sign(velocity.y) * velocity.magnitude * Mathf.Sin((velocityAngle - 20) * Mathf.Deg2Rad);   //This part of comet y
        theComet = Instantiate(cometPieces);                                                                //Instantiation of breaking comet
        theComet.GetComponent<Comet>().bouncing = bouncing;                                                 //Getting reference from the component and setting bouncing to bouncing
        // The pieces start 0.06 s along their new velocity so they do not overlap at the split
        // point.
        theComet.transform.position = new Vector3(position.x + brokenCometXSpeed * 0.06f, position.y + brokenCometYSpeed * 0.06f, position.z); //X and Y position of comet when its broken
        theComet.GetComponent<Rigidbody2D>().velocity = new Vector2(brokenCometXSpeed, brokenCometYSpeed);  //Getting reference from rigidbody and setting the velocity to their velocity 

        brokenCometXSpeed = Mathf.Sign(velocity.x) * velocity.magnitude * Mathf.Cos((velocityAngle + 20) * Mathf.Deg2Rad);  //Same as above but for the second part
        brokenCometYSpeed = Mathf.Sign(velocity.y) * velocity.magnitude * Mathf.Sin((velocityAngle + 20) * Mathf.Deg2Rad);
        theComet = Instantiate(cometPieces);                                                                //Same as above but for the second part
        theComet.GetComponent<Comet>().bouncing = bouncing;
        theComet.transform.position = new Vector3(position.x + brokenCometXSpeed * 0.06f, position.y + brokenCometYSpeed * 0.06f, position.z);
        theComet.GetComponent<Rigidbody2D>().velocity = new Vector2(brokenCometXSpeed, brokenCometYSpeed);
    }
}
