using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Crafted boards for the rule tests: the colours are set on a settled board, then the move is
/// played through the player as a user plays it.
/// </summary>
public static class Board
{
	/// <summary>
	/// Paints every plain piece (bombs become plain) column by column in colours 1/2 and 3/4 by
	/// turns, which hold no run and no move, even after columns fall; with _bMove a single move of
	/// colour 5 at the left edge (the swap 1 4 left). Then the given cells {x, y, colour}; colours 0
	/// and 5 are free for the pattern.
	/// </summary>
	public static void Paint(Session s, bool _bMove, params int[] _iCells)
	{
		for (int f = 0, i = 0; i < 30 && f < 600; f++)
		{
			s._player.Frames(1);
			i = Still(s.Game) ? i + 1 : 0;
		}
		Colour(s.Game, _bMove, _iCells);
	}

	/// <summary>Paint without waiting for the board to settle.</summary>
	public static void Colour(Game _game, bool _bMove, params int[] _iCells)
	{
		Jewel[,] _jewels = _game.getAllJewels();
		for (int x = 0; x < _jewels.GetLength(0); x++)
		{
			for (int y = 0; y < _jewels.GetLength(1); y++)
			{
				Jewel _j = _jewels[x, y];
				if (_j == null || _j._iBonus == 4 || _j._iBonus >= 10) continue;
				if (_j._iBonus != 5) _j._iBonus = 0;
				_j._iType = (x % 2 == 0 ? 1 : 3) + y % 2;
			}
		}
		if (_bMove)
		{
			_jewels[0, 5]._iType = _jewels[0, 6]._iType = _jewels[1, 4]._iType = 5;
		}
		for (int i = 0; i < _iCells.Length; i += 3) _jewels[_iCells[i], _iCells[i + 1]]._iType = _iCells[i + 2];
	}

	/// <summary>Turns the plain jewel at (x, y) into a bomb (1 classic, 2 row, 7 column, 3 spectrum).</summary>
	public static void Bomb(Game _game, int x, int y, int _iBonus)
	{
		_game.getAllJewels()[x, y].setBombBonusSpecialSpektrum(_iBonus);
	}

	/// <summary>
	/// Plays the swipe and the frames after it, noting each explosion a cell shows as
	/// "clip:score" ("-" when the explosion has no clip).
	/// </summary>
	public static List<string>[,] Watch(Session s, string _sSwipe, float _fSeconds = 3f)
	{
		JewelExplosion[,] _explosions = s.Game.getAllExplosions();
		int _iCols = _explosions.GetLength(0), _iRows = _explosions.GetLength(1);
		List<string>[,] _lSeen = new List<string>[_iCols, _iRows];
		bool[,] _bOn = new bool[_iCols, _iRows];
		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++) _lSeen[x, y] = new List<string>();
		}
		s.Run("swipe " + _sSwipe);
		for (int f = 0; f < _fSeconds * 60; f++)
		{
			for (int x = 0; x < _iCols; x++)
			{
				for (int y = 0; y < _iRows; y++)
				{
					JewelExplosion _e = _explosions[x, y];
					if (_e == null) continue;
					if (_e._bEnable && !_bOn[x, y])
					{
						Animation _anim = _e.GetComponent<Animation>();
						_lSeen[x, y].Add((_anim.enabled ? _anim.clip.name : "-") + ":" + _e._goScore.GetComponent<TMPro.TextMeshPro>().text);
					}
					_bOn[x, y] = _e._bEnable;
				}
			}
			s._player.Frames(1);
		}
		return _lSeen;
	}

	/// <summary>The cells, "x,y" column by column, whose explosions showed the given text.</summary>
	public static string With(List<string>[,] _lSeen, string _sText)
	{
		return Cells(_lSeen.GetLength(0), _lSeen.GetLength(1), (x, y) => _lSeen[x, y].Exists(_s => _s.Contains(_sText)));
	}

	/// <summary>The points all explosions showed.</summary>
	public static int Points(List<string>[,] _lSeen)
	{
		int _iSum = 0;
		foreach (List<string> _l in _lSeen)
		{
			foreach (string _s in _l) _iSum += int.Parse(_s.Substring(_s.IndexOf(':') + 1));
		}
		return _iSum;
	}

	public static string Cells(int _iCols, int _iRows, Func<int, int, bool> _fIn)
	{
		string _sCells = string.Empty;
		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				if (_fIn(x, y)) _sCells += x + "," + y + " ";
			}
		}
		return _sCells.TrimEnd();
	}

	public static bool Still(Game _game)
	{
		if (_game._iTotalMovingJewels != 0 || _game._iTotalJewelWaitingToRespawn != 0 || _game._iTotalRunningExplosion != 0) return false;
		foreach (Jewel _j in _game.getAllJewels())
		{
			if (_j != null && (!_j.isEnable() || _j._eActualState != Jewel.JewelState.wait)) return false;
		}
		return true;
	}

	public static bool HasRun(Game _game)
	{
		Jewel[,] _j = _game.getAllJewels();
		Func<int, int, int> _fType = (x, y) => x < _j.GetLength(0) && y < _j.GetLength(1) && _j[x, y] != null && _j[x, y].isEnable() && _j[x, y]._iType < 100 ? _j[x, y]._iType : -1;
		for (int x = 0; x < _j.GetLength(0); x++)
		{
			for (int y = 0; y < _j.GetLength(1); y++)
			{
				int t = _fType(x, y);
				if (t >= 0 && ((_fType(x + 1, y) == t && _fType(x + 2, y) == t) || (_fType(x, y + 1) == t && _fType(x, y + 2) == t))) return true;
			}
		}
		return false;
	}

	public static string Text(GameObject _go)
	{
		return _go.GetComponent<TMPro.TextMeshPro>().text;
	}
}

