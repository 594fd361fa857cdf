using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Explosion effects remove themselves after 2 seconds so they do not pile up.
        Invoke("Destroy", 2f);                //Destroying the explosion in 2 secs
        
    }
    //Destroying the explosion
    void Destroy()
    {
        Destroy(gameObject);                  //Destroying the explosion
    }
}
