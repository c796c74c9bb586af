/*
 * Settings window whose Init only runs the inherited InitComponents, skipping the base Init log
 * and the element list.
 */
using UnityEngine;

public class WindowSettings : Window {

	public override void Init()
	{
		base.InitComponents();
	}
}
