/// <summary>
/// Fixed game settings: loop bounds, jewel speed and the sprite names of the pieces.
/// </summary>
public class GameConfig
{
	/// <summary>
	/// First index of every board loop and the lowest colour.
	/// </summary>
	public int		_iStartValue	= 0;
	/// <summary>
	/// Unit step: a neighbour's offset, the end of a move (frac > 1).
	/// </summary>
	public int		_iDefIntVal		= 1;
	/// <summary>
	/// Jewel speed in world units per second.
	/// </summary>
	public float	_fSpeed			= 8f;

	// Names with a trailing '/' get the colour appended.
	public string	_sGameObjectName			= "SPR_characters/";
	public string	_sGameObjectVerticalBomb	= "SPR_bombsvertical/";
	public string	_sGameObjectHorizontalBomb	= "SPR_bombshorizontal/";
	public string	_sGameObjectClassicBomb		= "SPR_bombsaround/";
	public string	_sGameObjectSpectrumBomb	= "IMG_bombsSpectrum";
	public string	_sGameObjectEscape			= "SPR_flacons/";
	public string	_sGameObjectDownfall		= "IMG_pearl";

	/// <summary>
	/// Frames of "SPR_chest/" played in order when the reshuffle chest opens, backwards when it closes.
	/// </summary>
	public int[]	_iGameObjChestSequence	= { 0, 1, 2, 3, 4 };
}
