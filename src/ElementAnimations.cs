/*
 * Serializable holder for an element's animation clips, one per state, edited in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ElementAnimations {

	public AnimationClip _acShow;
	public AnimationClip _acHide;
	public AnimationClip _acPressed;
	public AnimationClip _acReleased;
	public AnimationClip _acClicked;
}
