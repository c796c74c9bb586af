/*
 * Shakes the object by setting its position to a random x and y each frame while an intensity
 * counter runs down, then restores the position saved in Start. startShake gives a small jitter
 * and startShakeEndLvl a larger one, each lasting about ten frames (2 by 0.2, or 9 by 0.9).
 * resetShake restores the position and the default values.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {
	private bool		_bEnable;
	private bool		_bEndScene;
	private Vector3		_v3Position;
	private float		_fShakeDecay = 0.2f;
	private float		_fShakeIntensity = 2f;

	// Use this for initialization
	void Start () {
		init();
	}

	private void init()
	{
		// Captured once, in Start. Every reset moves the object back here, overwriting any later
		// move.
		_v3Position = transform.position;
		_fShakeDecay = 0.2f;
		_fShakeIntensity = 2f;
	}

	// Update is called once per frame
	void Update () {
		if(_bEnable)
		{
			if (_fShakeIntensity > 0) 
			{			
				if(!_bEndScene)
				{
					// The offsets replace x and y rather than being added to the saved position,
					// so they fall in [0, 0.05] or [0, 1.1] around the world origin and only the
					// saved z is kept.
					transform.position = new Vector3(Random.Range(0f,0.05f), Random.Range(0f,0.05f), _v3Position.z);
				}else{
					transform.position = new Vector3(Random.Range(0f,1.1f), Random.Range(0f,1.1f), _v3Position.z);
				}
				_fShakeIntensity -= _fShakeDecay;
			} else {
				resetShake();
			}
		}
	}

	public void startShake()
	{
		resetShake();
		_bEndScene		= false;
		_bEnable 		= true;
	}

	public void startShakeEndLvl()
	{
		resetShake();
		_fShakeDecay 	= 0.9f;
		_fShakeIntensity = 9f;
		_bEndScene 		= true;
		_bEnable 		= true;
	}

	public void resetShake()
	{
		transform.position 	= _v3Position;
		_bEndScene			= false;
		_bEnable 			= false;
		_fShakeDecay 		= 0.2f;
		_fShakeIntensity 	= 2f;
	}
}
