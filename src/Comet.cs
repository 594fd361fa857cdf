using UnityEngine;
using System.Collections;

public class Comet : MonoBehaviour
{
    private GameObject spaceship;
    public GameObject explosionEffect;                              //Destroy effect
    /// <summary>
    /// Used for the y part of the direction before normalizing, so the comet always falls steeply.
    /// </summary>
    private float verticalDrop = -8.2f;                             //Fall sped of the comet                            
    private float fadeInTime = 2.2f;                                //Time needed for its appearence
    public float cometSpeed;                                        //Verticol falls speed
    public LayerMask mask = 0;                                      //Layer Mask of the comet
    public bool bouncing;                                           //Checking if the comet is bouncing 
    public GameObject bounceTrajectoryPrefab;                       //Refleactor trajectory prefab
    public int cometNumber;                                         //Number of the comet
    public bool lastComet;                                          //Checks for last comet
    Rigidbody2D rigidBody;                                          //Mass Parameters
    float horizontalSpawnPosition;                                  //Spawn position of horizontal starting point
    float horizontalImpactPosition;                     
    Vector2 velocityDirection;                                      //Velocity vector
    LineRenderer trajectory;                                        //Trajectory of the refloctor
    GameObject bounceTrajectory;                                    //Trajectory of the bounce
    /// <summary>
    /// Once set, bounds checks and the aiming guide are skipped.
    /// </summary>
    bool preparedForDestruction;                                    

    void Start()
    {
        if (Application.loadedLevelName == "_Level 06")             //Checks for level_06
        {
            fadeInTime = 1.7f;                                      //Setting fadeInTime to 1.7f
        }
        else if (Application.loadedLevelName == "_Level 09")       //Checks for level_09
        {
            spaceship = GameObject.Find("Spaceship");
        }
        rigidBody = GetComponent<Rigidbody2D>();                     //Getting refference from componentns
        trajectory = GetComponent<LineRenderer>();
        SetupComet();
        
    }
    //Subscribing to events at OnEnable:Destryoing comets
    void OnEnable()
    {
        // The comet subscribes to both handlers' events, since only one handler exists in a given
        // scene. OnDisable and PrepareForDestruction both unsubscribe.
        CometHandler.DestroyAllComets += PrepareForDestruction;         //Prepare Comet for destruction in CometHandler Script
        CometHandler.DestroyAllComets += ExplodeComet;                  //Explode comet in CometHandler Script
        CometHandlerRankedPlay.DestroyAllComets += PrepareForDestruction;   //Prepare Comet for destruction in CometHandlerRankedPlay Script
        CometHandlerRankedPlay.DestroyAllComets += ExplodeComet;            //Explode comet in CometHandlerRankedPlay Script
    }
    //Unsubscribing to events at Onisable:Destryoing comets
    void OnDisable()
    {
        CometHandler.DestroyAllComets -= PrepareForDestruction;         //Prepare Comet for destruction in CometHandler Script
        CometHandler.DestroyAllComets -= ExplodeComet;                  //Explode comet in CometHandler Script
        CometHandlerRankedPlay.DestroyAllComets -= PrepareForDestruction;   //Prepare Comet for destruction in CometHandlerRankedPlay Script
        CometHandlerRankedPlay.DestroyAllComets -= ExplodeComet;            //Explode comet in CometHandlerRankedPlay Script
    }
    
