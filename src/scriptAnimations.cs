using UnityEngine;

/// <summary>
/// Base for scripted animations; subclasses override the hooks, and only Play and Stop change
/// state.
/// </summary>
public class scriptAnimations : MonoBehaviour {

	private enum eAnimationState{
		_eInit = 0,
		_ePlaying,
		_eStop,
	}
	/// <summary>
	/// Starts at _eInit, so IsPlaying and IsStopped are both false until Play or Stop.
	/// </summary>
	private eAnimationState _eActualState;

	public virtual void Init()
	{
	}
	public virtual void Init(string[] _sParams)
	{

	}
	public virtual void Play()
	{
		setAnimationState(eAnimationState._ePlaying);
	}
	public virtual void Stop()
	{
		setAnimationState(eAnimationState._eStop);
	}
	public virtual void Skip()
	{
	}
	private void setAnimationState(eAnimationState _eNewState)
	{
		_eActualState = _eNewState;
	}
	public bool IsPlaying()
	{
		return _eActualState == eAnimationState._ePlaying;
	}
	public bool IsStopped()
	{
		return _eActualState == eAnimationState._eStop;
	}
}
