// Stand-in for TextMeshPro (TMPro): a text component that keeps its text and colour. Not the plug-in's code; written from the game's calls.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
	}
}