    void Update()
    {
        if (!preparedForDestruction) // Checks if comet is not destroyed yet.
        {
            // Outside x from -6 to 6 or y from -2 to 15 the comet is cleaned up exactly once.
            if (transform.position.x > 6 || transform.position.x < -6 || transform.position.y > 15 || transform.position.y < -2)   //Checks for top left right boundries
            {
                preparedForDestruction = true;
                PrepareForDestruction();
            }
        }

        if (!preparedForDestruction && !bouncing)       //Checks if preparedformdestruction & bouncing are false
        {
            if (UpgradesManager.instance.slowMoActive && UpgradesManager.instance.trajectoryEnabled)    //Checks for guide
            {
                // Casts along the current velocity. The guide is drawn only for the comet nearest
                // each reflector, because each hit writes its distance into closestComet.
                RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), rigidBody.velocity, Mathf.Infinity, mask.value);     //Vectors of the hit

                if (hit.collider != null)                                                                   //Checks if hit null
                {
                    if (hit.collider.gameObject.name.Contains("Reflector") && hit.distance <= hit.collider.gameObject.GetComponent<Reflector>().closestComet)   //Reflector is where the player pressed while the time it pressed
                    {
                        trajectory.enabled = true;                                                                      //Enables the refection
                        trajectory.SetVertexCount(2);
                        trajectory.SetPosition(0, new Vector3(transform.position.x, transform.position.y, Camera.main.farClipPlane - 5));   //Positions of the vectors via maincamera
                        trajectory.SetPosition(1, new Vector3(hit.point.x, hit.point.y, Camera.main.farClipPlane - 5));     //End point at the hit
                        hit.collider.gameObject.GetComponent<Reflector>().closestComet = hit.distance;  //Closest comet is a hit distance of where its supposed to go
                        if (bounceTrajectory == null)   //Checks for bounces
                        {
                            bounceTrajectory = Instantiate(bounceTrajectoryPrefab); //Prefabs the given prefab
                            bounceTrajectory.transform.localScale = new Vector3(UpgradesManager.instance.bounceLength, bounceTrajectory.transform.lossyScale.y, bounceTrajectory.transform.lossyScale.z); //Bounce length is the x axis of the scale
                        }
                        bounceTrajectory.transform.position = new Vector3(hit.point.x, hit.point.y, Camera.main.farClipPlane - 3);  //Positioning the bounce trajectory relative to hit 
                        // The angle between the velocity and the reflector's own x axis. The
                        // bounce guide is rotated by that angle plus the reflector's rotation.
                        float cometAngle = Vector3.Angle(new Vector3(rigidBody.velocity.x, rigidBody.velocity.y, 0), new Vector3(Mathf.Cos(Mathf.Deg2Rad * hit.collider.gameObject.transform.eulerAngles.z), Mathf.Sin(Mathf.Deg2Rad * hit.collider.gameObject.transform.eulerAngles.z), 0));    //Angle between the comet velocity and the reflector
                        bounceTrajectory.transform.eulerAngles = new Vector3(0, 0, cometAngle + hit.collider.gameObject.transform.eulerAngles.z);  //Rotating the bounce trajectory

                    }
                    else if (bounceTrajectory != null)  //Checking for bounceTrajectories
                    {
                        Destroy(bounceTrajectory);      //Destroying them
                        trajectory.enabled = false;     //Trajectories are disabled
                    }
                }
            }
            else
            {
                Destroy(bounceTrajectory);      //Destroying bounce trajectories
                trajectory.enabled = false;     //Trajectories are disabled
            }
        }
        else
        {
            Destroy(bounceTrajectory);          //Destroying bounce trajectories
            trajectory.enabled = false;         //Trajectories are disabled
        }
    }

    void SetupComet()
    {
        // Pieces from a broken comet keep the position and velocity BreakComet gave them.
        if (gameObject.name != "Comet Pieces(Clone)")   //When comet is not the break pieces that appear after comet is broken
        {
            if (Application.loadedLevelName == "Ranked Play")   //Chechinkg for Comet speed on Ranked Play
            {
                cometSpeed = CometHandlerRankedPlay.instance.cometSpeed;
            }
            else if (Application.loadedLevelName == "_Level 01")
            {
                // On level 1 the chance of the faster speed rises with time: about 30% after 39
                // seconds, and certain after 130.
                if (Random.value < (Time.timeSinceLevelLoad / 130))
                {
                    cometSpeed = 3.5f;
                }
            }
            else if (Application.loadedLevelName == "_Level 09")
            {
                fadeInTime = 1.7f;
                cometSpeed = 3.5f;
            }
            GetComponent<Collider2D>().enabled = true;
            float specialCometHorizontalSpawnPositionLimit = RatioManager.instance.cometHorizontalSpawnPositionLimitSpecial;
            float normalCometHorizontalSpawnPositionLimit = RatioManager.instance.cometHorizontalSpawnPositionLimitNormal;

            // Comets that are not plain ones use the wider spawn range.
            if (gameObject.name != "Comet(Clone)")      //When gameObject is not Comet
            {
                horizontalSpawnPosition = Random.Range(-specialCometHorizontalSpawnPositionLimit, specialCometHorizontalSpawnPositionLimit);
            }
            else
            {
                horizontalSpawnPosition = Random.Range(-normalCometHorizontalSpawnPositionLimit, normalCometHorizontalSpawnPositionLimit);
            }

            // A spawn far out to one side aims back toward the other side. With the plain limit at
            // 3, a spawn beyond the special limit aims between -1.8 and 1.
            if (horizontalSpawnPosition > specialCometHorizontalSpawnPositionLimit)
            {
                horizontalImpactPosition = Random.Range((-normalCometHorizontalSpawnPositionLimit) * 0.6f, 1.0f);
            }
            else if (horizontalSpawnPosition < -specialCometHorizontalSpawnPositionLimit)
            {
                horizontalImpactPosition = Random.Range(-1.0f, (normalCometHorizontalSpawnPositionLimit) * 0.6f);
            }
            else
            {
                horizontalImpactPosition = Random.Range((-normalCometHorizontalSpawnPositionLimit) * 0.6f, (normalCometHorizontalSpawnPositionLimit) * 0.6f);
            }

            // Direction from the spawn x toward the impact x with a drop of 8.2, normalized and
            // then multiplied by cometSpeed.
            velocityDirection = new Vector2(horizontalImpactPosition - horizontalSpawnPosition, verticalDrop);

            velocityDirection.Normalize();
            rigidBody.velocity = Vector3.down * 2;

            // Rigidbody2D takes only x and y, so the z value is ignored.
            rigidBody.velocity = (new Vector3(velocityDirection.x, velocityDirection.y, Camera.main.farClipPlane)) * cometSpeed;
            transform.position = new Vector3(horizontalSpawnPosition, transform.position.y, transform.position.z);
        }
        if (gameObject.name.Contains("Breakable") || gameObject.name.Contains("Early"))     //Checking those comet names
        {
            ChangePhase();
        }
        else if (gameObject.name == "Late Int Comet(Clone)")            //Checking for Late Intruder comet
        {
            // The late comet starts with no collider and half transparent until FadeIn brings it
            // back.
            GetComponent<Collider2D>().enabled = false;
            Color tmpColor = GetComponent<SpriteRenderer>().color;
            GetComponent<SpriteRenderer>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0.5f);

            ChangePhase();
        }
    }

    public void ExplodeComet()
    {
        GameObject explosion = Instantiate(explosionEffect);
        explosion.transform.position = gameObject.transform.position;   //Transform position in game object is for the particle placement
    }

    void ChangePhase()
    {
        if (gameObject.name == "Breakable Comet(Clone)")    //Cheks for breakable comet
        {
            // BreakComet is started only by the exact clone name, so any other name holding
            // "Breakable" does not split.
            StartCoroutine("BreakComet");
        }

        if (gameObject.name == "Early Int Comet(Clone)")    //Checks for fadeout comet
        {
            StartCoroutine("FadeOut");
        }
        else if (gameObject.name == "Late Int Comet(Clone)")//Checks for fadein comet
        {
            StartCoroutine("FadeIn");
        }
    }

    IEnumerator BreakComet()
    {
        // Polled every 0.1 s, so the split happens slightly below y = 5.8.
        while (transform.position.y > 5.8f)             //Checks if the breakable goes above 5.8
        {
            yield return new WaitForSeconds(0.1f);      //Waits for the comet to break for a sef of time
        }
        // A comet already cleaned up (by the destroyer or the city) does not split.
        if (preparedForDestruction)
        {
            yield break;
        }
        transform.GetChild(1).gameObject.SetActive(false);   //Sets the gameobject to false
        // Needs an object named "Comet Handler" with a CometHandler, which Ranked Play scenes do
        // not set up.
        GameObject.Find("Comet Handler").GetComponent<CometHandler>().BreakComet(transform.position, rigidBody.velocity, bouncing); //Updating this transform
        PrepareForDestruction();                             //Cleans up the comet by disabking sprites particles collider and trail
    }

    IEnumerator FadeIn()
    {
        while (transform.position.y > 5.6f)             //While comet transfrom is above 5.6f
        {
            yield return new WaitForSeconds(0.1f);      //Waits until thats true
        }
        // A comet already cleaned up is not made visible or collidable again.
        if (!preparedForDestruction)                    //Checks if comet is not destroyed yet
        {
            GetComponent<SpriteRenderer>().sortingOrder = 0;          //Sorting order to 0
            transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().enableEmission = true;  //Setting particles to true
            transform.GetChild(1).gameObject.SetActive(true);       //Setting trail of the comet to true
            GetComponent<Collider2D>().enabled = true;              //Collider to true
            Color tmpColor = GetComponent<SpriteRenderer>().color;  //Color is the sprite render with r g b and 1f
            GetComponent<SpriteRenderer>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 1f);
        }
    }

    IEnumerator FadeOut()
    {
        while (transform.position.y > 5.6f)             //While comet transform is above 5.6f
        {
            yield return new WaitForSeconds(0.1f);      //Waits until thats true
        }

        GetComponent<SpriteRenderer>().sortingOrder = 1;                                        //Sorting order to 1
        transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().enableEmission = false; //Setting the particle system to false 

        transform.GetChild(1).gameObject.SetActive(false);                                 //Setting trail of the comet to false
        // Moves the comet to layer 11 and turns off 10-11 collisions, so it passes through
        // whatever sits on layer 10. The IgnoreLayerCollision call is global and stays in place.
        gameObject.layer = 11;                                                                  //Setting the gameobject layer to 11
        Physics2D.IgnoreLayerCollision(10, 11);                                                 //Physics of hte gameobject to be ignored with relation to 10 and 11 layers when collision occurs
        Color tmpColor = GetComponent<SpriteRenderer>().color;               
        GetComponent<SpriteRenderer>().color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 0.5f);
    }

    public void DestroyComet()
    {
        // Winning happens when the last comet is destroyed, whether it was caught or hit the city,
        // unless the level is already lost.
        if (lastComet && !GameManager.instance.gameLost)    //If last comet is true and the level is not lost
        {
            GameObject uiCanvas = GameObject.Find("UI Canvas"); //Finding the canvas
            uiCanvas.GetComponent<UICanvasManager>().OnLevelWon(); // Runs the OnLevelWon in the function in UI canvasmanager file
        }

        Destroy(gameObject);    //Destroys the comet

        Destroy(bounceTrajectory); // Destroys the trajectory
    }

    public void PrepareForDestruction()
    {
        preparedForDestruction = true;                                                      //Prepared for destruction is true
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();                  //Gets the sprite renderer
        if (sprite != null)                                                                 //Hides the sprite
        {
            sprite.enabled = false;
        }
        gameObject.GetComponent<Collider2D>().enabled = false;                              //Sets the collider to false
        transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().enableEmission = false; //Sets particles to false

        transform.GetChild(1).gameObject.SetActive(false);                                 //Sets the trail to false
        // Only some comet prefabs have a third child.
        if (transform.childCount > 2)                                                           //Checking the childs size
        {
            transform.GetChild(2).gameObject.SetActive(false);                             //Sets the childs gameObject to false
        }
        // Stops a later DestroyAllComets from exploding or preparing a comet that is already going
        // away.
        CometHandler.DestroyAllComets -= PrepareForDestruction;             //Unsubscribing from the events
        CometHandler.DestroyAllComets -= ExplodeComet;
        CometHandlerRankedPlay.DestroyAllComets -= PrepareForDestruction;
        CometHandlerRankedPlay.DestroyAllComets -= ExplodeComet;

        // The one-second delay lets effects finish. Calling this more than once schedules more
        // than one destroy.
        Invoke("DestroyComet", 1);                                          //Invoking and destroying the comet
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.name == "City" || col.collider.name == "Earth")    //Checking for city collision
        {
            PrepareForDestruction();
        }
        else if (col.collider.name.Contains("Obstacle"))                    //Checking for obstacle collision
        {
            // Hitting an obstacle ends the bounce, so the comet no longer scores in the collector.
            bouncing = false;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name == "Spaceship Shield" && bouncing)                     //Checking for spaceship shield 
        {
            PrepareForDestruction();
        }
        else if (col.name == "Weak Point" && bouncing && spaceship.GetComponent<SpaceshipManager>().weaponHitable)   //Using weak points 
        {
            SoundManager.instance.cityHitSound.Play();                      //What sound to play when weak point hits the spaceship
            GameObject explosion = Instantiate(explosionEffect);  //Explosion effect
            explosion.transform.position = gameObject.transform.position;       //Comet position
            if (!spaceship.GetComponent<SpaceshipManager>().weaponDisabled) //If spaceship manager weapon is not disabled
            {
                // Disable hits are counted only while the weapon is still working. Hit points drop
                // on every weak point hit.
                spaceship.GetComponent<SpaceshipManager>().nDisableHitsLeft--;  //Disables hits left
            }
            spaceship.GetComponent<SpaceshipManager>().hitPointsLeft--;     //Hit points are destroyed
            PrepareForDestruction();
        }
    }
}
