/*
 * Shows frames per second in a TextMeshPro on the same object, refreshed about four times a
 * second.
 */
using UnityEngine;
using TMPro;


public class FPSCounter : MonoBehaviour {

    private TextMeshPro txt;
    private int frameCount;
    private float dt;
    private float fps;
    private float updateRate = 4.0f;

    void Start()
    {
        txt = GetComponent<TextMeshPro>();
    }

	void Update () {
        frameCount++;
        dt += Time.deltaTime;

        if (dt > 1.0f / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            // Subtracting the interval instead of zeroing keeps the leftover time. For example, 30
            // frames over 0.26 s shows about 115 and carries 0.01 s into the next window.
            dt -= 1.0f / updateRate;
            txt.text = "FPS: " + fps;
        }
	}
}