/// <summary>The rules of the board: matches and bombs, bomb areas and combos, swap-back, scoring, moves, hints and reshuffle.</summary>
public class BoardRulesTests
{
	[Fact]
	public void RunsOfFourMakeLineBombsCornersAClassicAndFiveASpectrumOnTheSwappedCell()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			Jewel[,] _j = s.Game.getAllJewels();

			Board.Paint(s, true, 3, 6, 0, 4, 6, 0, 6, 6, 0, 5, 7, 0);
			Jewel _jSwiped = _j[5, 7];
			List<string>[,] _lSeen = Board.Watch(s, "5 7 down", 0.8f);
			Assert.Equal("3,6 4,6 6,6", Board.With(_lSeen, "-:20"));
			Assert.Equal("5,6", Board.With(_lSeen, "-:120"));
			Assert.Equal(2, _jSwiped._iBonus);
			Assert.Equal(0, _jSwiped._iType);
			s.Run("wait 2");

			Board.Paint(s, true, 6, 2, 0, 6, 3, 0, 6, 5, 0, 7, 4, 0);
			_jSwiped = _j[7, 4];
			_lSeen = Board.Watch(s, "7 4 left", 0.8f);
			Assert.Equal("6,2 6,3 6,5", Board.With(_lSeen, "-:20"));
			Assert.Equal("6,4", Board.With(_lSeen, "-:120"));
			Assert.Equal(7, _jSwiped._iBonus);
			s.Run("wait 2");

			Board.Paint(s, true, 3, 3, 0, 4, 3, 0, 5, 4, 0, 5, 5, 0, 6, 3, 0);
			_jSwiped = _j[6, 3];
			_lSeen = Board.Watch(s, "6 3 left", 0.8f);
			Assert.Equal("3,3 4,3 5,4 5,5", Board.With(_lSeen, "-:20"));
			Assert.Equal("5,3", Board.With(_lSeen, "-:160"));
			Assert.Equal(1, _jSwiped._iBonus);
			s.Run("wait 2");

			Board.Paint(s, true, 2, 2, 0, 3, 2, 0, 5, 2, 0, 6, 2, 0, 4, 3, 0);
			_jSwiped = _j[4, 3];
			_lSeen = Board.Watch(s, "4 3 down", 0.8f);
			Assert.Equal("2,2 3,2 5,2 6,2", Board.With(_lSeen, "-:20"));
			Assert.Equal("4,2", Board.With(_lSeen, "-:240"));
			Assert.Equal(3, _jSwiped._iBonus);
			Assert.True(_jSwiped._iType >= 100);
			Assert.Equal(16, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void RowColumnAndClassicBombsClearTheirRowColumnAndSquare()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);

