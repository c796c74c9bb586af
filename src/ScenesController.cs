using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lean.Touch;

/// <summary>
/// Structure of all application scenes
/// </summary>
[System.Serializable]
public class ApplicationScenes
{
	[Header("Application Scenes")]
	public GameObject 		_goSceneMenu = null;
	public GameObject 		_goSceneSelectLevel = null;
	public GameObject 		_goSceneGame = null;
	public GameObject 		_goSceneGamePause = null;
	public GameObject 		_goSceneGameOver= null;
	public GameObject 		_goSceneInstruction = null;
	public GameObject 		_goSceneAbout = null;
	public GameObject 		_goSceneLevel = null;
    public GameObject       _goSceneLuckyWheel = null;
}

public class ScenesController : MonoBehaviour
{
	// all supported scenes in the project
	public ApplicationScenes		_scenes;

	[Header("Actual showed scene")]
	public eScenes				    _eActualScene;

	// static function references 
	private AppController 			_appController;

	private Scene					_scrSceneActual;


	// scene references
	private SceneMenu				_scrSceneMenu;
	private SceneSelectLevel		_scrSceneSelectLevel;

	public SceneGame				_scrSceneGame;

	private SceneGamePause			_scrSceneGamePause;
	private SceneGameOver			_scrSceneGameOver;
	private SceneInstruction		_scrSceneInstruction;
	private SceneAbout				_scrSceneAbout;
	private SceneLevel 				_scrSceneLevel;
	private SceneLuckyWheel			_scrSceneLuckyWheel;

	public bool						_bSceneGame = false;

	#region camera transitioning
	bool							gameTransition;
	float							gameTransitionTimer;
	bool 							cameraUp = true;
    float 							lerpToPosition;
    float 							lerpTimer;
    float                   		lerpDuration = 5f;
    bool                    		lerping = false;
	Color							c;
	float 							glowIntensity;
	#endregion

	Scene                   _oldScene;

	bool                    menuShown = false;

	// Use this for initialization
	public void Init( AppController _AppController )
	{
		// get reference to main app script
		_appController 			= _AppController;

		// init all variables in this class
		initVars( );

		// init all game components like scenes, particles and actions
		initComponents( );

		// init all scenes and his components
		initScenes( );

		// deactivate all scenes
		deactivateScene( );
	}

	// init all variables - initialize view of image items
	private void initVars( )
	{
		_scrSceneActual				= null;

		// set actual scene
		setScene( eScenes._eSceneEmpty );
	}

	// init all components - all scenes and his components
	private void initComponents( )
	{
		// get references to all scripts
		_scrSceneMenu 				= _scenes._goSceneMenu.GetComponent<SceneMenu>( );
		_scrSceneSelectLevel		= _scenes._goSceneSelectLevel.GetComponent<SceneSelectLevel>( );

		_scrSceneGame				= _scenes._goSceneGame.GetComponent<SceneGame>( );

		_scrSceneGamePause 			= _scenes._goSceneGamePause.GetComponent<SceneGamePause>( );
		_scrSceneGameOver 			= _scenes._goSceneGameOver.GetComponent<SceneGameOver>( );
		_scrSceneInstruction 		= _scenes._goSceneInstruction.GetComponent<SceneInstruction>( );
		_scrSceneAbout 				= _scenes._goSceneAbout.GetComponent<SceneAbout>( );
		_scrSceneLevel 				= _scenes._goSceneLevel.GetComponent<SceneLevel>( );
		_scrSceneLuckyWheel			= _scenes._goSceneLuckyWheel.GetComponent<SceneLuckyWheel>();
	}

	// init all game scenes
	private void initScenes( )
	{
		// init all game scenes
		_scrSceneMenu.Init( _appController );
		_scrSceneSelectLevel.Init( _appController );
		_scrSceneGame.Init( _appController );
		_scrSceneGamePause.Init( _appController );
		_scrSceneGameOver.Init( _appController );
		_scrSceneInstruction.Init( _appController );
		_scrSceneAbout.Init( _appController );
		_scrSceneLevel.Init ( _appController );
		_scrSceneLuckyWheel.Init ( _appController );
	}

