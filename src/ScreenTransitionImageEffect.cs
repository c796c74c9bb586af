using UnityEngine;

/// <summary>
/// Screen wipe on the main camera. maskValue runs from 0 (clear) to 1 (covered).
/// </summary>
public class ScreenTransitionImageEffect : MonoBehaviour
{
	public float maskValue;
}
