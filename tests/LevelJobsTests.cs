/*
 * These tests play whole levels through a Session. StartLevel or menu taps open a level, and s.Run
 * feeds tap, touch, swipe, back, pause and wait commands. PlayMoves plays a number of moves, and
 * the losing runs call it with true as the second argument. Results are read from the SceneGame
 * getters, from ActiveScenes (index-prefixed scene names joined by spaces), from Show (a "name:
 * text" dump of the labels) and from Pref for saved values. Each Session lives inside one using
 * block, and getGameState is read statically from SceneGame.
 */
using UnityEngine;
using Xunit;

/// <summary>The jobs of a level, from its start to the game-over screen, driven as the player drives them.</summary>
public class LevelJobsTests
{
	/// <summary>
	/// GetComponent gives null when there is no TextMeshPro, so such an object throws here.
	/// </summary>
	private static string text(GameObject _go)
	{
		return _go.GetComponent<TMPro.TextMeshPro>().text;
	}

	[Fact]
	public void LevelStartsWithGoalsThenASwipeOrTwoTapsSpendAMoveAndScore()
	{
		using (Session s = new Session())
		{
			// The menu's play button and then the first level button open the game scene with the
			// game music. The goal window comes up first.
			s.Run("tap ButtonPlayMenu _goBtnPlay", "wait 2", "tap ButtonSelectLevel 1.BtnLevel", "wait 1");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			Assert.Equal("_clipGame", s._player._appController.GetMusicController().GetComponent<AudioSource>().clip.name);
			Assert.True(s.SceneGame._components._goWinGoal.activeSelf);
			// Play only begins after this five-second wait, with Level 1's 20 moves.
			s.Run("wait 5");
			Assert.Equal(GameState.play, SceneGame.getGameState());
			Assert.Contains("_goLevel: Level 1", s.Show());
			Assert.Equal(20, s.SceneGame.getRemainingMoves());

			// FindMove returns "x y dir" for a swap that makes a match. One swap costs exactly one
			// move, 20 to 19, and the moves label follows.
			s.Run("swipe " + s.FindMove(), "wait 3");
			Assert.Equal(19, s.SceneGame.getRemainingMoves());
			Assert.True(s.SceneGame.getScore() > 0);
			Assert.Equal("19", text(s.SceneGame._components._goModeLblMoves));

			// This makes the same kind of move as two touches.
			string[] _sMove = s.FindMove().Split(' ');
			int x = int.Parse(_sMove[0]), y = int.Parse(_sMove[1]);
			// The second touch is the neighbour FindMove named: x+1 for "right", y+1 for "up", and
			// the first cell's coordinate otherwise.
			s.Run("touch " + x + " " + y, "touch " + (_sMove[2] == "right" ? x + 1 : x) + " " + (_sMove[2] == "up" ? y + 1 : y), "wait 3");
			Assert.Equal(18, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void WinningSavesScoreStarsUnlocksTheNextLevelAndPaysTheReward()
	{
		using (Session s = new Session("{}", 2))
		{
			s.StartLevel(1);
			s.PlayMoves(40);
			s.Run("wait 12");
			// Starting from empty prefs, 40 moves of level 1 must win with three stars.
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			string _sScreen = s.Show();
			Assert.Contains("_goFntTitle: You win", _sScreen);
			// The win saves getScore as levelScore1 and unlocks level 2 by setting levelScore2 to
			// 1. It pays exactly one booster across the three counters, shown on screen as 1x.
			Assert.Equal(s.SceneGame.getScore(), s.Pref("levelScore1"));
			Assert.Equal(3, s.Pref("levelStars1"));
			Assert.Equal(1, s.Pref("levelScore2"));
			Assert.Equal(1, s.Pref("bonusMove") + s.Pref("bonusDestroy") + s.Pref("bonusRandom"));
			Assert.Contains("_goCount: 1x", _sScreen);

			s.Run("tap ButtonHideReward", "wait 2", "tap BackButton _goBtnLevels", "wait 2");
			Assert.Equal("1.SceneSelectLevel", s.ActiveScenes());
			BtnLvlComponents _level1 = s.Scenes.GetSelectLevelScene()._components._goBtnLevels[0].GetComponent<ButtonLevel>()._components;
			// After the three-star win, level 1's third star shows SPR_stars/0, the sprite an
			// earned star also shows in the level-select test, and level 2's unlock object is
			// active.
			Assert.Equal("SPR_stars/0", _level1._goStar3.GetComponent<tk2dSprite>().CurrentSprite);
			Assert.True(s.Scenes.GetSelectLevelScene()._components._goBtnLevels[1].GetComponent<ButtonLevel>()._components._goUnlock.activeSelf);
		}
	}

	[Fact]
	public void WeakPlayLosesAMovesLevel()
	{
		using (Session s = new Session("{}", 7))
		{
			s.StartLevel(1);
			// The play with true loses: levelStars1 stays 0 and levelScore2 stays 0, so level 2 is
			// not unlocked.
			s.PlayMoves(40, true);
			s.Run("wait 12");
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			Assert.Contains("_goFntTitle: You lose", s.Show());
			Assert.Equal(0, s.Pref("levelStars1"));
			Assert.Equal(0, s.Pref("levelScore2"));
		}
	}

	[Fact]
	public void WinningLevelThreeOpensTheWheelForItsFirstSpinThenLevelSelect()
	{
		// A levelScore3 of 1 unlocks level 3 so it can be started.
		using (Session s = new Session("{\"levelScore3\":1}"))
		{
			s.StartLevel(3);
			s.PlayMoves(40);
			s.Run("wait 12");
			Assert.Contains("_goFntTitle: You win", s.Show());
			// The win sets firstLuckyWheel to 1. Leaving through the reward and rate windows opens
			// the wheel, its first spin sets 2, and a touch then goes to level select.
			Assert.Equal(1, s.Pref("firstLuckyWheel"));
			s.Run("tap ButtonHideReward", "wait 1", "tap ButtonRateHide _goStoreBtn", "wait 4");
			Assert.Equal("9.SceneLuckyWheel", s.ActiveScenes());
			s.Run("tap ButtonSpinWheel 2.BtnSpin", "wait 12");
			Assert.Equal(2, s.Pref("firstLuckyWheel"));
			s.Run("touch", "wait 3");
			Assert.Equal("1.SceneSelectLevel", s.ActiveScenes());
		}
	}

	[Fact]
	public void NextLevelStartsAfterAWin()
	{
		using (Session s = new Session("{}", 2))
		{
			s.StartLevel(1);
			s.PlayMoves(40);
			// From the game-over screen, the reward window is hidden before the next-or-restart
			// button is tapped, and that button starts level 2 after a win.
			s.Run("wait 12", "tap ButtonHideReward", "wait 2", "tap ButtonNextOrRestart _goBtnNextOrRestart", "wait 6");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			Assert.Contains("_goLevel: Level 2", s.Show());
			Assert.Equal(GameState.play, SceneGame.getGameState());
		}
	}

	[Fact]
	public void TimeRunsOutToALossThenRestartPlaysTheLevelAgain()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(2);
			// Level 2 is a time level showing 74. Waiting 80 seconds runs the clock out into a
			// loss with no stars.
			Assert.Contains("_goModeLblTime: 74", s.Show());
			s.Run("wait 80");
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			Assert.Contains("_goFntTitle: You lose", s.Show());
			Assert.Equal(0, s.Pref("levelStars2"));

			s.Run("tap ButtonNextOrRestart _goBtnNextOrRestart", "wait 5");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			Assert.Equal(GameState.play, SceneGame.getGameState());
			Assert.Equal(0, s.SceneGame.getScore());
			// After the restart the score is back to 0. The prefix "7" matches a clock still in
			// the seventies after the five-second wait.
			Assert.Contains("_goModeLblTime: 7", s.Show());
		}
	}

	[Fact]
	public void PlayingUntilTheTimeRunsOutWinsATimeLevel()
	{
		// On the time level, 40 moves followed by the remaining wait must end in a win with at
		// least one star.
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(2);
			s.PlayMoves(40);
			s.Run("wait 12");
			Assert.Contains("_goFntTitle: You win", s.Show());
			Assert.True(s.Pref("levelStars2") > 0);
		}
	}

