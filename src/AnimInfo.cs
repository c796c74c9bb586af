/*
 * Groups animation clip references into one serializable object, so a component holding it as a
 * field can have each clip assigned in the Unity Inspector.
 */
using UnityEngine;

[System.Serializable]
public class AnimInfo
{
	public AnimationClip _Create;
	public AnimationClip _Select;
	public AnimationClip _Swipe;
	public AnimationClip _SwapHor;
	public AnimationClip _SwapVer;
	public AnimationClip _Fall;
	public AnimationClip _Hint;
	public AnimationClip _Touchdown;
	public AnimationClip _Reset;
	public AnimationClip _Hide;
	/// <summary>
	/// Escape uses two separate clips, each assigned on its own.
	/// </summary>
	public AnimationClip _EscapeStep1;
	public AnimationClip _EscapeStep2;
	public AnimationClip _ClassicBomb;
	public AnimationClip _ClassicBomb2x;
	public AnimationClip _DestroyBooster;
	public AnimationClip _DestroyBooster2;
	public AnimationClip _ShatterShake;

}