	// deactivate all scene
	private void deactivateScene()
	{
		// deactivate all stage components
		_scrSceneMenu.Deactivate();
		_scrSceneSelectLevel.Deactivate();
		_scrSceneGame.Deactivate();
		_scrSceneGamePause.Deactivate ();
		_scrSceneGameOver.Deactivate ();
		_scrSceneInstruction.Deactivate();
		_scrSceneAbout.Deactivate();
		_scrSceneLevel.Deactivate ();
		_scrSceneLuckyWheel.Deactivate ();
	}

	protected virtual void OnEnable()
	{
		LeanTouch.OnFingerSwipe += OnFingerSwipe;
		LeanTouch.OnFingerTap += OnFingerTap;
	}

	/// <summary>
	/// This is called when a FingerSwipe event has been detected.
	/// </summary>
	public void OnFingerSwipe(LeanFinger finger)
	{
	}

	/// <summary>
	/// This is called when a FingerTap event has been detected.
	/// </summary>
	public void OnFingerTap(LeanFinger finger)
	{
        if (GetActualScene () == eScenes._eSceneLuckyWheel &&  
            LeanTouch.GetFingers().Count == 1 && _appController.GetSceneController().GetLuckyWheelScene().GetCloseWheel())
            {
                _appController.GetSceneController().GetLuckyWheelScene().SetCloseWheel(false);
				if(_oldScene == _scrSceneGameOver)
				{
					SetActualScene( eScenes._eSceneSelectLevel, _scrSceneSelectLevel, _scrSceneActual);
				}
				else
				{
					SetActualScene( eScenes._eSceneMenu, _scrSceneMenu, _scrSceneActual);
				}
                _appController.GetSceneController().GetLuckyWheelScene()._components._goWinWindow.transform.localScale = Vector3.zero;
            }
	}

	protected virtual void OnDisable()
	{
		LeanTouch.OnFingerSwipe -= OnFingerSwipe;
		LeanTouch.OnFingerTap -= OnFingerTap;
	}

    IEnumerator ResetTimeScale ()
    {
        yield return new WaitWhile(() => _appController.GetSceneController().GetMenuScene().IsAnimationPlaying() == true);

        _appController.GetSceneController().GetMenuScene().StopAudio();
        Time.timeScale = 1f;
    }
    #region scene controller methods

    // set new actual scene - Menu
    public void SetSceneHome()
	{
		SetActualScene( eScenes._eSceneMenu, _scrSceneMenu, null);
	}

    public void SetSceneLuckyWheelStart()
    {
        SetActualScene(eScenes._eSceneLuckyWheel, _scrSceneLuckyWheel, null);
    }

	// set new actual scene - Select Level
	public void SetSceneHomeFromGame()
	{
        FreeGame();
        _scrSceneGame.gameObject.SetActive(false);
        SetActualScene(eScenes._eSceneSelectLevel, _scrSceneSelectLevel, _scrSceneActual);
        SetSceneGame(false); 
    }

	// set new actual scene - About
	public void SetSceneAbout()
	{
		SetActualScene( eScenes._eSceneAbout, _scrSceneAbout, _scrSceneActual);
	}

	// set new actual scene - Instruction
	public void SetSceneInstruction()
	{
		SetActualScene( eScenes._eSceneInstruction, _scrSceneInstruction, _scrSceneActual);
	}

    public void SetSceneLuckyWheel()
    {
        _appController.GetMusicController().PlayMenu();

        SetActualScene(eScenes._eSceneLuckyWheel, _scrSceneLuckyWheel, _scrSceneActual);
    }

	// set new actual scene - Select Level
	public void SetSceneSelectLevels()
	{
		SetActualScene( eScenes._eSceneSelectLevel, _scrSceneSelectLevel , _scrSceneActual);
	}

	// set new actual scene - Level
	public void SetSceneLevel(int _iSelectedLevel )
	{
		// set selected level - all informations about the level
		_scrSceneLevel.SetViewLevel( _iSelectedLevel );

		SetActualScene( eScenes._eSceneLevel, _scrSceneLevel, _scrSceneActual);
	}

