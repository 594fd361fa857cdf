using UnityEngine;

public class Citizen : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Once it falls faster than 2 units per second, the first child is shown and gravity is
        // switched off, so the current velocity holds from then on.
        if ((GetComponent<Rigidbody2D>().velocity.y) < -2.0f)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            GetComponent<Rigidbody2D>().gravityScale = 0;
        }
        // Removed once it drops below y = -1.
        if (transform.position.y < -1f)
        {
            Destroy(gameObject);
        }
    }
}
