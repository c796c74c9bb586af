using UnityEngine;

/// <summary>
/// Loads the configs at start: texts, game and app settings, a default level for the quick view and
/// the number of levels. Levels are plain JSON TextAssets under Resources.
/// </summary>
public class ConfigManager : MonoBehaviour
{
	private const string _sTEXTS_PATH	= "texts";
	private const string _sLEVELS_PATH	= "Stage_00/levels";

	public AppConfig	_confApp;
	public LevelConfig	_confLevel;
	public TextConfig	_confText;
	public GameConfig	_confGame;

	/// <summary>
	/// Runs before any scene is initialised, so everything is loaded synchronously.
	/// </summary>
	public void Init()
	{
		_confText = GetComponent<TextConfig>();
		_confText.loadConfig(loadTexts());

		_confGame	= new GameConfig();
		_confApp	= new AppConfig();
		_confLevel	= new LevelConfig();

		TmpData._iTotalLevels = countLevels();
	}

	private TextConfigData loadTexts()
	{
		TextConfigData _data = ScriptableObject.CreateInstance<TextConfigData>();
		JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(_sTEXTS_PATH).text, _data);
		return _data;
	}

	// Levels are numbered from 1 without gaps, so the first missing file ends the count.
	private int countLevels()
	{
		int _iCount = 0;
		while (Resources.Load<TextAsset>(_sLEVELS_PATH + (_iCount + 1)) != null)
			_iCount++;
		return _iCount;
	}

	/// <summary>
	/// Reads Resources/<_sPath> into a new LevelConfig, which also becomes the current level.
	/// Every caller passes false for _bEditor.
	/// </summary>
	public LevelConfig loadLevelWithPath(string _sPath, bool _bEditor)
	{
		_confLevel = JsonUtility.FromJson<LevelConfig>(Resources.Load<TextAsset>(_sPath).text);
		return _confLevel;
	}
}
