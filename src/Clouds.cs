/*
 * Drifts a cloud along its own x axis by speed/1000 units each frame, starting from a random local
 * x between -7 and 7. When no camera sees it any more, its local x is mirrored about the parent
 * origin.
 */
using UnityEngine;

public class Clouds : MonoBehaviour {
    public float speed;

    void Start()
    {
        transform.localPosition = new Vector3(Random.Range(-7f, 7f), transform.localPosition.y, transform.localPosition.z);
    }
 
    void Update()
    {
        transform.Translate(new Vector3(speed / 1000, 0, 0));
    }

    void OnBecameInvisible()
	{
        transform.localPosition = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    }
}
