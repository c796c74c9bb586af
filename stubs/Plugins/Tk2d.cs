// Stand-in for 2D Toolkit (tk2d): sprites that keep their sprite name, colour and scale, and the UI item's message target. Not the plug-in's code; written from the game's calls.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale = new Vector3(1f, 1f, 1f);
	public string CurrentSprite = "";	// the sprite's name (no sprite collection here)

	public void SetSprite(string _sName)
	{
		CurrentSprite = _sName;
	}

	public void SetSprite(int _iID)
	{
		CurrentSprite = _iID.ToString();
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

// A touched button sends its messages (press, release, its click handler) by SendMessage to
// sendMessageTarget with the item as argument; here the player does the sending.
public class tk2dUIItem : MonoBehaviour
{
	[System.NonSerialized]	// set by the scene (the player) or the code, never a blank child
	public GameObject sendMessageTarget;
}
