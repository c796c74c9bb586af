/*
 * Restarts the Animation components of the background and foreground objects after a random delay
 * between _fDelayMin and _fDelayMax. It runs once on Start when _bEnableStart is set, and again on
 * each Play call, and both paths go through the WaitForIt coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AnimationObjects
{
	public GameObject		_goBtnBackground;
	public GameObject		_goBtnForeground;
}

public class AutoStartAnimation : MonoBehaviour {
	public AnimationObjects	_components;
	public float			_fDelayMax;
	public float			_fDelayMin;
	public bool				_bEnableStart;

	private void Start () {
		if(_bEnableStart)
		{
			StartCoroutine(WaitForIt(new Animation[]{_components._goBtnBackground.GetComponent<Animation>(),
													_components._goBtnForeground.GetComponent<Animation>()}, 
													Random.Range(_fDelayMin, _fDelayMax)));
		}
	}

	/// <summary>
	/// Waits the given seconds, then stops and replays the default clip of each animation that
	/// exists. An object without an Animation component yields a null entry, which is skipped.
	/// </summary>
	IEnumerator WaitForIt(Animation[] _animation, float _fDelay){
		yield return new WaitForSeconds(_fDelay);
		for(int i = 0; i < _animation.Length; i++){
			if(_animation[i])
			{
				_animation[i].Stop();
				_animation[i].Play();
			}
		}
	}

	public void Play()	
	{
		StartCoroutine(WaitForIt(new Animation[]{_components._goBtnBackground.GetComponent<Animation>(),
			_components._goBtnForeground.GetComponent<Animation>()}, 
			Random.Range(_fDelayMin, _fDelayMax)));
	}
}
