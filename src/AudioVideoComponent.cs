/*
 * Plays a UI element's show, hide and pressed animation clips, and audio clips, through the
 * Animation and AudioSource components required on the same object. One of the InitComponents
 * overloads must run first, because it caches both components, which Show, Hide, Play, the
 * single-argument play helpers and IsPlaying all use. The delayed variants wait the configured
 * number of seconds in a coroutine before they call Show or Hide.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation), typeof(AudioSource))]
public class AudioVideoComponent : MonoBehaviour {

	public eAnimationType _eAnimationType;

	public ElementAnimations _animations;
	public ElementSounds _sounds;
	
	public bool _bManulShowDelay;
	public bool _bManulHideDelay;
	
	/// <summary>
	/// Seconds that ShowWithDelay waits before it calls Show; SetShowDelay changes it. It is
	/// separate from _fShowDelayManual, which only feeds GetShowAnimationLength.
	/// </summary>
	public float _fShowDelay = 1.0f;
	public float _fHideDelay = 1.0f;
	
	Animation _animationSource;
	AudioSource _audioSource;
	
	public float _fShowDelayManual; // seconds
	public float _fHideDelayManual; // seconds
	
	public void SetShowDelay(float _fDelay)
	{
		_fShowDelay = _fDelay;
	}
	
	public void SetHideDelay(float _fDelay)
	{
		_fHideDelay = _fDelay;
	}
	
	public virtual void Show() {
		PlayAnimationClipComponent(_animations._acShow);
	}
	
	public virtual void Hide() {
		PlayAnimationClipComponent(_animations._acHide);
	}
	
	/// <summary>
	/// Coroutines cannot start on an inactive object. When this object is inactive in the
	/// hierarchy, the call does nothing and Show never runs.
	/// </summary>
	public virtual void ShowWithDelay() {
		if(gameObject.activeInHierarchy)
			StartCoroutine(WaitToShow());
	}
	
	public void HideWithDelay() {	
		if(gameObject.activeInHierarchy)
			StartCoroutine(WaitToHide());
	}
	
	/// <summary>
	/// Waits _fShowDelay seconds (1.0 by default), then calls the virtual Show, so an override of
	/// Show is honoured here as well.
	/// </summary>
	public virtual IEnumerator WaitToShow() {
		yield return new WaitForSeconds(_fShowDelay);
		Show();
	}
	
	public virtual IEnumerator WaitToHide() {
		yield return new WaitForSeconds(_fHideDelay);
		Hide();
	}
	
	public virtual void Play() {
		_animationSource.clip = _animations._acPressed;
		_animationSource.Play();
	}
	
	/// <summary>
	/// Defaults the animation type to _eUnityAnimation. Turning off playOnAwake keeps the
	/// AudioSource silent until a play method assigns it a clip.
	/// </summary>
	public virtual void InitComponents() {
		_eAnimationType = eAnimationType._eUnityAnimation;

		_animationSource = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();	
		
		if(_audioSource != null) {
			_audioSource.playOnAwake = false;
		}
	}
	
	public virtual void InitComponents(eAnimationType _eType) {
		_eAnimationType = _eType;
		
		_animationSource = GetComponent<Animation>();
		_audioSource = GetComponent<AudioSource>();	
		
		if(_audioSource != null) {
			_audioSource.playOnAwake = false;
		}
	}
	
	public virtual void PlayAnimationClipComponent(AnimationClip _clip) {
		_animationSource.clip = _clip;
		_animationSource.Play();
	}

	public virtual void PlayscriptedAnimationClip(scriptAnimations _clip)
	{
		_clip.Play();
	}
	
	public virtual void PlayAnimationClipComponent(Animation _source, AnimationClip _clip) {
		_source.clip = _clip;
		_source.Play();
	}

	public virtual void PlayAudioClipComponent(AudioClip _clip) {
		_audioSource.clip = _clip;
		_audioSource.Play();
	}
	
	public virtual void PlayAudioClipComponent(AudioSource _source, AudioClip _clip) {
		_source.clip = _clip;
		_source.Play();
	}
	
	/// <summary>
	/// Returns how long showing takes: the manual value when _bManulShowDelay is set, otherwise the
	/// show clip's length. For example, a 0.5 s clip gives 0.5.
	/// </summary>
	public float GetShowAnimationLength()
	{
		if(_bManulShowDelay)
			return _fShowDelayManual;
		
		return _animations._acShow.length;
	}
	
	public float GetHideAnimationLength()
	{
		// A missing hide clip yields 0 even when a manual hide delay is set, because this check
		// comes first.
		if(!_animations._acHide)
			return 0;
		
		if(_bManulHideDelay)
			return _fHideDelayManual;
		
		
		return _animations._acHide.length;
	}
	
	public bool IsPlaying()
	{
		return _animationSource.isPlaying;	
	}
}