			Board.Paint(s, true, 3, 4, 0, 4, 4, 0, 5, 5, 0);
			Board.Bomb(s.Game, 4, 4, 2);
			List<string>[,] _lSeen = Board.Watch(s, "5 5 down");
			Assert.Equal(Board.Cells(8, 8, (x, y) => y == 4 && x != 3 && x != 5), Board.With(_lSeen, "_ExplosionHorizontal:60"));
			Assert.Equal("3,4 5,4", Board.With(_lSeen, "-:20"));

			Board.Paint(s, true, 3, 4, 0, 4, 4, 0, 5, 5, 0);
			Board.Bomb(s.Game, 4, 4, 7);
			_lSeen = Board.Watch(s, "5 5 down");
			Assert.Equal(Board.Cells(8, 8, (x, y) => x == 4), Board.With(_lSeen, "_ExplosionVertical:60"));

			Board.Paint(s, true, 3, 4, 0, 4, 4, 0, 5, 5, 0);
			Board.Bomb(s.Game, 4, 4, 1);
			_lSeen = Board.Watch(s, "5 5 down");
			Assert.Equal(Board.Cells(8, 8, (x, y) => x >= 3 && x <= 5 && y >= 3 && y <= 5 && (y != 4 || x == 4)), Board.With(_lSeen, "-:80"));
			Assert.Equal(17, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void SwappedBombPairsFireTheirCombos()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);

			Board.Paint(s, true);
			Board.Bomb(s.Game, 3, 4, 2);
			Board.Bomb(s.Game, 4, 4, 7);
			List<string>[,] _lSeen = Board.Watch(s, "3 4 right");
			Assert.Equal(Board.Cells(8, 8, (x, y) => x == 4 || y == 4), Board.With(_lSeen, "_ExplosionCross:120"));

			Board.Paint(s, true);
			Board.Bomb(s.Game, 3, 4, 1);
			Board.Bomb(s.Game, 4, 4, 2);
			_lSeen = Board.Watch(s, "3 4 right");
			Assert.Equal(Board.Cells(8, 8, (x, y) => (Math.Abs(x - 4) <= 1 || Math.Abs(y - 4) <= 1) && !(x == 3 && y == 4) && !(x == 5 && y == 0)), Board.With(_lSeen, ":150"));
			Assert.Equal("3,4", Board.With(_lSeen, "_ExplosionCross:120"));
			Assert.Contains("_ExplosionVerticalHuge:30", _lSeen[5, 0]);

			Board.Paint(s, true);
			Board.Bomb(s.Game, 3, 4, 1);
			Board.Bomb(s.Game, 4, 4, 1);
			_lSeen = Board.Watch(s, "3 4 right");
			Assert.Equal(Board.Cells(8, 8, (x, y) => Math.Abs(x - 4) <= 2 && Math.Abs(y - 4) <= 2 && !(x == 3 && y == 4)), Board.With(_lSeen, "-:200"));
			Assert.Equal(17, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void SpectrumTakesEveryJewelOfThePartnersColourAsItsBombOrWithASpectrumTheWholeBoard()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);

			Board.Paint(s, true, 4, 4, 0, 1, 1, 0, 6, 2, 0, 2, 6, 0);
			Board.Bomb(s.Game, 3, 4, 3);
			List<string>[,] _lSeen = Board.Watch(s, "3 4 right", 4);
			Assert.Equal("1,1 2,6 3,4 4,4 6,2", Board.With(_lSeen, "-:100"));

			Board.Paint(s, true, 4, 4, 0, 1, 1, 0, 6, 2, 0, 2, 6, 0);
			Board.Bomb(s.Game, 3, 4, 3);
			Board.Bomb(s.Game, 4, 4, 2);
			_lSeen = Board.Watch(s, "3 4 right", 4);
			Assert.Equal(Board.Cells(8, 8, (x, y) => (y == 1 || y == 2 || y == 4 || y == 6) && !(x == 4 && y == 4)), Board.With(_lSeen, "_ExplosionHorizontal:60"));

