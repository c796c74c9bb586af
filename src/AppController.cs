/*
 * Boots the app and runs its per-frame lucky wheel upkeep. Awake fixes screen and frame rate
 * settings. init then looks up ConfigManager and the four controller scripts from
 * inspector-assigned objects, hands three of the controllers this instance, seeds the two lucky
 * wheel PlayerPrefs keys, and after half a second opens either a lucky wheel scene or home. Every
 * frame, Update reads those keys to drive the menu's wheel button, either glowing it when a spin
 * is available or showing a countdown to DailyTimer. It also polls the hardware back key while
 * _bEnableInput holds. Other classes reach configs and controllers through the getters.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class AppComponents {
	[Header("Application Components")]
	public GameObject _goManager;
	public GameObject _goMainCamera;
}

[System.Serializable]
public class Controllers {
	[Header("Application Controllers")]
	public GameObject _goControllerButtons;
	public GameObject _goControllerCamera;
	public GameObject _goControllerMusic;
	public GameObject _goControllerScenes;
}

//----------------------------------------------------
public class AppController : MonoBehaviour {

	/// <summary>
	/// Inspector-assigned objects; initManager and initControllers call GetComponent on them in
	/// Awake, so each must carry the matching script or the cached reference is null.
	/// </summary>
	public AppComponents _components;
	public Controllers _controllers;

	//CONFIG
	private ConfigManager _configManager;

	//VARIABLES
  	private bool _bEnablePremiumBuild;

	//CONTROLS
	private bool _bEnableInput;
	/// <summary>
	/// Cached once in initControllers and handed out by the getters below.
	/// </summary>
	private ButtonsController _scrControllerButtons;
	private CameraController _scrControllerCamera;
	private MusicController _scrControllerMusic;
    private ScenesController _scrControllerScenes;
    private ShakeCamera _scrShakeCamera;
    /// <summary>
    /// Frames left before the wheel block in Update runs again. It is reset to 15 after a run and
    /// counts down otherwise, so while the wheel conditions hold the block runs once every 16
    /// frames.
    /// </summary>
    int skipUpdate = 0;
    private int cur_time;
	/*************************************************
	 * PUBLIC
	 */
	void Awake() {
		Screen.sleepTimeout = 0;
		// NeverSleep keeps the device screen from dimming while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
		init();
	}

	void Update() {
		if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 2 && PlayerPrefs.GetInt("luckyWheel", 0) == 0 && skipUpdate <= 0) {
			
		
			
				System.DateTime _dateTimeNow = System.DateTime.Now;
				System.DateTime _epochStart  = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
				// DateTime subtraction ignores DateTimeKind, so this is local wall-clock time in
				// whole seconds since 1970, the scale DailyTimer is compared against.
				cur_time                     = (int)(_dateTimeNow - _epochStart).TotalSeconds;

				// A stored deadline that has passed makes a spin available: luckyWheel becomes 1,
				// the button glows and its label is cleared. A DailyTimer of 0 counts as unset and
				// falls to the countdown branch.
				if (PlayerPrefs.GetInt("DailyTimer", 0) < cur_time && PlayerPrefs.GetInt("DailyTimer", 0) != 0) {
					PlayerPrefs.SetInt("luckyWheel", 1);
					GetSceneController().GetMenuScene()._components._goBtnLuckyWheelPS.GetComponent<ParticleSystem>().Play();
					GetSceneController().GetMenuScene()._components._goBtnLuckyWheelGlow.SetActive(true);
					GetSceneController().GetMenuScene()._components._goBtnLuckyWheelLabel.GetComponent<TMPro.TextMeshPro>().text = "";
				} else {
					if (GetSceneController().GetMenuScene()._components._goBtnLuckyWheel.activeInHierarchy == false) {
						GetSceneController().GetMenuScene()._components._goBtnLuckyWheel.SetActive(true);
						GetSceneController().GetMenuScene()._components._goBtnLuckyWheelLabel.SetActive(true);
						GetSceneController().GetMenuScene()._components._goBtnLuckyWheelPS.SetActive(true);
					}
					GetSceneController().GetMenuScene()._components._goBtnLuckyWheelPS.GetComponent<ParticleSystem>().Stop();
					GetSceneController().GetMenuScene()._components._goBtnLuckyWheelGlow.SetActive(false);
					// One second is added so the label rounds up; e.g. a deadline 3725 s away
					// gives 3726 s and the label 01:02:06.
					TimeSpan t = TimeSpan.FromSeconds((PlayerPrefs.GetInt("DailyTimer", 0) - cur_time) + 1);

					string _sTmp = "";

					if (t.Hours < 10) {
						_sTmp += "0" + t.Hours + ":";
					} else {
						_sTmp += t.Hours + ":";
					}

					if (t.Minutes < 10) {
						_sTmp += "0" + t.Minutes + ":";
					} else {
						_sTmp += t.Minutes + ":";
					}

					if (t.Seconds < 10) {
						_sTmp += "0" + t.Seconds;
					} else {
						_sTmp += "" + t.Seconds;
					}

					GetSceneController().GetMenuScene()._components._goBtnLuckyWheelLabel.GetComponent<TMPro.TextMeshPro>().text = _sTmp;
				}
				skipUpdate = 15;
			} else {
				skipUpdate--;
			}
		

		// Not throttled: while a spin is pending, this restarts the button's particle system in
		// any frame where it has stopped.
		if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 2 && PlayerPrefs.GetInt("luckyWheel", 0) == 1) {
			if (!GetSceneController().GetMenuScene()._components._goBtnLuckyWheelPS.GetComponent<ParticleSystem>().isPlaying)
				GetSceneController().GetMenuScene()._components._goBtnLuckyWheelPS.GetComponent<ParticleSystem>().Play();
		}

		// _bEnableInput is false only while PauseInput is waiting, which suspends back-key
		// polling.
		if(_bEnableInput){
			_scrControllerButtons.HardwareBackButton();
		}
	}

	//INITIALIZATION
	private void init() {
		initVars();
		initManager();
		initControllers();
        
        // Writes each key back with its current value, defaulting to 0, so both keys exist in
        // PlayerPrefs from the first launch on.
        PlayerPrefs.SetInt("luckyWheel", PlayerPrefs.GetInt("luckyWheel", 0));
        PlayerPrefs.SetInt("firstLuckyWheel", PlayerPrefs.GetInt("firstLuckyWheel", 0));

        StartCoroutine(WaitForShowMenu());
    }

    IEnumerator WaitForShowMenu() {
        yield return new WaitForSeconds(0.50f);

        // A firstLuckyWheel of 1 always opens the wheel start scene. In state 2 that scene opens
        // only when a spin is pending (luckyWheel 1). Any other state lands on home.
        if ((PlayerPrefs.GetInt("luckyWheel", 0) == 1 && PlayerPrefs.GetInt("firstLuckyWheel", 0) == 2) || PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1) _scrControllerScenes.SetSceneLuckyWheelStart();
        else _scrControllerScenes.SetSceneHome();
    }

    private void initVars() {
		_bEnableInput = true;
	}

	private void initManager() {
		_configManager = _components._goManager.GetComponent<ConfigManager>();
		_configManager.Init();
	}

	private void initControllers() {
		_scrControllerButtons 	= _controllers._goControllerButtons.GetComponent<ButtonsController>();
		_scrControllerCamera	= _controllers._goControllerCamera.GetComponent<CameraController>();
		_scrControllerMusic 	= _controllers._goControllerMusic.GetComponent<MusicController>();
		_scrControllerScenes    = _controllers._goControllerScenes.GetComponent<ScenesController>();
        _scrShakeCamera         = _components._goMainCamera.GetComponent<ShakeCamera>();


        _scrControllerButtons.Init(this);
		_scrControllerScenes.Init(this);
		_scrControllerMusic.Init(this);
	}

	//!!PAUSE APP!!
	private void OnApplicationPause(bool _bPause){
		// Going to the background during a game acts like the back button, which still honours the
		// input block.
		if(_bPause && _scrControllerScenes.IsGameScene()) {
			_scrControllerButtons.BackButton();
		}
	}

	public void QuitApplication() {
        Application.Quit();
	}

	/*************************************************
	 * METHODS
	 */
	public void ShakeCamera() {
		_scrShakeCamera.startShake();
	}

	/// <summary>
	/// Turns _bEnableInput off for _fDelay seconds and then back on.
	/// </summary>
	public IEnumerator PauseInput(float _fDelay) {
        _bEnableInput = false;
        yield return new WaitForSeconds(_fDelay);
		_bEnableInput = true;
		// Also clears ButtonsController's own block flag, so the wait ends with both input gates
		// open; callers must run this through StartCoroutine.
		_scrControllerButtons.SetInputBlocked(false);
    }

    public bool IsEnableMusic() {
    	return GetMusicController().IsEnableMusic();
    }

    public bool IsEnableSounds() {
    	return GetMusicController().IsEnableMusic();
    }

	//GETTERS
	public ButtonsController GetButtonController() {
		return _scrControllerButtons;
	}

	public ScenesController GetSceneController() {
		return _scrControllerScenes;
	}

	public MusicController GetMusicController() {
		return _scrControllerMusic;
	}

	public  ConfigManager GetConfigManager() {
		return _configManager;
	}

	public AppConfig GetConfigApp() {
		return _configManager._confApp;
	}

	public LevelConfig GetConfigLevel() {
		return _configManager._confLevel;
	}

	public TextConfig GetConfigTexts() {
		return _configManager._confText;
	}

	public GameConfig GetConfigGame() {
		return _configManager._confGame;
	}

	public  CameraController GetCameraController() {
		return _scrControllerCamera;
	}
}