	// set new actual scene - Game
	public void SetSceneGame( string _sLevelPath, bool next )
	{
		SetActualScene( eScenes._eSceneGame, _scrSceneGame, _scrSceneActual);

		// init variables in game - start game
		_scrSceneGame.StartGame( _sLevelPath, next );
	}

	IEnumerator StartGameDelay(string _sLevelPath, bool next)
	{
		yield return new WaitForSeconds(1.0f);
		_scrSceneGame.StartGame( _sLevelPath, next ); 
	}

	// set new actual scene - Game
	public void SetSceneGameRestart(bool pauseRestart)
	{

		SetActualScene( eScenes._eSceneGame, _scrSceneGame, _scrSceneActual);

		// init variables in game - start game
		_scrSceneGame.RestartGame(pauseRestart);
	}

	// set new actual scene - Pause Game
	public void SetSceneGamePause()
	{
		if( _eActualScene == eScenes._eSceneGame )
		{
			SetSceneGame(true);
		}
		else
		{
			SetSceneGame(false); 
		}

		SetActualScene( eScenes._eSceneGamePause, _scrSceneGamePause, _scrSceneActual);
	}

	// set new actual scene - Game Over
	public void SetSceneGameOver( eGameMode _eMode, bool _bWin, int _iEarnedScore, int _iEarnedStars, int movesCounter, int scoreBeforeHappy )
	{
		_appController.GetMusicController().PlayResult();
		SetSceneGame(false);

		_scrSceneGameOver.SetGameOverProperties( _eMode, _bWin, _iEarnedScore, _iEarnedStars, movesCounter, scoreBeforeHappy );

		SetActualScene( eScenes._eSceneGameOver, _scrSceneGameOver, _scrSceneGame);
	}

	public void HideSceneLevelGoals()
	{
		_scrSceneGame.HideGoal();
	}

	public bool IsLevelWin()
	{
		return _scrSceneGameOver.IsWinLevel();
	}

	void SetPositions(float x)
    {
        _scrSceneGame.SetPositions(x);
        _scrSceneGamePause.SetPositions(x);
        _scrSceneGameOver.SetPositions(x);
        _scrSceneInstruction.SetPositions(x);
        _scrSceneAbout.SetPositions(x);
        _scrSceneLevel.SetPositions(x);
		_scrSceneLuckyWheel.SetPositions(x);
    }

	void Update()
	{

        if (lerping)
        {
			if (lerpTimer < lerpDuration)
			{
                if(Time.deltaTime > Mathf.Abs(Camera.main.transform.localPosition.y - lerpToPosition))
                {
                    lerpTimer += Mathf.Abs(Camera.main.transform.localPosition.y - lerpToPosition);
                }
                else
                {
					lerpTimer += Time.deltaTime;
                }
               
					float t = lerpTimer / lerpDuration;
					// Smootherstep
					t = t * t * t * (t * (6f * t - 15f) + 10f);
					Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, new Vector3(0, lerpToPosition, Camera.main.transform.localPosition.z), t); 
            }
			else
			{
                lerping = false;
			}
		}