			Board.Paint(s, true);
			Board.Bomb(s.Game, 3, 4, 3);
			Board.Bomb(s.Game, 4, 4, 3);
			_lSeen = Board.Watch(s, "3 4 right", 4);
			Assert.Equal(Board.Cells(8, 8, (x, y) => y > 0 || (x != 2 && x != 5)), Board.With(_lSeen, "-:100"));
			Assert.Equal("2,0 5,0", Board.With(_lSeen, "-:30"));
			Assert.Equal(0, s.Game.getAllJewels()[2, 0]._iExtra);
			Assert.Equal(17, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void ASwapWithoutMatchSwapsBackAndARopedJewelCannotBeSwapped()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			Jewel[,] _j = s.Game.getAllJewels();
			Board.Paint(s, true, 4, 1, 0, 6, 1, 0, 5, 0, 0);
			Jewel _jA = _j[4, 4], _jB = _j[5, 4], _jRope = _j[5, 0];

			s.Run("swipe 4 4 right");
			Assert.Same(_jA, _j[5, 4]);
			s.Run("wait 2");
			Assert.Same(_jA, _j[4, 4]);
			Assert.Same(_jB, _j[5, 4]);
			Assert.Equal("4,4", _jA._iX + "," + _jA._iY);

			s.Run("swipe 5 0 up");
			Assert.Same(_jRope, _j[5, 0]);
			s.Run("swipe 4 0 right");
			Assert.Same(_jRope, _j[5, 0]);
			s.Run("wait 2");
			Assert.Equal(2, _jRope._iExtra);
			Assert.Equal(20, s.SceneGame.getRemainingMoves());
			Assert.Equal(0, s.SceneGame.getScore());
		}
	}

	[Fact]
	public void MatchesScoreTheJewelValueTimesTheCascadeLevelAndRopesPeelALayer()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			Board.Paint(s, true, 3, 2, 0, 4, 2, 0, 6, 2, 0, 2, 2, 5, 3, 3, 5, 4, 3, 5);
			List<string>[,] _lSeen = Board.Watch(s, "6 2 left");
			Assert.Equal("3,2 4,2 5,2", Board.With(_lSeen, "-:20"));
			Assert.Equal("2,2 3,2 4,2", Board.Cells(8, 3, (x, y) => _lSeen[x, y].Contains("-:40")));
			Assert.Equal(Board.Points(_lSeen), s.SceneGame.getScore());
			Assert.Equal(s.SceneGame.getScore().ToString(), Board.Text(s.SceneGame._components._goScore));

			Jewel _jRope = s.Game.getAllJewels()[5, 0];
			Board.Paint(s, true, 4, 0, 0, 5, 0, 0, 6, 1, 0);
			_lSeen = Board.Watch(s, "6 1 down");
			Assert.Equal("5,0", Board.With(_lSeen, "-:30"));
			Assert.Same(_jRope, s.Game.getAllJewels()[5, 0]);
			Assert.True(_jRope.isEnable());
			Assert.Equal(1, _jRope._iExtra);
			Assert.Equal(18, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void AnIdleBoardHintsItsOnlyMoveUntilTheNextSwipe()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			Board.Paint(s, true);
			s.Run("wait 6");
			Jewel[,] _j = s.Game.getAllJewels();
			Assert.Equal("0,5 0,6 1,4", Board.Cells(8, 8, (x, y) => _j[x, y]._animation.clip == _j[x, y]._animations._Hint));
			s.Run("swipe 1 4 left");
			Assert.Equal(string.Empty, Board.Cells(8, 8, (x, y) => _j[x, y]._animation.clip == _j[x, y]._animations._Hint));
		}
	}

	[Fact]
	public void TheStartBoardHasAMoveAndNoRunAndADeadBoardIsReshuffledWithoutSpendingAMove()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			HintController _hint = s.Game.GetComponent<HintController>();
			ReshuffleController _reshuffle = s.Game._gameObjects._goReshuffleContainer.GetComponent<ReshuffleController>();
			Assert.False(Board.HasRun(s.Game));
			Assert.True(_hint.isPossibleMove());

			Board.Paint(s, true);
			s.Run("swipe 1 4 left");
			for (int f = 0; f < 60 && s.Game._iTotalJewelWaitingToRespawn == 0; f++) s._player.Frames(1);
			for (int f = 0; f < 300 && !Board.Still(s.Game); f++) s._player.Frames(1);
			Board.Colour(s.Game, false);
			Assert.False(_hint.isPossibleMove());
			bool _bReshuffled = false;
			for (int f = 0; f < 360; f++)
			{
				s._player.Frames(1);
				_bReshuffled |= _reshuffle.isProgress();
			}
			Assert.True(_bReshuffled);
			Assert.True(_hint.isPossibleMove());
			Assert.False(Board.HasRun(s.Game));
			Assert.Equal(19, s.SceneGame.getRemainingMoves());
		}
	}
}
