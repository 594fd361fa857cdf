using UnityEngine;

public class DestroyReflectorParticle : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Particle effects remove themselves 2 seconds after they spawn.
        Invoke("Destroy", 2.0f);                //Destroying the particle in 2 secs
    }

    void Destroy()
    {
        Destroy(gameObject);
    }
}