	[Fact]
	public void RunningOutOfMovesWithGoalsLeftLosesBlocksAndDownfallLevels()
	{
		// Level 3 counts blocks and level 4 counts pieces brought down. Each is played with true
		// to 0 moves and must lose.
		foreach (int _iLevel in new int[] { 3, 4 })
		{
			using (Session s = new Session(Session._sALL_UNLOCKED))
			{
				s.StartLevel(_iLevel);
				s.PlayMoves(40, true);
				s.Run("wait 12");
				Assert.Contains("_goFntTitle: You lose", s.Show());
				Assert.Equal(0, s.SceneGame.getRemainingMoves());
				// Level 3 must lose with fewer than 6 blocks taken, and level 4 with pieces still
				// counted.
				Assert.True(_iLevel == 3 ? s.SceneGame.getBlocks() < 6 : s.SceneGame.getDownfalls() > 0);
			}
		}
	}

	[Fact]
	public void BlocksBreakUnderMatchesUntilTheLevelIsWon()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(3);
			// The blocks label counts down from 6 while getBlocks counts up. On the win, the label
			// is 0 and getBlocks is 6.
			Assert.Equal("6", text(s.SceneGame._components._goModeLblBlocksBlocks));
			s.PlayMoves(40);
			s.Run("wait 12");
			Assert.Equal("0", text(s.SceneGame._components._goModeLblBlocksBlocks));
			Assert.Equal(6, s.SceneGame.getBlocks());
			Assert.Contains("_goFntTitle: You win", s.Show());
		}
	}

	[Fact]
	public void PiecesBroughtDownAreCountedUntilTheLevelIsWon()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED, 8))
		{
			s.StartLevel(4);
			// Here getDownfalls starts above 0 and must reach 0 by the win.
			int _iDownfalls = s.SceneGame.getDownfalls();
			Assert.True(_iDownfalls > 0);
			s.PlayMoves(40);
			s.Run("wait 12");
			Assert.Equal(0, s.SceneGame.getDownfalls());
			Assert.Contains("_goFntTitle: You win", s.Show());
		}
	}

	[Fact]
	public void EscapersRiseEachMoveAndAreCaughtUntilTheLevelIsWon()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(5);
			Assert.Equal(1, s.CountOnBoard(5));
			// _iHighest starts at the escaper's first row and only grows.
			int _iRow = escaperRow(s.Game), _iHighest = _iRow;
			// The loop plays one move at a time, at most 40, and stops once the level leaves play.
			// After each move it records the escaper's row.
			for (int i = 0; i < 40 && SceneGame.getGameState() == GameState.play; i++)
			{
				s.PlayMoves(1);
				_iHighest = Mathf.Max(_iHighest, escaperRow(s.Game));
			}
			// At some point the escaper must sit above its starting row. At the end getEscapers is
			// 0 and the level is won.
			Assert.True(_iHighest > _iRow);
			s.Run("wait 12");
			Assert.Equal(0, s.SceneGame.getEscapers());
			Assert.Contains("_goFntTitle: You win", s.Show());
		}
	}

	/// <summary>
	/// This scans rows from 0 upward and returns the lowest row that holds an enabled jewel with
	/// _iBonus 5, or -1 when there is none. With escapers on rows 2 and 5 it returns 2.
	/// </summary>
	private static int escaperRow(Game _game)
	{
		Jewel[,] _jewels = _game.getAllJewels();
		for (int y = 0; y < _jewels.GetLength(1); y++)
		{
			for (int x = 0; x < _jewels.GetLength(0); x++)
			{
				if (_jewels[x, y] != null && _jewels[x, y].isEnable() && _jewels[x, y]._iBonus == 5) return y;
			}
		}
		return -1;
	}

	[Fact]
	public void ExtraMoveBoosterMakesTheNextSwapFree()
	{
		using (Session s = new Session("{\"bonusMove\":2}"))
		{
			s.StartLevel(1);
			Assert.Contains("_goBonusMoveLabel: 2", s.Show());
			// After the booster is tapped, the swap spends the booster (2 to 1, label 1) instead
			// of a move, so 20 moves remain. The next plain swap costs one move.
			s.Run("tap BtnBonusMove", "swipe " + s.FindMove(), "wait 3");
			Assert.Equal(1, s.Pref("bonusMove"));
			Assert.Contains("_goBonusMoveLabel: 1", s.Show());
			Assert.Equal(20, s.SceneGame.getRemainingMoves());
			s.Run("swipe " + s.FindMove(), "wait 3");
			Assert.Equal(19, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void DestroyBoosterDestroysTheTappedJewel()
	{
		using (Session s = new Session("{\"bonusDestroy\":1}"))
		{
			s.StartLevel(1);
			Jewel _jewel = s.Game.getAllJewels()[3, 3];
			// Tapping the booster and then touching 3,3 spends the only bonusDestroy.
			s.Run("tap BtnBonusDestroy", "touch 3 3", "wait 0.2");
			Assert.Equal(0, s.Pref("bonusDestroy"));
			// Within 0.2 s the touched jewel is disabled or its cell holds a new jewel. Points are
			// scored, but no move is spent.
			Assert.True(!_jewel.isEnable() || s.Game.getAllJewels()[3, 3] != _jewel);
			s.Run("wait 3");
			Assert.True(s.SceneGame.getScore() > 0);
			Assert.Equal(20, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void RandomBoosterTurnsJewelsIntoBombs()
	{
		using (Session s = new Session("{\"bonusRandom\":1}"))
		{
			s.StartLevel(1);
			// The board's total of jewels counted under 1, 2, 3 and 7 before the booster.
			int _iBombs = s.CountOnBoard(1) + s.CountOnBoard(2) + s.CountOnBoard(3) + s.CountOnBoard(7);
			s.Run("tap BtnBonusRandom", "wait 1.5");
			Assert.Equal(0, s.Pref("bonusRandom"));
			// The booster is spent, and that total must be higher 1.5 s later.
			Assert.True(s.CountOnBoard(1) + s.CountOnBoard(2) + s.CountOnBoard(3) + s.CountOnBoard(7) > _iBombs);
		}
	}

	[Fact]
	public void IdleBoardShowsAHint()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			s.Run("wait 6");
			int _iHinted = 0;
			foreach (Jewel _j in s.Game.getAllJewels())
			{
				// A hint plays the _Hint clip. At least two jewels must show it after six idle
				// seconds.
				if (_j != null && _j._animation.clip == _j._animations._Hint) _iHinted++;
			}
			Assert.True(_iHinted >= 2);
		}
	}

	[Fact]
	public void CascadesArePraisedAndAroundBombsShakeTheCamera()
	{
		using (Session s = new Session("{}", 8))
		{
			s.StartLevel(1);
			MessageController _messages = s.Game._gameObjects._goMessageContainer.GetComponent<MessageController>();
			// Six runs queue two praises: the first keeps its pop-up until its time is up.
			for (int i = 0; i < 6; i++) _messages.updateCounter();
			s.Run("wait 1");
			Assert.True(_messages._goNicelyDone.activeInHierarchy);
			s.Run("wait 1.5");
			Assert.True(_messages._goExcellent.activeInHierarchy);
			s.Run("wait 2");
			// The test takes any camera position off x 0 or y 0 as a shake.
			Transform _tCamera = Camera.main.transform;
			bool _bPraised = false, _bShaken = false;
			// It makes up to 20 swaps while the level is in play. Each is sampled every 0.1 s for
			// three seconds, and any praise pop-up or camera offset seen counts.
			for (int i = 0; i < 20 && SceneGame.getGameState() == GameState.play; i++)
			{
				s.Run("swipe " + s.FindMove());
				for (int f = 0; f < 30; f++)
				{
					s.Run("wait 0.1");
					_bPraised |= _messages._goNicelyDone.activeInHierarchy || _messages._goExcellent.activeInHierarchy || _messages._goPerfect.activeInHierarchy;
					_bShaken |= _tCamera.position.x != 0 || _tCamera.position.y != 0;
				}
			}
			Assert.True(_bPraised);
			Assert.True(_bShaken);
		}
	}

	[Fact]
	public void LeftoverBombsPlayTheHappyMomentBeforeTheWin()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(3);
			s.PlayMoves(40);
			s.Run("wait 12");
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			// scoreBeforeHappy holds the score before leftover bombs go off. The final score must
			// exceed it, and the game-over screen prints it.
			int _iBefore = s.SceneGame.scoreBeforeHappy;
			Assert.True(_iBefore > 0);
			Assert.True(s.SceneGame.getScore() > _iBefore);
			Assert.Contains("_goFntScoreBeforeHappy: Score Before Happy: " + _iBefore, s.Show());
		}
	}

	[Fact]
	public void PauseFreezesTheLevelAndContinueResumesIt()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			s.Run("tap BackButton _goPauseBtn", "wait 1");
			Assert.Equal("2.SceneGame 3.SceneGamePause", s.ActiveScenes());
			Assert.Equal(GameState.pause, SceneGame.getGameState());
			Assert.Contains("_goLabel: Pause", s.Show());
			// While paused, a swipe spends no move.
			s.Run("swipe " + s.FindMove(), "wait 2");
			Assert.Equal(20, s.SceneGame.getRemainingMoves());

			// back closes the pause and resumes play, and the pause command pauses again.
			s.Run("back", "wait 1");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			Assert.Equal(GameState.play, SceneGame.getGameState());

			s.Run("pause", "wait 1");
			Assert.Equal(GameState.pause, SceneGame.getGameState());
		}
	}

	[Fact]
	public void RestartFromPauseStartsTheLevelAgain()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			s.Run("swipe " + s.FindMove(), "wait 3", "tap BackButton _goPauseBtn", "wait 1");
			s.Run("tap ButtonPauseRestart _goBtnRestart", "wait 1");
			Assert.Contains("_goConfirmLabel: Restart", s.Show());
			// Restart first asks for confirmation. Yes starts level 1 again with 20 moves and
			// score 0.
			s.Run("tap ButtonPauseConfirmYes _goBtnConfirmYes", "wait 4");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			Assert.Equal(GameState.play, SceneGame.getGameState());
			Assert.Equal(20, s.SceneGame.getRemainingMoves());
			Assert.Equal(0, s.SceneGame.getScore());
		}
	}

	[Fact]
	public void PauseLeavesForLevelSelectOnlyWhenConfirmed()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			// No keeps the game and its pause scene.
			s.Run("tap BackButton _goPauseBtn", "wait 1", "tap ButtonPauseSelectLevel _goBtnBack", "wait 1", "tap ButtonPauseConfirmNo _goBtnConfirmNo", "wait 1");
			Assert.Equal("2.SceneGame 3.SceneGamePause", s.ActiveScenes());
			// Yes goes to level select and switches to the menu music.
			s.Run("tap ButtonPauseSelectLevel _goBtnBack", "wait 1", "tap ButtonPauseConfirmYes _goBtnConfirmYes", "wait 2");
			Assert.Equal("1.SceneSelectLevel", s.ActiveScenes());
			Assert.Equal("_clipMenu", s._player._appController.GetMusicController().GetComponent<AudioSource>().clip.name);
		}
	}

	[Fact]
	public void InstructionsFromPauseReturnToPause()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			// Instructions opened from pause are shown over the game, and their back button
			// returns to pause.
			s.Run("tap BackButton _goPauseBtn", "wait 1", "tap ButtonsInstPause _goBtnInstructions", "wait 2");
			Assert.Equal("2.SceneGame 5.SceneInstruction", s.ActiveScenes());
			s.Run("tap BackButton _goBtnBack", "wait 2");
			Assert.Equal("2.SceneGame 3.SceneGamePause", s.ActiveScenes());
			Assert.Equal(GameState.pause, SceneGame.getGameState());

			// back then resumes the level, and a swap still costs one move.
			s.Run("back", "wait 2");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			s.Run("swipe " + s.FindMove(), "wait 3");
			Assert.Equal(19, s.SceneGame.getRemainingMoves());
		}
	}

	[Fact]
	public void AfterAPausedLevelEndsBackLeavesTheGameForTheMenu()
	{
		using (Session s = new Session(Session._sALL_UNLOCKED))
		{
			s.StartLevel(2);
			// The first back pauses, the second resumes, and the 80-second wait runs level 2's
			// clock out.
			s.Run("back", "wait 2", "back", "wait 2", "wait 80");
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			// back on the game-over screen leaves for level select with the menu music.
			s.Run("back", "wait 3");
			Assert.Equal("1.SceneSelectLevel", s.ActiveScenes());
			Assert.Equal("_clipMenu", s._player._appController.GetMusicController().GetComponent<AudioSource>().clip.name);
			// From level select, back reaches the menu. Instructions opened there return to the
			// menu.
			s.Run("back", "wait 3", "tap ButtonInstMenu _goBtnInstructions", "wait 2", "back", "wait 3");
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
		}
	}

	[Fact]
	public void RulesWindowPausesTheLevelUntilHidden()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			// Showing the rules pauses the level, and hiding them returns it to play.
			s.Run("tap showRules", "wait 1");
			Assert.Equal(GameState.pause, SceneGame.getGameState());
			Assert.Contains("_goRulesTitle: Rules", s.Show());
			s.Run("tap hideRules", "wait 1");
			Assert.Equal(GameState.play, SceneGame.getGameState());
		}
	}
}
