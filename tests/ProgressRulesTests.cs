/*
 * These tests check what is saved when a level ends, how the lucky wheel picks and pays prizes,
 * the daily timer that gates the wheel, and the texts for each device language. Most call
 * SetSceneGameOver, CheckGameOver or the wheel's Bonus and RandomBonus directly, then read results
 * back through s.Pref.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules of saved progress, the lucky wheel and the texts.</summary>
public class ProgressRulesTests
{
	/// <summary>
	/// Total of the three booster counters, so any reward shows as a rise in this sum.
	/// </summary>
	private static int boosters(Session s)
	{
		return s.Pref("bonusMove") + s.Pref("bonusDestroy") + s.Pref("bonusRandom");
	}

	// A first win, a lower replay, a loss with a better score, three stars again (no second reward).
	[Theory]
	[InlineData("{}", true, 8000, 2, 8000, 2, 1)]
	[InlineData("{\"levelScore1\":9000,\"levelStars1\":3,\"levelScore2\":4200}", true, 6000, 1, 9000, 3, 4200)]
	[InlineData("{\"levelScore1\":5000,\"levelStars1\":2}", false, 6000, 0, 6000, 2, 0)]
	[InlineData("{\"levelScore1\":9000,\"levelStars1\":3}", true, 9500, 3, 9500, 3, 1)]
	public void TheResultSavesOnlyABetterScoreKeepsEarnedStarsUnlocksOnAWinAndRewardsThreeStarsOnce(string _sPrefs, bool _bWin, int _iScore, int _iStars, int _iSavedScore, int _iSavedStars, int _iNextScore)
	{
		using (Session s = new Session(_sPrefs))
		{
			s.StartLevel(1);
			s.Scenes.SetSceneGameOver(eGameMode.moves, _bWin, _iScore, _iStars, 20, 0);
			s.Run("wait 5");
			Assert.Equal("4.SceneGameOver", s.ActiveScenes());
			// Row two is a 6000 win with one star against a saved 9000 and three stars: it keeps
			// 9000 and 3, and levelScore2 stays 4200. Row three is a 6000 loss: it raises the
			// score to 6000 but keeps 2 stars, and level 2 stays locked at 0.
			Assert.Equal(_iSavedScore, s.Pref("levelScore1"));
			Assert.Equal(_iSavedStars, s.Pref("levelStars1"));
			Assert.Equal(_iNextScore, s.Pref("levelScore2"));
			// No row pays a booster: the first wins only two stars, and the fourth repeats three
			// stars already held.
			Assert.Equal(0, boosters(s));
		}
	}

	// Game's calls to SceneGame at the end of a level, with the score exactly on the minimum.
	[Fact]
	public void TheMinimumScoreWinsAMovesLevelButNotAGoalLevel()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			Board.Paint(s, false);
			// Level 1 ends after twenty updateMoves calls on exactly 5000 points and wins with one
			// star.
			s.SceneGame.incScore(5000);
			s.Run("wait 1");
			for (int i = 0; i < 20; i++) s.SceneGame.updateMoves();
			s.SceneGame.CheckGameOver();
			s.Run("wait 3");
			Assert.Contains("_goFntTitle: You win", s.Show());
			Assert.Equal(1, s.Pref("levelStars1"));
			Assert.Equal(5000, s.Pref("levelScore1"));
		}
		using (Session s = new Session("{\"levelScore3\":1}"))
		{
			s.StartLevel(3);
			// Level 3, opened by a levelScore3 of 1, ends with 600 points and updateBlocksCount(6)
			// and still loses. Level 4 stays locked.
			s.SceneGame.incScore(600);
			s.Run("wait 1");
			s.SceneGame.updateBlocksCount(6);
			s.SceneGame.CheckGameOver();
			s.Run("wait 3");
			Assert.Contains("_goFntTitle: You lose", s.Show());
			Assert.Equal(0, s.Pref("levelStars3"));
			Assert.Equal(0, s.Pref("levelScore4"));
		}
	}

	[Fact]
	public void EachWheelSectorPaysItsPrize()
	{
		using (Session s = new Session())
		{
			LuckyWheelController _wheel = s.Scenes.GetLuckyWheelScene()._components._goWheel.GetComponent<LuckyWheelController>();
			string[] _sKeys = { "bonusDestroy", "bonusMove", "bonusRandom" };
			string _sPaid = string.Empty;
			// The asserted prizes change across 22.5 degrees and across 337.5 degrees, which these
			// pairs straddle. 22.4 paying the same as 337.6 shows that the prize between them
			// spans 0 degrees.
			foreach (float _fAngle in new float[] { 22.4f, 22.6f, 90f, 135f, 180f, 225f, 270f, 337.4f, 337.6f })
			{
				int[] _iBefore = { s.Pref(_sKeys[0]), s.Pref(_sKeys[1]), s.Pref(_sKeys[2]) };
				_wheel.transform.eulerAngles = new Vector3(0f, 0f, _fAngle);
				_wheel.Bonus();
				// InvariantCulture keeps the decimal point, so the expected string matches under
				// any locale.
				_sPaid += _fAngle.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":";
				for (int k = 0; k < 3; k++)
				{
					if (s.Pref(_sKeys[k]) != _iBefore[k]) _sPaid += _sKeys[k] + "+" + (s.Pref(_sKeys[k]) - _iBefore[k]);
				}
				_sPaid += " ";
			}
			Assert.Equal("22.4:bonusRandom+1 22.6:bonusMove+3 90:bonusDestroy+1 135:bonusRandom+3 180:bonusMove+1 "
				+ "225:bonusDestroy+2 270:bonusMove+2 337.4:bonusDestroy+3 337.6:bonusRandom+1", _sPaid.TrimEnd());
		}
	}

	[Fact]
	public void TheWheelStopsBySectorOddsAndTheFirstSpinAlwaysOnThreeExtraMoves()
	{
		using (Session s = new Session("{\"firstLuckyWheel\":2}"))
		{
			LuckyWheelController _wheel = s.Scenes.GetLuckyWheelScene()._components._goWheel.GetComponent<LuckyWheelController>();
			// The expected share of each sector in percent, summing to 100.
			int[] _iPercent = { 15, 9, 13, 13, 17, 7, 17, 9 };
			int[] _iCount = new int[8];
			// (offset + 22.5) / 45 gives the sector: 0 gives 0, 90 gives 2, and 337.6 gives 8,
			// which Math.Min folds into 7. Each count over 40 is a percentage of the 4000 draws,
			// allowed 2.5 points either side.
			for (int i = 0; i < 4000; i++) _iCount[Math.Min(7, (int)((_wheel.RandomBonus() + 22.5f) / 45f))]++;
			for (int k = 0; k < 8; k++) Assert.InRange(_iCount[k] / 40f, _iPercent[k] - 2.5f, _iPercent[k] + 2.5f);

			// With firstLuckyWheel 1, every offset falls in 292.5 to 337.5, which is sector 7.
			// Setting the angle to 360 minus it gives 22.5 to 67.5, where 22.6 paid bonusMove+3,
			// so 200 spins make 600.
			PlayerPrefs.SetInt("firstLuckyWheel", 1);
			for (int i = 0; i < 200; i++)
			{
				float _fOffset = _wheel.RandomBonus();
				Assert.InRange(_fOffset, 292.5f, 337.5f);
				_wheel.transform.eulerAngles = new Vector3(0f, 0f, 360f - _fOffset);
				_wheel.Bonus();
			}
			Assert.Equal(600, s.Pref("bonusMove"));
			Assert.Equal(0, s.Pref("bonusDestroy") + s.Pref("bonusRandom"));
		}
	}

	[Fact]
	public void TheDailyTimerShowsTheTimeLeftAndAZeroTimerNeverUnlocksTheWheel()
	{
		// Seconds since the epoch on the local clock, the same count the DailyTimer pref is
		// compared with.
		int _iNow = (int)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		using (Session s = new Session("{\"firstLuckyWheel\":2,\"luckyWheel\":0,\"DailyTimer\":" + (_iNow + 3725) + "}"))
		{
			// 3725 s is 1 h 2 min 5 s, so the label reads 01:02:05. The pattern also accepts a 6
			// in the last digit.
			Assert.Matches("_goBtnLuckyWheelLabel: 01:02:0[56]", s.Show());
			Assert.Equal(0, s.Pref("luckyWheel"));
		}
		// A DailyTimer of 0 with luckyWheel 0 stays locked a second later, and the menu stays
		// shown.
		using (Session s = new Session("{\"firstLuckyWheel\":2,\"luckyWheel\":0,\"DailyTimer\":0}"))
		{
			s.Run("wait 1");
			Assert.Equal(0, s.Pref("luckyWheel"));
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
		}
	}

	[Fact]
	public void TextsComeInTheDeviceLanguageWithoutTheirSizeAndUnknownIdsReadNaN()
	{
		// Under a Slovak locale the asserted texts are the English ones. getTextHeight gives the
		// size apart from the string (16 for id 24), and id 99 reads NaN.
		using (Session s = new Session("{}", 1, "sk_SK.UTF-8"))
		{
			TextConfig _texts = s._player._appController.GetConfigTexts();
			Assert.Equal("You win", _texts.getString(12));
			Assert.Equal("Reach the target score before you run out of moves.", _texts.getString(24));
			Assert.Equal(16f, _texts.getTextHeight(24));
			Assert.Equal("NaN", _texts.getString(99));
		}
		using (Session s = new Session("{}", 1, "fr_FR.UTF-8"))
		{
			TextConfig _texts = s._player._appController.GetConfigTexts();
			Assert.Equal("Gagné", _texts.getString(12));
			Assert.Equal("Atteins le score demandé avant d'épuiser tes coups.", _texts.getString(24));
		}
		using (Session s = new Session("{}", 1, "nl_NL.UTF-8"))
		{
			Assert.Equal("Gewonnen", s._player._appController.GetConfigTexts().getString(12));
		}
	}
}
