/*
 * Minimal AudioVideoComponent on an object with an Animation; Init only runs the inherited
 * InitComponents.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class UniversalAVComponents: AudioVideoComponent{

	public void Init()
	{
		InitComponents();
	}

}
