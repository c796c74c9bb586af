// Stand-in for EasyFontTextMesh: a text component that keeps its text and size. Not the plug-in's code; written from the game's calls.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string Text = "";
	public float Size;
}
