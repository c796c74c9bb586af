using UnityEngine;

/// <summary>
/// Makes the object drift randomly inside a box reaching 0.2 units either side of its starting
/// local x and y. Each frame it adds a small random step to the position. That step is replaced
/// when the object crosses an edge or after one second without any change.
/// </summary>
public class SmallWisp : MonoBehaviour {

    private float velocity;
    private float xMax;
    private float yMax;
    private float xMin;
    private float yMin;
    private float x;
    private float y;
    private float timer;
	// Use this for initialization
	private void Start ()
    {
        // The step is added per frame without Time.deltaTime, so drift speed depends on frame
        // rate.
        velocity = Random.Range(0.0005f, 0.005f);

        x = Random.Range(-velocity, velocity);
        y = Random.Range(-velocity, velocity);

        // For example, a start x of 1 gives bounds from 0.8 to 1.2.
        xMax = transform.localPosition.x + 0.2f;
        xMin = transform.localPosition.x - 0.2f;
        yMax = transform.localPosition.y + 0.2f;
        yMin = transform.localPosition.y - 0.2f;
        

    }
	
	// Update is called once per frame
	private void Update ()
    {
        timer += Time.deltaTime;

        // Crossing a bound picks a new step pointing back inside and resets the timer.
        if(transform.localPosition.x > xMax)
        {
            x = Random.Range(-velocity, 0);
            timer = 0f;
        }
        if(transform.localPosition.x < xMin)
        {
            x = Random.Range(0, velocity);
            timer = 0f;
        }
        if(transform.localPosition.y > yMax)
        {
            y = Random.Range(-velocity, 0);
            timer = 0f;
        }
        if(transform.localPosition.y < yMin)
        {
            y = Random.Range(0, velocity);
            timer = 0f;
        }

        // After more than one second with no bound crossed, a fresh speed and direction are drawn.
        if(timer > 1f)
        {
            velocity = Random.Range(0.0005f, 0.005f);

            x = Random.Range(-velocity, velocity);
            y = Random.Range(-velocity, velocity);
            timer = 0f;
        }

        transform.localPosition = new Vector3(transform.localPosition.x + x, transform.localPosition.y + y, transform.localPosition.z);
	}
}
