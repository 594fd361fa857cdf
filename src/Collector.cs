using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Collector : MonoBehaviour
{
    public GameObject reflectorHandler;         //Handler that handles addition of the energy
    /// <summary>
    /// Runs 0 to 4, and the bonus on each catch is 2^(count-1).
    /// </summary>
    private int consecutiveComets = 0;          //ConsecutiveComets needed for increasing the energy   
    public Text consec;                         //Text of consCollected
    public float timer;                         //Staring the count
    private float prevCollectTime;              //Time that is needed for consecutiveComet count
    public GameObject bonusCanvas;              //Bonus canvas
    private GameObject _bonusCanvas;            //Local Bonus Canvas
    private Text bonusText;                     //Text of bonus canvas
    private Animator bonusTextAnimator;         //Animation of bonus jettext
    public GameObject[] particleReferences;     //Particle references of the jettext
    public ParticleSystem dustParticle;         //Dust. FireDust

    void Start()
    {
        Vector3 scaling = transform.lossyScale;
        scaling.x = UpgradesManager.instance.collectorRadius;
        scaling.y = UpgradesManager.instance.collectorRadius;
        scaling.z = UpgradesManager.instance.collectorRadius;
        transform.localScale = scaling;
    }

    public void Update()
    {
        // If the gap since the last catch goes past timer, the streak and the dust reset, even
        // while no comet is near.
        if (Time.time - prevCollectTime > timer)    
        {
            dustParticle.enableEmission = false;    //Turning off the dust because the player took longer than the timer to collect the comet
            consecutiveComets = 0;                  //Setting consecutiveComets to 0 after the gap
            consec.text = consecutiveComets.ToString();     //Converting int to string(consCollected variable to consec)
        }
    }

    /// <summary>
    /// Grows the font size one step at a time up to 55, then shrinks it back to 31. It stops early
    /// if the bonus canvas text has been destroyed.
    /// </summary>
    IEnumerator EnlargeBonusText()
    {
        while (bonusText != null && bonusText.fontSize < 55)    //bonusText values fror animating +16 text
        {
            bonusText.fontSize++;
            yield return new WaitForSeconds(Time.deltaTime * 4.5f);     //Waiting for an amount of time
        }
        while (bonusText != null && bonusText.fontSize > 31)    //bonusText values fror animating +16 text
        {
            bonusText.fontSize--;
            yield return new WaitForSeconds(Time.deltaTime * 3f);   //Waiting for an amount of time
        }
    }
    void OnTriggerEnter2D(Collider2D col)   
    {
        // Only bouncing comets count, so a comet that merely falls into the collector gives
        // nothing.
        if (col.name.Contains("Comet") && col.gameObject.GetComponent<Comet>().bouncing)    //Checking for comets that are bouncing
        {
            _bonusCanvas = Instantiate(bonusCanvas);    //Instansinating bonusseCanvas
            bonusText = _bonusCanvas.GetComponentInChildren<Text>();
            bonusTextAnimator = _bonusCanvas.GetComponentInChildren<Animator>();
            // The streak carries on only within timer seconds of the previous catch, and it never
            // goes beyond 4. A fifth quick catch falls through to the reset below.
            if (Time.time - prevCollectTime < timer && consecutiveComets < 4)   //Consequtive number of bounces
            {
                if (consecutiveComets == 3)
                {
                    bonusTextAnimator.SetBool("4th Comet", true);   //Animating +16 notification
                    bonusTextAnimator.enabled = true;
                    StartCoroutine(EnlargeBonusText());
                }
                // The text shows the bonus from before the increment, 2^count: catches 1 to 4 read
                // +1, +2, +4, +8. Restarting the streak shows no number.
                bonusText.text = string.Format("+{0}", Mathf.Pow(2, consecutiveComets));
                consecutiveComets++;    //Incrementing consecutiveComets by 1
            }
            else
            {
                consecutiveComets = 1;  //Setting consecutiveComets to 1
            }

            bonusTextAnimator.enabled = true;   //Turning on the animator
            consec.text = consecutiveComets.ToString(); //Converting int to string
            
            // The sound index is 0 to 3.
            SoundManager.instance.PlayCollectorSound(consecutiveComets - 1);    //Changes collector sound depending on the number of consecutive comets
            if (consecutiveComets < 4)
            {
                 dustParticle.enableEmission = true;    //Turning on the dust during collecting
            }
            else
            {
                dustParticle.enableEmission = false;    //Turning off the dust afer collecting
            }
            //Loads cosmic particles
            if (CFX_SpawnSystem.AllObjectsLoaded)   
            {
                // The second particle effect is used only when the streak has reached 4.
                CFX_SpawnSystem.GetNextObject(particleReferences[(consecutiveComets > 3)? 1:0], true);
            }
            // Energy gained is 2^(streak-1), for example 1, 2, 4, 8 over four quick catches.
            reflectorHandler.GetComponent<ReflectorHandler>().energyLeft += Mathf.Pow(2, consecutiveComets - 1);    //Adding the energy
            prevCollectTime = Time.time;                                                                            //Setting prevCollectTime
            // Must come after the energy is added. The comet stays in the scene for one more
            // second before it is destroyed.
            col.gameObject.GetComponent<Comet>().PrepareForDestruction();                                           //Destroying comet
        }
    }
}
