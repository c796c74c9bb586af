/*
 * Receives tk2d UI callbacks and the hardware back key, and turns them into scene, music and level
 * changes by calling through the AppController given in Init. Most handlers first ask
 * IsInputBlocked, which combines an explicit flag with live scene state, and return without effect
 * when input is blocked. Level choice is shared through static TmpData fields: selecting a level
 * stores its id and resource path, and the play, next and restart handlers reuse them. Init must
 * run before any handler, since each one dereferences _appController.
 */
using UnityEngine;

//----------------------------------------------------
public class ButtonsController : MonoBehaviour {

	private AppController _appController;
	/// <summary>
	/// Explicit block, set through SetInputBlocked; AppController.PauseInput clears it when its
	/// wait ends.
	/// </summary>
	private bool _bInputBlocked;

	/*************************************************
	 * PUBLIC
	 */
	public void Init(AppController _AppController) {
		SetAppController(_AppController);
	}

	public void SetAppController(AppController _AppController) {
		_appController = _AppController;
	}

	public void SetInputBlocked(bool _bBlocked) {
		_bInputBlocked = _bBlocked;
	}

	public bool IsInputBlocked() {
		
		// On game over with the first spin due or a spin pending, input stays blocked while the
		// game-over scene reports it is waiting for the wheel.
		if (_appController.GetSceneController().GetActualScene() == eScenes._eSceneGameOver) {
			if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1 || PlayerPrefs.GetInt("luckyWheel", 0) == 1) {
				if (_appController.GetSceneController().GetGameOverScene().GetWaitForLuckyWheel()) return true;
			}
		}

		// Any running menu animation blocks input, regardless of the explicit flag checked last.
		if (_appController.GetSceneController().GetMenuScene().IsAnimationPlaying()) {
			return true;
		}

