/*
 * Spins the object about z by speed degrees each frame. When scaling is enabled for an axis, it
 * pulses that axis's local scale between about 0.8 and 1 in steps of 0.005. OnEnable clears both
 * scale flags and the rotation, so SetScaleX and SetScaleY must be called after enabling to resume
 * pulsing.
 */
using UnityEngine;

public class GlowRotation : MonoBehaviour {
	
	public float speed;
	public bool scaleX;
	public bool scaleY;
	private bool scalingUpX;
	private bool scalingUpY;

	void Update () {
		if (speed != 0)
			transform.eulerAngles += new Vector3(0, 0, speed);
		if (scaleX)
		{
			if (!scalingUpX)
			{
				transform.localScale -= new Vector3(0.005f, 0, 0);
				// The bound is checked after stepping, so the scale dips just under 0.8 before it
				// reverses. A pulse always begins by shrinking because the direction flag starts
				// false.
				if (transform.localScale.x < 0.8F)
				{
					scalingUpX = true;
				}
			}
			else if (scalingUpX)
			{
				transform.localScale += new Vector3(0.005f, 0, 0);
				if (transform.localScale.x >= 1)
				{
					scalingUpX = false;
				}
			}
		}
		if (scaleY)
		{
			if (!scalingUpY)
			{
				transform.localScale -= new Vector3(0, 0.005f, 0);
				if (transform.localScale.y < 0.8F)
				{
					scalingUpY = true;
				}
			}
			else if (scalingUpY)
			{
				transform.localScale += new Vector3(0, 0.005f, 0);
				if (transform.localScale.y >= 1)
				{
					scalingUpY = false;
				}
			}
		}
	}

	void OnEnable()
	{
		scaleX = false;
		scaleY = false;

		transform.eulerAngles = Vector3.zero;
	}
	
	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}
	
	public void SetScaleX(bool scale)
	{
		// Each setter restarts the pulse in the shrinking direction.
		scalingUpX = false;
		scaleX = scale;
	}
	
	public void SetScaleY(bool scale)
	{
		scalingUpY = false;
		scaleY = scale;
	}
}
