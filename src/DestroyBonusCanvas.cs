using UnityEngine;

public class DestroyBonusCanvas : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Bonus popups remove themselves after 2 seconds, so the collector never has to clean them
        // up.
        Invoke("Destroy", 2f);                  //Destroying the bonus canvas in 2 secs
    }

    void Destroy()
    {
        Destroy(gameObject);                    //Destroying the bonus canvas
    }
}
