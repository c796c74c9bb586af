using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the player with its own PlayerPrefs file and a fixed seed: the stand-in engine holds
/// one scene per process, so each test starts from a fresh bootstrap.
/// </summary>
public class Session : IDisposable
{
	public const string _sALL_UNLOCKED = "{\"levelScore2\":1,\"levelScore3\":1,\"levelScore4\":1,\"levelScore5\":1}";

	public Player _player;
	public string _sPrefsFile;

	public Session(string _sPrefsJson = "{}", int _iSeed = 1, string _sLang = "en_US.UTF-8")
	{
		_sPrefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(_sPrefsFile, _sPrefsJson);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", _sPrefsFile);
		Environment.SetEnvironmentVariable("LANG", _sLang);
		_player = Player.Start(_iSeed);
		Run("wait 1");
	}

	public string Run(params string[] _sLines)
	{
		string _sOut = string.Empty;
		foreach (string _sLine in _sLines) _sOut += _player.Run(_sLine);
		return _sOut;
	}

	public string Show()
	{
		return _player.Show();
	}

	public int Pref(string _sKey)
	{
		return PlayerPrefs.GetInt(_sKey, 0);
	}

	public ScenesController Scenes { get { return _player._scrScenes; } }
	public SceneGame SceneGame { get { return Scenes._scenes._goSceneGame.GetComponent<SceneGame>(); } }
	public Game Game { get { return Scenes._scenes._goSceneGame.GetComponent<Game>(); } }

	/// <summary>The enabled jewels on the board that carry the bonus.</summary>
	public int CountOnBoard(int _iBonus)
	{
		int _iCount = 0;
		foreach (Jewel _j in Game.getAllJewels())
		{
			if (_j != null && _j.isEnable() && _j._iBonus == _iBonus) _iCount++;
		}
		return _iCount;
	}

	/// <summary>The names of the active scene objects.</summary>
	public string ActiveScenes()
	{
		string _sLine = Show().Split('\n')[0];
		return _sLine.Substring("scene: ".Length);
	}

	/// <summary>Menu → level select → level N, until the level is in play.</summary>
	public void StartLevel(int _iLevel)
	{
		Run("tap ButtonPlayMenu _goBtnPlay", "wait 2", "tap ButtonSelectLevel " + _iLevel + ".BtnLevel", "wait 6");
		Assert.Equal(GameState.play, SceneGame.getGameState());
	}

	/// <summary>
	/// A swap of two neighbours that lines up three of a colour, or sets off a spectrum bomb or a
	/// pair of bombs, as a player would look for it: "x y dir", or null.
	/// </summary>
	public string FindMove(bool _bFromTop = false)
	{
		Jewel[,] _jewels = Game.getAllJewels();
		int _iCols = _jewels.GetLength(0), _iRows = _jewels.GetLength(1);
		for (int i = 0; i < _iRows; i++)
		{
			int y = _bFromTop ? _iRows - 1 - i : i;
			for (int x = 0; x < _iCols; x++)
			{
				if (x + 1 < _iCols && swapMatches(_jewels, x, y, x + 1, y)) return x + " " + y + " right";
				if (y + 1 < _iRows && swapMatches(_jewels, x, y, x, y + 1)) return x + " " + y + " up";
			}
		}
		return null;
	}

	private bool movable(Jewel[,] _jewels, int x, int y)
	{
		return Game.isPossibleGamePosition(x, y) && _jewels[x, y] != null && _jewels[x, y].isEnable() && !Game.IsBonusOrExtra(x, y) && _jewels[x, y]._iBonus != 5;
	}

	private static bool isBomb(int _iBonus)
	{
		return _iBonus == 1 || _iBonus == 2 || _iBonus == 3 || _iBonus == 7;
	}

	private int type(Jewel[,] _jewels, int x, int y)
	{
		if (x < 0 || y < 0 || x >= _jewels.GetLength(0) || y >= _jewels.GetLength(1)) return -1;
		if (!Game.isPossibleGamePosition(x, y) || _jewels[x, y] == null || !_jewels[x, y].isEnable()) return -1;
		Jewel _j = _jewels[x, y];
		if (_j._iBonus == 4 || _j._iBonus == 5 || _j._iBonus >= 10 || _j._iType >= 10) return -1;
		return _j._iType;
	}

	private bool swapMatches(Jewel[,] _jewels, int x1, int y1, int x2, int y2)
	{
		if (!movable(_jewels, x1, y1) || !movable(_jewels, x2, y2)) return false;
		int _iBonus1 = _jewels[x1, y1]._iBonus, _iBonus2 = _jewels[x2, y2]._iBonus;
		if (_iBonus1 == 3 || _iBonus2 == 3 || (isBomb(_iBonus1) && isBomb(_iBonus2))) return true;
		int _iType1 = _jewels[x1, y1]._iType, _iType2 = _jewels[x2, y2]._iType;
		_jewels[x1, y1]._iType = _iType2;
		_jewels[x2, y2]._iType = _iType1;
		bool _bMatch = lineAt(_jewels, x1, y1) || lineAt(_jewels, x2, y2);
		_jewels[x1, y1]._iType = _iType1;
		_jewels[x2, y2]._iType = _iType2;
		return _bMatch;
	}

	private bool lineAt(Jewel[,] _jewels, int x, int y)
	{
		int t = type(_jewels, x, y);
		if (t < 0) return false;
		int _iH = 1, _iV = 1;
		for (int i = x - 1; type(_jewels, i, y) == t; i--) _iH++;
		for (int i = x + 1; type(_jewels, i, y) == t; i++) _iH++;
		for (int i = y - 1; type(_jewels, x, i) == t; i--) _iV++;
		for (int i = y + 1; type(_jewels, x, i) == t; i++) _iV++;
		return _iH >= 3 || _iV >= 3;
	}

	/// <summary>
	/// Plays found moves (the lowest first, which makes the most cascades, or the highest first),
	/// each followed by a wait, until the level leaves play.
	/// </summary>
	public void PlayMoves(int _iMax, bool _bFromTop = false)
	{
		for (int i = 0; i < _iMax && SceneGame.getGameState() == GameState.play; i++)
		{
			string _sMove = FindMove(_bFromTop);
			if (_sMove == null) { Run("wait 2"); continue; }
			Run("swipe " + _sMove, "wait 3");
		}
	}

	/// <summary>Ends the run; what the game threw inside engine messages or coroutines fails the test.</summary>
	public void Dispose()
	{
		string _sThrown = string.Join("\n", StandIn.Exceptions);
		StandIn.Reset();
		File.Delete(_sPrefsFile);
		Assert.Equal(string.Empty, _sThrown);
	}
}
