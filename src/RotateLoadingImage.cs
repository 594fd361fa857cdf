using UnityEngine;

public class RotateLoadingImage : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // 100 degrees per second about z, independent of frame rate.
        transform.Rotate(0, 0, 100 * Time.deltaTime);
    }
}
