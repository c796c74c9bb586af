/*
 * Base button built on AudioVideoComponent. The show, hide, press, release and click hooks play
 * the matching clips from the inherited _animations and _sounds sets through PlayAnimationClip and
 * PlayAudioClip, which forward to the base component's player methods. Activate and Deactivate
 * toggle the GameObject and keep _bIsShowed in step, and DeactivateWithDelay runs Deactivate from
 * a coroutine. The base Clicked versions only log, so subclasses override them.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider), typeof(tk2dUIItem))]
public class Button : AudioVideoComponent {

	/// <summary>
	/// Never set, so parameterless Pressed plays no sound.
	/// </summary>
	private bool	_bEnableSounds;
	private bool	_bIsShowed;

	public virtual void Show()
	{
		// Only an inactive object is activated first. An already active button skips Activate, so
		// _bIsShowed keeps whatever value it had.
		if(!gameObject.activeSelf)
		{
			Activate();
		}
		PlayAnimationClip(_animations._acShow);
	}

	public virtual void Hide()
	{
		PlayAnimationClip(_animations._acHide);
	}

	public virtual void Pressed()
	{
		// The pressed clip plays only when one is assigned, because a missing Unity object
		// compares as false.
		if(_animations._acPressed)
		{
			PlayAnimationClip(_animations._acPressed);	
		}

		if(_bEnableSounds)
		{
			PlayAudioClip(_sounds._acPressed);
		}
	}
	public virtual void Pressed(bool _bSoundsEnable)
	{
		if(_animations._acPressed)
		{
			PlayAnimationClip(_animations._acPressed);	
		}
		
		if(_bSoundsEnable)
		{
			PlayAudioClip(_sounds._acPressed);
		}
	}
	public virtual void Released()
	{
		if(_animations._acReleased)
		{
			PlayAnimationClip(_animations._acReleased);	
		}
	}
	public virtual void Released(bool _bSoundsEnable)
	{
		if(_animations._acReleased)
		{
			PlayAnimationClip(_animations._acReleased);	
		}
	}

	public virtual void Clicked()
	{
		Util.WriteLog(GetType().ToString(), "Clicked()", "method Clicked be overrided");
	}

	/// <summary>
	/// Logs like the parameterless overload, then plays the clicked sound only when the flag is
	/// set.
	/// </summary>
	public virtual void Clicked(bool _bSoundsEnable)
	{
		Util.WriteLog(GetType().ToString(), "Clicked(bool *)", "method Clicked be overrided");
		if(_bSoundsEnable)
		{
			PlayAudioClip(_sounds._acClicked);
		}	
	}

	public virtual void EnableAnimationSource()
	{
		
	}

	public virtual void DisableAnimationSource()
	{

	}

	public virtual void EnableAudioSource()
	{

	}

	public virtual void DisableAudioSource()
	{
		
	}

	public virtual void Activate()
	{
		_bIsShowed = true;
		gameObject.SetActive(true);
	}

	public virtual void Deactivate()
	{
		_bIsShowed = false;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Deactivate runs after the delay only while this GameObject stays active, since Unity stops a
	/// behaviour's coroutines when its object is disabled.
	/// </summary>
	public virtual void DeactivateWithDelay(float _fDelay)
	{
		StartCoroutine(disableAfterSec(_fDelay));
	}

	IEnumerator disableAfterSec(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		Deactivate();
	}

	public virtual void PlayAnimationClip(AnimationClip _clip)
	{
		PlayAnimationClipComponent(_clip);
	}

	public virtual void PlayAnimationClip(Animation _source, AnimationClip _clip)
	{
		PlayAnimationClipComponent(_source, _clip);
	}

	public virtual void PlayAudioClip(AudioClip _clip)
	{
		PlayAudioClipComponent(_clip);
	}

	public virtual void PlayAudioClip(AudioSource _source, AudioClip _clip)
	{
		PlayAudioClipComponent(_source,_clip);
	}

	/// <summary>
	/// Reflects the last Activate or Deactivate call. It starts false, and Show on an already
	/// active object leaves it unchanged.
	/// </summary>
	public bool IsShowed()
	{
		return _bIsShowed;
	}
}
