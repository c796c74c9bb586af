/*
 * Serializable holder for an element's pressed, released and clicked audio clips.
 */
using UnityEngine;

[System.Serializable]
public class ElementSounds {

	public AudioClip _acPressed;
	public AudioClip _acReleased;
	public AudioClip _acClicked;
}
