/*
 * Level window whose Init runs the base Init, which only logs, then the inherited InitComponents.
 */
using UnityEngine;

public class WindowLevels : Window {

	public override void Init()
	{
		base.Init();
		base.InitComponents();
	}
}