		return _bInputBlocked;
	}

	//!!BUTTON CONTROLLER!!
	public void ButtonPressed(tk2dUIItem _item){
		if(IsInputBlocked()) return;

		Button btn = _item.gameObject.GetComponent<Button>();
		if(btn == null) Util.WriteLog(this.GetType().ToString(), "#ButtonPressed", "Missing button script");
		// Plays the button's press with the current sound setting. The sprite swaps below apply
		// only to items that also carry ButtonFuncion or ButtonLevel.
		btn.Pressed(_appController.IsEnableSounds());

		if(_item.GetComponent<ButtonFuncion>()) {
			_item.GetComponent<ButtonFuncion>().ChangeSpritePressed();
		}
		if(_item.GetComponent<ButtonLevel>()) {
			_item.GetComponent<ButtonLevel>().ChangeSpritePressed();
		}
	}

	public void ButtonReleased(tk2dUIItem _item){
		if(IsInputBlocked()) return;

		Button btn = _item.gameObject.GetComponent<Button>();
		if(btn == null) Util.WriteLog(this.GetType().ToString(), "#ButtonPressed", "Missing button script");
		btn.Released(_appController.IsEnableSounds());
		if(_item.GetComponent<ButtonFuncion>()) {
			_item.GetComponent<ButtonFuncion>().ChangeSpriteReleased();
		}
		if(_item.GetComponent<ButtonLevel>()) {
			_item.GetComponent<ButtonLevel>().ChangeSpriteReleased();
		}
	}

	public void ButtonClicked(tk2dUIItem _item){
		if(IsInputBlocked()) return;

		Button btn = _item.gameObject.GetComponent<Button>();
		if(btn == null) Util.WriteLog(this.GetType().ToString(), "#ButtonPressed", "Missing button script");
		btn.Clicked(_appController.IsEnableSounds());
	}

	public void HardwareBackButton(){
		if(IsInputBlocked()) return;

		// Called each frame from AppController.Update. GetKeyDown is true only in the frame Escape
		// goes down, so one press steps back one scene.
		if(Input.GetKeyDown(KeyCode.Escape))
			_appController.GetSceneController().CallPreviousScene();
	}

	public void BackButton(){
		if(IsInputBlocked()) return;

		_appController.GetSceneController().CallPreviousScene();
	}

	public void ButtonPlayMenu(tk2dUIItem _item){
		if(IsInputBlocked()) return;

		_appController.GetSceneController().SetSceneSelectLevels();
	}

	public void ButtonAboutMenu(tk2dUIItem _item){
		if(IsInputBlocked()) return;

		_appController.GetSceneController().SetSceneAbout();
	}

	public void ButtonInstMenu(tk2dUIItem _item) {
		if(IsInputBlocked()) return;

		_appController.GetSceneController().SetSceneInstruction();
	}

	public void ButtonSwitchMusic(tk2dUIItem _item) {
		if (IsInputBlocked()) return;

		// The value SwitchMusic returns picks the music button's sprite, keeping the icon in step
		// with the new setting.
		_item.GetComponent<ButtonFuncion>().ChangeButtonMusicSprite(_appController.GetMusicController().SwitchMusic());
	}

	public void ButtonSelectLevel (tk2dUIItem _item) {
		if(IsInputBlocked()) return;

		// A locked level ignores the tap and leaves TmpData unchanged.
		if (!_item.GetComponent<ButtonLevel>().IsUnlocked()) return;

    	TmpData._iLevelId  = _item.GetComponent<ButtonLevel>().GetLevelNum();

		// The path is built from the level number, e.g. level 7 gives "Stage_00/levels7".
		// ButtonPlaySelectedLevel reuses this stored path, and the next-level step rebuilds it in
		// the same form.
		TmpData._sLevelPath = "Stage_00/levels" + TmpData._iLevelId;

		_appController.GetMusicController().PlayGame();
		_appController.GetSceneController().SetSceneGame(TmpData._sLevelPath, false);
	}

	public void ButtonPlaySelectedLevel(tk2dUIItem _item) {
		if(IsInputBlocked()) return;

		_appController.GetMusicController().PlayGame();
		_appController.GetSceneController().SetSceneGame(TmpData._sLevelPath, false);
	}

	public void ButtonHideLevelGoals () {
		if(IsInputBlocked()) return;

		_appController.GetSceneController().HideSceneLevelGoals();
	}

	public void ButtonPauseRestart() {
		if (IsInputBlocked()) return;

		// Records which action the confirmation window is for; ButtonPauseConfirmYes reads it back
		// with IsRestart.
		_appController.GetSceneController().GetGamePauseScene().SetRestart(true);
		_appController.GetSceneController().GetGamePauseScene().ShowConfirmationWindow();
	}

	public void ButtonPauseSelectLevel() {
		if (IsInputBlocked()) return;

		_appController.GetSceneController().GetGamePauseScene().SetRestart(false);
		_appController.GetSceneController().GetGamePauseScene().ShowConfirmationWindow();
	}

	public void ButtonPauseConfirmYes() {
		if (IsInputBlocked()) return;

		// Restart keeps the current level; the other choice frees the game and returns home with
		// menu music.
		if (_appController.GetSceneController().GetGamePauseScene().IsRestart()) {
			_appController.GetSceneController()._scenes._goSceneGame.SetActive(true);
			_appController.GetSceneController().SetSceneGameRestart (true);
		}
		else {
			_appController.GetSceneController().FreeGame();
			_appController.GetMusicController().PlayMenu();
			_appController.GetSceneController().SetSceneHomeFromGame();
		}
	}

	public void ButtonPauseConfirmNo() {
		if (IsInputBlocked()) return;

		_appController.GetSceneController().GetGamePauseScene().HideConfirmationWindow();
	}

	public void ButtonsInstPause() {
		if(IsInputBlocked()) return;

		_appController.GetSceneController().SetSceneInstruction();
	}

	public void ButtonNextOrRestart() {
		if(IsInputBlocked()) return;

		_appController.GetMusicController().PlayGame();
		// A won level that is not the last one advances. E.g. winning level 5 of 20 frees the
		// game, sets id 6 and path "Stage_00/levels6", and loads it with true. Winning the last
		// level (id equal to the total) or losing replays the current level.
		if(_appController.GetSceneController().IsLevelWin()) {
			if(TmpData._iLevelId < TmpData._iTotalLevels) {
				_appController.GetSceneController().FreeGame();
				TmpData._iLevelId++;
				TmpData._sLevelPath = "Stage_00/levels" + TmpData._iLevelId;
				_appController.GetMusicController().PlayGame();
				_appController.GetSceneController().SetSceneGame(TmpData._sLevelPath, true);
			}
			else {
				_appController.GetSceneController().SetSceneGameRestart (false);
			}
		}
		else{
			_appController.GetSceneController().SetSceneGameRestart (false);
		}
	}

	public void ButtonHomeOrRestart() {
		if(IsInputBlocked()) return;

		// After a win this replays the level with game music; after a loss it frees the game and
		// returns home with menu music.
		if(_appController.GetSceneController().IsLevelWin()) {
			_appController.GetMusicController().PlayGame();
			_appController.GetSceneController().SetSceneGameRestart (false);
		}
		else{
			_appController.GetMusicController().PlayMenu();
			_appController.GetSceneController().FreeGame();
			_appController.GetSceneController().SetSceneHomeFromGame();
		}
	}

	public void ButtonQuitGame() {
		if (IsInputBlocked()) return;

		_appController.QuitApplication();
	}

	public void ButtonShowQuit() {
		if (IsInputBlocked()) return;
		_appController.GetSceneController().GetMenuScene().ShowQuit();
	}

	public void ButtonHideQuit() {
		if (IsInputBlocked()) return;
		_appController.GetSceneController().GetMenuScene().HideQuit();
	}

	/// <summary>
	/// Not guarded by IsInputBlocked, so it responds even while other input is blocked. The same
	/// holds for the wheel, bonus and rate handlers below.
	/// </summary>
	public void ButtonHideReward() {
		_appController.GetSceneController().GetGameOverScene().HideReward();
	}

	public void ButtonSpinWheel() {
		_appController.GetSceneController().GetLuckyWheelScene().SpinWheel();
	}

	public void BtnBonusMove() {
		// Forwards straight to the game scene script exposed as a public field on
		// ScenesController.
		_appController.GetSceneController()._scrSceneGame.BtnBonusMove();
	}

	public void BtnBonusDestroy() {
		_appController.GetSceneController()._scrSceneGame.BtnBonusDestroy();
	}

	public void BtnBonusRandom() {
		_appController.GetSceneController()._scrSceneGame.BtnBonusRandom();
	}

	public void BtnLuckyWheel() {
		if (IsInputBlocked()) return;

		// Opens the wheel only when a spin is pending in the daily phase (luckyWheel 1,
		// firstLuckyWheel 2); otherwise the tap does nothing.
		if (PlayerPrefs.GetInt("luckyWheel", 0) == 1 && PlayerPrefs.GetInt("firstLuckyWheel", 0) == 2) _appController.GetSceneController().SetSceneLuckyWheel();
	}

	public void ButtonRate(tk2dUIItem _item) {
		_appController.GetSceneController().GetGameOverScene().Rate(_item);
	}

	public void ButtonRateHide() {
		_appController.GetSceneController().GetGameOverScene().RateHide(false);
	}
}
