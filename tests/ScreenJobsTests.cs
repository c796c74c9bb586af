/*
 * These tests cover the menu, level select, instructions, about, the wheel, the rate window, level
 * preview, editor export and device language. Each runs in a Session seeded with the given prefs
 * and is driven through s.Run taps, touches and back presses. Results are read from the active
 * scene list, the Show text dump, saved prefs and sprite names. now gives the wheel timer's clock,
 * and spriteOf gives a sprite's name.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the screens around the board, driven as the player drives them.</summary>
public class ScreenJobsTests
{
	// Seconds since 1970 as the game counts them for the wheel's timer (local clock).
	private static long now()
	{
		return (long)(DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	private static string spriteOf(GameObject _go)
	{
		// GetComponent gives null when there is no tk2dSprite, so such an object throws here.
		return _go.GetComponent<tk2dSprite>().CurrentSprite;
	}

	[Fact]
	public void StartUpShowsTheMenuWithItsTexts()
	{
		using (Session s = new Session())
		{
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
			SceneMenu _menu = s.Scenes.GetMenuScene();
			Assert.Equal("Really quit?", _menu._components._goQuitLabel.GetComponent<TMPro.TextMeshPro>().text);
			// On a first start, the wheel button is hidden and firstLuckyWheel is 0.
			Assert.False(_menu._components._goBtnLuckyWheel.activeSelf);
			Assert.Equal(0, s.Pref("firstLuckyWheel"));
		}
	}

	[Fact]
	public void StartUpWithTheFirstSpinPendingOpensTheWheel()
	{
		// With firstLuckyWheel 1, start-up skips the menu and opens the wheel with its first-spin
		// text.
		using (Session s = new Session("{\"firstLuckyWheel\":1}"))
		{
			Assert.Equal("9.SceneLuckyWheel", s.ActiveScenes());
			Assert.Contains("_goFirstSpinText: You unlocked the lucky wheel!", s.Show());
		}
	}

	[Fact]
	public void LevelSelectShowsLocksAndGoesBack()
	{
		// With levelScore2 1200 and 2 stars, level 1 is unlocked and level 4 is not. Level 2 shows
		// SPR_stars/0 on its second star and SPR_stars/1 on its third.
		using (Session s = new Session("{\"levelScore2\":1200,\"levelStars2\":2}"))
		{
			s.Run("tap ButtonPlayMenu _goBtnPlay", "wait 2");
			Assert.Equal("1.SceneSelectLevel", s.ActiveScenes());
			GameObject[] _goLevels = s.Scenes.GetSelectLevelScene()._components._goBtnLevels;
			Assert.True(_goLevels[0].GetComponent<ButtonLevel>()._components._goUnlock.activeSelf);
			BtnLvlComponents _level2 = _goLevels[1].GetComponent<ButtonLevel>()._components;
			Assert.Equal("SPR_stars/0", spriteOf(_level2._goStar2));
			Assert.Equal("SPR_stars/1", spriteOf(_level2._goStar3));
			Assert.False(_goLevels[3].GetComponent<ButtonLevel>()._components._goUnlock.activeSelf);

			// Tapping locked level 4 leaves level select where it is.
			s.Run("tap ButtonSelectLevel 4.BtnLevel", "wait 2");
			Assert.Equal("1.SceneSelectLevel", s.ActiveScenes());

			s.Run("back", "wait 2");
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
		}
	}

	[Fact]
	public void InstructionsAndAboutOpenFromTheMenuAndGoBack()
	{
		using (Session s = new Session())
		{
			s.Run("tap ButtonInstMenu _goBtnInstructions", "wait 2");
			Assert.Equal("5.SceneInstruction", s.ActiveScenes());
			Assert.Contains("_goFntDestroyDesc: Tap any jewel to destroy it.", s.Show());
			s.Run("tap BackButton _goBtnBack", "wait 2", "tap ButtonAboutMenu _goBtnAbout", "wait 2");
			Assert.Equal("6.SceneAbout", s.ActiveScenes());
			s.Run("back", "wait 2");
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
		}
	}

	[Fact]
	public void MusicSettingIsKeptAcrossARestartOfTheProgram()
	{
		string _sPrefs;
		using (Session s = new Session())
		{
			MusicController _music = s._player._appController.GetMusicController();
			Assert.True(_music.IsEnableMusic());
			// The switch turns music off, saves music as 1 and shows SPR_buttons/9.
			s.Run("tap ButtonSwitchMusic _goBtnMusic");
			Assert.Equal("SPR_buttons/9", spriteOf(s.Scenes.GetMenuScene()._components._goBtnMusic.GetComponent<ButtonFuncion>()._goSprIcon));
			Assert.False(_music.IsEnableMusic());
			Assert.Equal(1, s.Pref("music"));
			// The prefs file is read after the switch and seeds the next Session. There music
			// starts off, and a second tap saves 0.
			_sPrefs = System.IO.File.ReadAllText(s._sPrefsFile);
		}
		using (Session s = new Session(_sPrefs))
		{
			Assert.False(s._player._appController.GetMusicController().IsEnableMusic());
			s.Run("tap ButtonSwitchMusic _goBtnMusic");
			Assert.Equal(0, s.Pref("music"));
		}
	}

	[Fact]
	public void QuitConfirmOpensClosesWithBackAndQuits()
	{
		using (Session s = new Session())
		{
			GameObject _goWindow = s.Scenes.GetMenuScene()._components._goQuitWindow;
			// The first back opens the quit window and the second closes it. Only tapping yes sets
			// StandIn.QuitRequested.
			s.Run("back", "wait 1");
			Assert.True(_goWindow.activeSelf);
			s.Run("back", "wait 2");
			Assert.False(_goWindow.activeSelf);
			s.Run("tap ButtonShowQuit _goBtnQuit", "wait 1");
			Assert.True(_goWindow.activeSelf);
			Assert.False(StandIn.QuitRequested);
			s.Run("tap ButtonQuitGame _goBtnQuitYes");
			Assert.True(StandIn.QuitRequested);
		}
	}

	[Fact]
	public void FirstSpinPaysThreeExtraMovesArmsTheTimerAndClosesOnATap()
	{
		using (Session s = new Session("{\"firstLuckyWheel\":1}"))
		{
			// The first spin pays three extra moves, sets firstLuckyWheel to 2 and leaves
			// luckyWheel at 0.
			s.Run("tap ButtonSpinWheel 2.BtnSpin", "wait 12");
			Assert.Equal(3, s.Pref("bonusMove"));
			Assert.Equal(2, s.Pref("firstLuckyWheel"));
			Assert.Equal(0, s.Pref("luckyWheel"));
			long _lNow = now();
			// DailyTimer is set 21600 s (six hours) ahead, checked to within ten seconds.
			Assert.InRange(s.Pref("DailyTimer") - _lNow, 21590, 21610);
			Assert.Contains("_goCount: 3x", s.Show());

			s.Run("touch", "wait 3");
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
			// Back on the menu, the label reads 05:xx:xx or 06:xx:xx.
			Assert.Matches("_goBtnLuckyWheelLabel: 0[56]:[0-9]{2}:[0-9]{2}", s.Show());
		}
	}

	[Fact]
	public void DailyTimerCountsDownThenTheMenuButtonOpensTheWheel()
	{
		long _lNow = now();
		using (Session s = new Session("{\"firstLuckyWheel\":2,\"luckyWheel\":0,\"DailyTimer\":" + (_lNow + 3600) + "}"))
		{
			Assert.Equal("0.SceneMenu", s.ActiveScenes());
			// One hour ahead shows 00 or 01 hours. Moving DailyTimer one second into the past sets
			// luckyWheel to 1 within a second, and the menu button then opens the wheel.
			Assert.Matches("_goBtnLuckyWheelLabel: 0[01]:[0-9]{2}:[0-9]{2}", s.Show());
			PlayerPrefs.SetInt("DailyTimer", (int)_lNow - 1);
			s.Run("wait 1");
			Assert.Equal(1, s.Pref("luckyWheel"));
			s.Run("tap BtnLuckyWheel _goBtnLuckyWheel", "wait 2");
			Assert.Equal("9.SceneLuckyWheel", s.ActiveScenes());
			// back leaves the wheel scene where it is. The spin clears luckyWheel, pays a booster
			// and puts DailyTimer more than 21000 s ahead.
			s.Run("back", "wait 1");
			Assert.Equal("9.SceneLuckyWheel", s.ActiveScenes());
			s.Run("tap ButtonSpinWheel 2.BtnSpin", "wait 12");
			Assert.Equal(0, s.Pref("luckyWheel"));
			Assert.True(s.Pref("bonusMove") + s.Pref("bonusDestroy") + s.Pref("bonusRandom") > 0);
			Assert.True(s.Pref("DailyTimer") > _lNow + 21000);
		}
	}

	[Fact]
	public void RateWindowSavesTheRatingAndThanksOrOpensTheStore()
	{
		using (Session s = new Session())
		{
			s.StartLevel(1);
			// A lost moves level with score 100 still shows the rate window.
			s.Scenes.SetSceneGameOver(eGameMode.moves, false, 100, 0, 0, 0);
			s.Run("wait 4");
			SceneGameOver _over = s.Scenes.GetGameOverScene();
			Assert.True(_over._components._goStoreWindow.activeSelf);
			// Two stars save ratedStars 2 and show the thanks window, and the rate window closes
			// by itself within three seconds.
			s.Run("tap ButtonRate 2.Star", "wait 1");
			Assert.Equal(2, s.Pref("ratedStars"));
			Assert.True(_over._components._goStoreThanksWindow.activeSelf);
			s.Run("wait 3");
			Assert.False(_over._components._goStoreWindow.activeSelf);

			// Reopening and giving five stars sets rated to 1 and ratedStars to 5 and closes the
			// window.
			s.Run("tap RateShow", "tap ButtonRate 5.Star", "wait 2");
			Assert.Equal(1, s.Pref("rated"));
			Assert.Equal(5, s.Pref("ratedStars"));
			Assert.False(_over._components._goStoreWindow.activeSelf);
		}
	}

	[Fact]
	public void LevelPreviewShowsTheLevelAndPlaysIt()
	{
		using (Session s = new Session())
		{
			s.Run("tap ButtonPlayMenu _goBtnPlay", "wait 2");
			// preview 1 opens the level window, whose play button starts level 1.
			s.Run("preview 1", "wait 2");
			Assert.Equal("7.SceneLevel", s.ActiveScenes());
			Assert.Contains("_goFntTitle: Level 1", s.Show());
			s.Run("tap ButtonPlaySelectedLevel _goBtnPlay", "wait 6");
			Assert.Equal("2.SceneGame", s.ActiveScenes());
			Assert.Equal(GameState.play, SceneGame.getGameState());
		}
	}

	[Fact]
	public void LevelEditorExportsEncryptedJson()
	{
		using (Session s = new Session())
		{
			// Each export is read as one Base64 line, and its bytes must fill whole 16-byte
			// blocks. The name must not appear in plain UTF-8, the same name must give the same
			// output, and a different name a different one.
			string _sOut = s.Run("export demo").Trim();
			byte[] _bData = Convert.FromBase64String(_sOut);
			Assert.Equal(0, _bData.Length % 16);
			Assert.DoesNotContain("demo", System.Text.Encoding.UTF8.GetString(_bData));
			Assert.Equal(_sOut, s.Run("export demo").Trim());
			Assert.NotEqual(_sOut, s.Run("export demo2").Trim());
		}
	}

	[Fact]
	public void TextsFollowTheDeviceLanguage()
	{
		using (Session s = new Session("{}", 1, "de_DE.UTF-8"))
		{
			// Under a German locale, the instructions title reads in German.
			s.Run("tap ButtonInstMenu _goBtnInstructions", "wait 2");
			Assert.Contains("_goFntTitle: Anleitung", s.Show());
		}
	}
}
