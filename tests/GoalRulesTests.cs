/*
 * Each test starts a level with every level unlocked and paints chosen cells with Board.Paint. It
 * then drives swipes and waits through s.Run and reads the goal counters, their labels and what is
 * left on the board. A swipe "x y dir" moves the piece at x,y one cell that way. So two painted
 * cells plus the moved piece close a line of three.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The goal counters of each mode: blocks, boxes, escapers and pieces to bring down.</summary>
public class GoalRulesTests
{
	[Fact]
	public void ABlockLosesALayerPerHitAndLowersTheBlocksLabelOnlyWithItsLast()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(3);
			Block _block = s.Game._gameObjects._goTileObjContainer.transform.Find("tile3_2").GetComponent<Block>();
			GameObject _goLabel = s.SceneGame._components._goModeLblBlocksBlocks;

			// Swiping 5,2 left brings a piece to 4,2, closing row 2 from column 2 to 4.
			Board.Paint(s, true, 2, 2, 0, 3, 2, 0, 5, 2, 0);
			s.Run("swipe 5 2 left", "wait 3");
			Assert.Equal("4", Board.Text(_goLabel));
			Assert.Equal(2, _block._iType);

			// Column 3, rows 2 to 4, hits the block again. _iType falls from 2 to 1 but the label
			// keeps 4, and the two swipes leave 23 moves.
			Board.Paint(s, true, 3, 2, 0, 3, 3, 0, 4, 4, 0);
			s.Run("swipe 4 4 left", "wait 3");
			Assert.Equal("4", Board.Text(_goLabel));
			Assert.Equal(1, _block._iType);
			Assert.Equal(2, s.SceneGame.getBlocks());
			Assert.Equal(23, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void ABoxBesideAMatchOrItsNewBombLosesALayerAndItsLastLayerFreesTheCell()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(2);
			Jewel[,] _j = s.Game.getAllJewels();
			Jewel _jBox3 = _j[3, 0];

			// The move closes row 1 from column 2 to 4. Only 3,0 records an entry, and the same
			// Jewel stays there with _iBonus 11.
			Board.Paint(s, true, 2, 1, 0, 3, 1, 0, 5, 1, 0);
			List<string>[,] _lSeen = Board.Watch(s, "5 1 left");
			Assert.Contains("-:40", _lSeen[3, 0]);
			Assert.Empty(_lSeen[0, 0]);
			Assert.Empty(_lSeen[7, 0]);
			Assert.Same(_jBox3, _j[3, 0]);
			Assert.Equal(11, _jBox3._iBonus);
			Assert.Equal(10, _j[0, 0]._iBonus);

			// Row 1, columns 0 to 2, touches 0,0, which turns enabled with an _iBonus under 10,
			// while 3,0 keeps 11.
			Board.Paint(s, true, 0, 1, 0, 1, 1, 0, 2, 2, 0);
			s.Run("swipe 2 2 down", "wait 3");
			Assert.True(_j[0, 0].isEnable());
			Assert.True(_j[0, 0]._iBonus < 10);
			Assert.Equal(11, _j[3, 0]._iBonus);

			// Four in row 1, columns 3 to 6, leaves _iBonus 2 at 3,1 and takes 3,0 from 11 to 10.
			Board.Paint(s, false, 4, 1, 0, 5, 1, 0, 6, 1, 0, 3, 2, 0);
			s.Run("swipe 3 2 down", "wait 3");
			Assert.Equal(2, _j[3, 1]._iBonus);
			Assert.Equal(10, _j[3, 0]._iBonus);
		}
	}

	[Fact]
	public void AnEscaperCaughtByAMatchLowersTheEscaperCountAndTheWhirlpoolSendsTheNext()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(5);
			Jewel[,] _j = s.Game.getAllJewels();
			Jewel _jEscaper = null;
			foreach (Jewel _jewel in _j)
			{
				if (_jewel._iBonus == 5) _jEscaper = _jewel;
			}
			int x = _jEscaper._iX, y = _jEscaper._iY;
			// Swiping x+2,y+1 down closes the escaper's own row from x to x+2.
			Board.Paint(s, true, x, y, 0, x + 1, y, 0, x + 2, y + 1, 0);
			List<string>[,] _lSeen = Board.Watch(s, (x + 2) + " " + (y + 1) + " down");
			Assert.Contains("-:220", _lSeen[x, y]);
			Assert.Equal(1, s.SceneGame.getEscapers());
			Assert.Equal("1", Board.Text(s.SceneGame._components._goModeLblEscapeEscp));
			Assert.Equal(GameState.play, SceneGame.getGameState());
			Assert.Equal(1, s.CountOnBoard(5));
		}
	}

	[Fact]
	public void AnEscaperRisingOffTheTopRowLosesTheLevel()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(5);
			Board.Paint(s, true);
			// This puts an escaper on row 7 of an otherwise plain board. One swipe must end the
			// level as a loss with 24 moves left, and no stars are saved.
			s.Game.getAllJewels()[6, 7].setEscapeObject(5);
			s.Run("wait 1", "swipe 1 4 left", "wait 3");
			Assert.Equal(GameState.lose, SceneGame.getGameState());
			Assert.Equal(24, s.SceneGame.getRemainingMoves());
			s.Run("wait 6");
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			Assert.Contains("_goFntTitle: You lose", s.Show());
			Assert.Equal(0, s.Pref("levelStars5"));
		}
	}

	[Fact]
	public void APieceReachingTheBottomRowIsCollected()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(4);
			Assert.Equal(1, s.CountOnBoard(4));
			Assert.Equal(4, s.Game.getAllJewels()[3, 6]._iBonus);

			// The bomb at 3,2 lies inside the row closed by the swipe to 4,2. Afterwards the
			// single _iBonus 4 piece that started at 3,6 is gone and counted.
			Board.Paint(s, true, 2, 2, 0, 3, 2, 0, 4, 3, 0);
			Board.Bomb(s.Game, 3, 2, 7);
			s.Run("swipe 4 3 down", "wait 4");
			Assert.Equal(1, s.SceneGame.getDownfalls());
			Assert.Equal("1", Board.Text(s.SceneGame._components._goModeLblDownfallFalls));
			Assert.Equal(0, s.CountOnBoard(4));
			Assert.True(s.SceneGame.getScore() >= 200);
			Assert.Equal(GameState.play, SceneGame.getGameState());
		}
	}
}