		if(gameTransition)
		{
			gameTransitionTimer += Time.deltaTime;
			if(gameTransitionTimer <= 1.0f)
			{
				float t = gameTransitionTimer;
				if (t > 1f)
					t = 1f;

				// Smootherstep
				t = t * t * t * (t * (6f * t - 15f) + 10f);
				_appController._components._goMainCamera.GetComponent<ScreenTransitionImageEffect>().maskValue = t;
			}
			else if(gameTransitionTimer >= 1.4f)
			{
				float t = gameTransitionTimer - 1.4f;
				if (t > 1f)
				{
					t = 1f;
					gameTransition = false;
				}
				// Smootherstep
				t = t * t * t * (t * (6f * t - 15f) + 10f);
				t = 1 - t;

				_appController._components._goMainCamera.GetComponent<ScreenTransitionImageEffect>().maskValue = t;
			}
		}
	}

	IEnumerator cameraTransition(Scene oldScene, Scene newScene)
	{
        if (oldScene == _scrSceneLuckyWheel && newScene == _scrSceneMenu)
        {
            yield return new WaitForSeconds(oldScene.GetHideTime() + 0.2f);
        }
        else if (oldScene == _scrSceneLuckyWheel && newScene == _scrSceneSelectLevel)
        {
            yield return new WaitForSeconds(oldScene.GetHideTime() + 0.5f);
        }
		else if(oldScene == _scrSceneGamePause && newScene == _scrSceneSelectLevel)
		{
			yield return new WaitForSeconds(1f);
		}
        else
        {
            yield return new WaitForSeconds(oldScene.GetHideTime());
        }
		

		if(oldScene != null)
		{
			if(newScene == _scrSceneMenu | newScene == _scrSceneGame | newScene == _scrSceneGamePause | newScene == _scrSceneGameOver | newScene == _scrSceneLevel | newScene == _scrSceneLuckyWheel | newScene == _scrSceneInstruction | newScene == _scrSceneAbout)
			{
				if(!menuShown)
				{
                    _appController.GetSceneController().GetMenuScene().PlayMenuParticles();
                    menuShown = true;
				}
                _appController.GetSceneController().GetLuckyWheelScene().PlayParticles();

                if(!cameraUp)
				{
                    if(lerpToPosition != 0)
                    {
                    	lerpToPosition = 0;
                    	lerping = true;
				    	lerpTimer = 0;
                    }
                    
                    cameraUp = true;
				}
			}
			else if(newScene == _scrSceneSelectLevel)
			{
				if(cameraUp)
				{
                    if(lerpToPosition != -19f)
                    {
                    	lerpToPosition = -19f;
                        lerping = true;
                        lerpTimer = 0;
                    }

					cameraUp = false;
				}
			}
		}
	}

	/// <summary>
	/// Sets the new actual scene.
	/// </summary>
	/// <param name="_eScene">E scene.</param>
	public void SetActualScene( eScenes _eScene, Scene _scrNewScene, Scene _scrOldScene)
	{
		_oldScene = _scrOldScene;

		_appController.GetButtonController().SetInputBlocked( true );
		float timeToSet = 0f;

        if (_scrOldScene != null && _eScene == eScenes._eSceneGamePause && _scrOldScene.name.Equals("2.SceneGame"))
		{
            _scrSceneGame.GamePause();
            _eActualScene = _eScene;
            _scrSceneActual = _scrNewScene;

			if(_scrOldScene != null)
			{
                _scrSceneActual.Show();
                StartCoroutine(_appController.PauseInput(timeToSet + _scrSceneActual.GetShowTime()));
            }
		}
        else if (_scrOldScene != null && _eScene == eScenes._eSceneGame && _scrOldScene.name.Equals("3.SceneGamePause"))
        {
            _eActualScene = _eScene;
            if (_scrOldScene != null)
            {
                timeToSet = _scrOldScene.GetHideTime();
                _appController.GetSceneController()._scrSceneGamePause.SetMaskShown(false);
                StartCoroutine(_scrOldScene.HideWithDelay(0.2f, _scrSceneGame));
            }

            _scrSceneActual = _scrNewScene;


            _appController.GetButtonController().SetInputBlocked(false);

        }
		else
		{
			_eActualScene			= _eScene;

			// hide the old scene
			if(_scrOldScene != null)
			{
				if(_scrOldScene == _scrSceneMenu)
				{
					timeToSet = _scrOldScene.GetHideTime();
					_scrOldScene.HideAndDeactivate();
				}
                else if(_scrOldScene == _scrSceneGameOver && _scrNewScene == _scrSceneSelectLevel)
                {
                    timeToSet = _scrOldScene.GetHideTime();
                    _scrOldScene.HideAndDeactivate();
                }
                else if(_scrOldScene == _scrSceneLuckyWheel)
                {
                    timeToSet = _scrOldScene.GetHideTime() + 0.5f;
					_scrOldScene.HideWithDelay(timeToSet);
				}
				else
				{
                    timeToSet = _scrOldScene.GetHideTime();
					_scrOldScene.HideAndDeactivate();
				}
			}

			_scrSceneActual			= _scrNewScene;

			if(_scrOldScene != null)
			{
				lerpDuration = 5f;
				
				if(((_scrOldScene == _scrSceneSelectLevel && _scrSceneActual == _scrSceneGame) || (_scrOldScene == _scrSceneGamePause && _scrSceneActual == _scrSceneSelectLevel) || (_scrOldScene == _scrSceneGameOver && _scrSceneActual == _scrSceneSelectLevel) || _scrOldScene == _scrSceneLuckyWheel))
				{
					gameTransition = false;
					gameTransitionTimer = 0;
					lerpDuration = 1.5f;
				}

				if (_scrSceneActual == _scrSceneLuckyWheel)
                {
                    StartCoroutine(_appController.GetSceneController().GetLuckyWheelScene().PlayEnterAudio(timeToSet));
                }

                if (_scrSceneActual == _scrSceneMenu)
                {
					_scrSceneActual.ShowWithDelay(timeToSet);
					StartCoroutine(_appController.PauseInput(timeToSet + _scrSceneActual.GetShowTime()));
				}
				
                if (_scrSceneActual != _scrSceneMenu)
                {
                    if (_scrSceneActual == _scrSceneGameOver)
                    {
                        _scrSceneActual.ShowWithDelay(timeToSet);
                    }
                    else
                    {
                        _scrSceneActual.ShowWithDelay(timeToSet);
                    }
                    if (_scrSceneActual == _scrSceneLuckyWheel && _scrOldScene == _scrSceneMenu)
                    {
                        StartCoroutine(_appController.PauseInput(timeToSet + _scrSceneActual.GetShowTime()));
                    }
                    else
                    {
                        StartCoroutine(_appController.PauseInput(timeToSet + _scrSceneActual.GetShowTime()));
                    }
                }
			}
			else
			{
                if (_scrSceneActual == _scrSceneMenu)
                {
                    _scrSceneActual.ShowWithDelay(timeToSet);
                    menuShown = true;
                }
                else if (_scrSceneActual == _scrSceneLuckyWheel)
                {
                    StartCoroutine(_appController.GetSceneController().GetLuckyWheelScene().PlayEnterAudio(0f));
					_scrSceneActual.ShowWithDelay(timeToSet + 0.5f);
                }
                else
                {
                    _scrSceneActual.Show();
                }

				StartCoroutine(_appController.PauseInput(_scrSceneActual.GetShowTime()));

                _appController.GetSceneController().GetMenuScene().PlayMenuParticles();
                _appController.GetSceneController().GetLuckyWheelScene().PlayParticles();
            }
		}
	}

	private void setPreviousScene()
	{
		if(_eActualScene == eScenes._eSceneGameOver)
		{
			FreeGame ();
		}

		if( _bSceneGame )
		{
			Scene _scrPrevious = getScene( _scrSceneActual.GetScene()  );
			SetActualScene( _scrPrevious == _scrSceneGamePause ? eScenes._eSceneGamePause : _scrSceneActual.GetParentScene(), _scrPrevious, _scrSceneActual );
		}
		else
		{
			if(_eActualScene == eScenes._eSceneGame)
			{
				SetSceneGame(true);
			}
			else if(_eActualScene == eScenes._eSceneGamePause)
			{
                StartCoroutine(ReturnToGame());
            }
			else if(_eActualScene == eScenes._eSceneGameOver)
			{
				_appController.GetMusicController().PlayMenu();
			}


            if(!_scrSceneActual.name.Equals("9.SceneLuckyWheel"))
            {
                SetActualScene(_scrSceneActual.GetParentScene(), getScene(_scrSceneActual.GetScene()), _scrSceneActual);
            }
		}
	}

    IEnumerator ReturnToGame()
    {
        yield return new WaitForSeconds(1.2f);
        _scrSceneGame.gameObject.SetActive(true);
    }

    private Scene getScene( eScenes _scene )
	{
		if( _eActualScene == eScenes._eSceneMenu )
		{
			return _scrSceneMenu;
		}
		else if( _eActualScene == eScenes._eSceneInstruction )
		{
			if( _bSceneGame )
				return _scrSceneGamePause;
			else
				return _scrSceneMenu; 
		}
		else if( _eActualScene == eScenes._eSceneAbout )
		{
			if( _bSceneGame )
				return _scrSceneGamePause;
			else
				return _scrSceneMenu; 
		}
		else if( _eActualScene == eScenes._eSceneSelectLevel )
		{
			return _scrSceneMenu; 
		}
		else if( _eActualScene == eScenes._eSceneGame )
		{
			return _scrSceneGamePause;
		}
		else if( _eActualScene == eScenes._eSceneGamePause )
		{
			return _scrSceneGame;
		}
		else if( _eActualScene == eScenes._eSceneGameOver )
		{
			return _scrSceneSelectLevel;
		}
		else if( _eActualScene == eScenes._eSceneLevel )
		{
			return _scrSceneSelectLevel;
		}

		return _scrSceneMenu;
	}
	
	/// <summary>
	/// Calls the previous scene.
	/// </summary>
	public void CallPreviousScene()
	{
		if( _eActualScene == eScenes._eSceneMenu)
		{
			if( !_appController.GetSceneController().GetMenuScene().IsQuitShown())
			{
				_appController.GetSceneController().GetMenuScene().ShowQuit();
			}
			else
			{
				_appController.GetSceneController().GetMenuScene().HideQuit();
			}
		}
		else
		{
			setPreviousScene();
		}
	}

	/// <summary>
	/// Deactivates the with delay.
	/// </summary>
	/// <returns>The with delay.</returns>
	/// <param name="scene">Scene.</param>
	/// <param name="delay">Delay.</param>
	IEnumerator DeactivateWithDelay(Scene scene, float delay) 
	{
		yield return new WaitForSeconds(delay);
		scene.Deactivate();
	}

	/// <summary>
	/// Activates the with delay.
	/// </summary>
	/// <returns>The with delay.</returns>
	/// <param name="scene">Scene.</param>
	/// <param name="delay">Delay.</param>
	IEnumerator ActivateWithDelay(Scene scene, float delay) 
	{
		yield return new WaitForSeconds(delay);
		scene.Activate();
	}

	/// <summary>
	/// Determines whether this instance is game scene.
	/// </summary>
	/// <returns><c>true</c> if this instance is game scene; otherwise, <c>false</c>.</returns>
	public bool IsGameScene()
	{
		return _eActualScene == eScenes._eSceneGame;
	}

	/// <summary>
	/// Determines whether this instance is game pause.
	/// </summary>
	/// <returns><c>true</c> if this instance is game pause; otherwise, <c>false</c>.</returns>
	public bool IsGamePause()
	{
		return _eActualScene == eScenes._eSceneGamePause;
	}



	#region setters & getters

	private void setScene( eScenes _eNewScene )
	{
		_eActualScene = _eNewScene;
	}

	public eScenes GetActualScene()
	{
		return _eActualScene;
	}

	public SceneMenu GetMenuScene()
	{
		return _scrSceneMenu;
	}

	public SceneSelectLevel GetSelectLevelScene()
	{
		return _scrSceneSelectLevel;
	}

	public SceneLuckyWheel GetLuckyWheelScene()
	{
		return _scrSceneLuckyWheel;
	}

	public SceneGameOver GetGameOverScene()
	{
		return _scrSceneGameOver;
	}

	public SceneGamePause GetGamePauseScene()
	{
		return _scrSceneGamePause;
	}

	public void FreeSceneMemory()
	{
		_scrSceneActual.FreeMemory();
	}

	public void FreeGame()
	{
		_scrSceneGame.FreeMemory();
	}

	private void SetSceneGame( bool _enable )
	{
		_bSceneGame = _enable;
	}

	#endregion
}
#endregion
