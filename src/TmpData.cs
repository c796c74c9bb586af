/// <summary>
/// Session state shared between scenes. _iLevelId is 1-based, _sLevelPath is "Stage_00/levels" + id,
/// _iTotalLevels is set by ConfigManager.Init from the level files present.
/// </summary>
public static class TmpData
{
	public static int		_iLevelId;
	public static string	_sLevelPath = string.Empty;
	public static int		_iTotalLevels;
}
