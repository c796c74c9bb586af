/*
 * Runs the HUD and rules of one level. StartGame loads the level config, resets the counters,
 * picks the mode from config flags, starts the Game component and shows the goal window; HideGoal
 * closes it and switches the state to play. Each frame Update drains pending score, redraws the
 * star bar and, by state, counts down time, pulses the moves label or marks a loss in red. The
 * Game component reports back through incScore, updateMoves, the update*Count methods and
 * CheckGameOver, which settle stars and final state in setFinalProperty. The state field is
 * static, so all instances share it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SceneGame : Scene
{
    //----------------------------------------------
	// Variables
	//----------------------------------------------
	
	public SceneGameComponents						_components;

	private int										_iActualLevel 		               = 9;
	/// <summary>
	/// Divides pending score in updateScore so it arrives over several frames; resetVar sets it
	/// back to 2.
	/// </summary>
	private int										_iScoreDivisor                     = 2;
	private bool									_bIsEnableControls;
	public bool										_bDownfallObjWasDefined;

	/// <summary>
	/// Guards updateStarbar, which reads _configLevel and is called from Update before any level is
	/// loaded; StartGame sets it and FreeMemory clears it.
	/// </summary>
	private bool 									isInited                           = false;
	
	/// <summary>
	/// Seconds left in time mode. It stays 0 until setGameProperty loads it, so IsTimeUp is already
	/// true before a timed level starts.
	/// </summary>
	private float 									_fTimeToEndLevel                   = 0;
	private float 									_fElapsedTime                      = 0;
	private float 									_fStarDimensionTmpX                = 0;
	private float 									_fStarDimensionX                   = 0;
	
	/// <summary>
	/// Score shown on the label; _iScoreInc holds points given by incScore that have not yet moved
	/// into it.
	/// </summary>
	private int 									_iScore                            = 0;
	private int 									_iScoreInc                         = 0;
	private int 									_iMoves                            = 0;
	private int 									_iBlocks                           = 0;
	private int 									_iEscapers                         = 0;
	private int 									_iDownfalls                        = 0;
	private int 									_iEarnedStars                      = 0;
	/// <summary>
	/// Moves between downfall triggers, set only in downfall mode as moves divided by downfalls.
	/// </summary>
	private int 									_iStepsPerDownfall                 = 0;
	private int 									_iBonusMove;
	private int 									_iBonusDestroy;
	private int 									_iBonusRandom;
	
	private eGameMode								_eGameMode = eGameMode.undef;
	/// <summary>
	/// Static, so it is shared by every SceneGame and exposed through getGameState; initComponents
	/// and resetVar both put it back to init.
	/// </summary>
	private static GameState						_eGameState = GameState.init;
	
	private Animation 								_animScore;
	private Animation 								_animMoves;
	private Animation 								_animGoal;
	
	private TextMeshPro 							_fntScore;
	private TextMeshPro 							_fntMoves;
	private TextMeshPro 							_fntTime;
	
	private TextMeshPro 							_fntBlockMoves;
	private TextMeshPro 							_fntBlockBlcks;
	private TextMeshPro 							_fntDownfallDfs;
	private TextMeshPro 							_fntDownfallMoves;
	private TextMeshPro 							_fntEscapeEscprs;
	private TextMeshPro 							_fntEscapeEscprsMoves;

	private TextMeshPro								_fntBonusDestroy;
	private TextMeshPro								_fntBonusMove;
	private TextMeshPro								_fntBonusRandom;

	private TextMeshPro								_fntLevel;

	public SoundGameInfo							_sounds;
	private ParticleSystem							_psMovesEffect;
	private tk2dTiledSprite 						_tk2dStarSprite;
	private tk2dClippedSprite 						_tk2dProgressSprite;
	private tk2dSprite 								_tk2dStar1;
	private tk2dSprite 								_tk2dStar2;
	private tk2dSprite 								_tk2dStar3;
	
	private ConfigManager							_configManager;
	private LevelConfig 							_configLevel;
	private Animation 								_animTop;
	
	private WindowTutorialController				_rulesController;
	private WindowGoalController					_goalsController;

	[HideInInspector]
	public Game										_scrGame;
	private UniversalAVComponents					_scrUnvGameArea;
	private UniversalAVComponents					_scrUnvTopBar;
	private ButtonFuncion							_scrBtnDestroy;
	private ButtonFuncion							_scrBtnAddMove;
	private ButtonFuncion							_scrBtnRandom;
	
	/// <summary>
	/// Each flag lets its star's animation play once, when its threshold is first reached; resetVar
	/// and OnDisable clear them.
	/// </summary>
	private bool 									bStarAnim1;
	private bool 									bStarAnim2;
	private bool 									bStarAnim3;
	private Color 									c;
	/// <summary>
	/// Accumulates frame time for the low-moves and last-seconds color pulse; in time mode it also
	/// paces the tick sound. stopMovesEffect zeroes it.
	/// </summary>
	private float 									pingPongMoves;
	/// <summary>
	/// Moves used when the level ended, captured by the first setFinalProperty call and passed to
	/// the game-over scene.
	/// </summary>
	public int										movesCounter						= 0;
	/// <summary>
	/// Score at the moment a happy state began, passed to the game-over scene next to the final
	/// score.
	/// </summary>
	public int										scoreBeforeHappy					= 0;

	/// <summary>
	/// Set once a win or loss has been reported, so later setFinalProperty calls don't report
	/// again; resetVar clears it.
	/// </summary>
	private bool 									bGameOverProperties;
	/// <summary>
	/// True once any final state is set; the bonus buttons ignore presses while it holds.
	/// </summary>
	private bool 									blockBoosters = false;


    //----------------------------------------------
    // Public functions
    //----------------------------------------------

    public override void Init(AppController _controller)
	{
		// base.Init must run first because it creates the element list that initscripts registers
		// into; initComponents fetches the scripts that initscripts then initializes, so that
		// order matters too.
		base.Init(_controller);
		
		initVars();
		initComponents();
		initscripts();

		SetBonuses();
		SetBonusTexts();
	}

	private void initVars()
	{
		SetReverseAnimation(false);
		// Fixed show and hide times; the base class's AutoSet delay passes are not used here.
		SetShowTime(0.2f);
		SetHideTime(0.2f);
	}
	
	private void initComponents()
	{
		// The Game component is taken from this same GameObject.
		_scrGame = GetComponent<Game>();
		
		_configManager = _appController.GetConfigManager();
		
		_eGameMode = eGameMode.undef;
		// Resets the static state shared with any other instance.
		_eGameState = GameState.init;
		
		_components._goPauseBtn.GetComponent<ButtonFuncion>().Init();
		
		_animTop = _components._goGameTopBar.GetComponent<Animation>();
		
		_goalsController = _components._goWinGoal.GetComponent<WindowGoalController>();
		_rulesController = _components._goWinRules.GetComponent<WindowTutorialController>();

		_fntScore = _components._goScore.GetComponent<TextMeshPro>();
		_fntScore.text = string.Empty + _iScore;
		
		_fntMoves = _components._goModeLblMoves.GetComponent<TextMeshPro>();
		_fntTime = _components._goModeLblTime.GetComponent<TextMeshPro>();
		
		_fntBlockMoves = _components._goModeLblBlocksMoves.GetComponent<TextMeshPro>();
		_fntBlockBlcks = _components._goModeLblBlocksBlocks.GetComponent<TextMeshPro>();
		_fntDownfallDfs = _components._goModeLblDownfallFalls.GetComponent<TextMeshPro>();
		_fntDownfallMoves = _components._goModeLblDownfallMoves.GetComponent<TextMeshPro>();
		_fntEscapeEscprs = _components._goModeLblEscapeEscp.GetComponent<TextMeshPro>();
		_fntEscapeEscprsMoves = _components._goModeLblEscapelMoves.GetComponent<TextMeshPro>();

		_fntBonusDestroy = _components._goBonusDestroyLabel.GetComponent<TextMeshPro>();
		_fntBonusMove = _components._goBonusMoveLabel.GetComponent<TextMeshPro>();
		_fntBonusRandom = _components._goBonusRandomLabel.GetComponent<TextMeshPro>();

		_fntLevel = _components._goLevel.GetComponent<TextMeshPro>();


		// The score animation sits on the label's parent, not on the label itself.
		_animScore = _components._goScore.transform.parent.GetComponent<Animation>();
		
		_psMovesEffect = _components._goMoveLess.GetComponent<ParticleSystem>();
		
		_tk2dStarSprite = _components._goStarBar.GetComponent<tk2dTiledSprite>();
		
		_tk2dProgressSprite = _components._goProgressBar.GetComponent<tk2dClippedSprite>();
		
		_tk2dStar1 = _components._goStar1.GetComponent<tk2dSprite>();
		_tk2dStar2 = _components._goStar2.GetComponent<tk2dSprite>();
		_tk2dStar3 = _components._goStar3.GetComponent<tk2dSprite>();
		
		_scrUnvGameArea = _components._goUnvGameArea.GetComponent<UniversalAVComponents>();
		_scrUnvTopBar = _components._goUnvTopArea.GetComponent<UniversalAVComponents>();

		_scrBtnDestroy = _components._goBonusDestroy.GetComponent<ButtonFuncion>();
		_scrBtnAddMove = _components._goBonusMove.GetComponent<ButtonFuncion>();
		_scrBtnRandom = _components._goBonusRandom.GetComponent<ButtonFuncion>();

		// Star glows start collapsed; resetVar and OnDisable collapse them again.
		_components._goGlow1.transform.localScale = Vector3.zero;
		_components._goGlow2.transform.localScale = Vector3.zero;
		_components._goGlow3.transform.localScale = Vector3.zero;
	}
	
	private void initscripts()
	{
		_scrBtnDestroy.Init();
		_scrBtnAddMove.Init();
		_scrBtnRandom.Init();

		_scrUnvTopBar.Init();
		_scrUnvGameArea.Init();
		
		_goalsController.init();
		_rulesController.init();
		
		// Only the top bar and game area are registered, so ShowAllElements and HideAllElements
		// animate just these two, top bar first.
		RegisterAnimationElement(_scrUnvTopBar);
		RegisterAnimationElement(_scrUnvGameArea);
	}
	
	public void StartGame(string _sLevelPath, bool next)
	{
		// Loaded before setGameProperty and the star placement below, which both read
		// _configLevel.
		_configLevel = _appController.GetConfigManager().loadLevelWithPath(_sLevelPath, false);
		
		resetVar();
		setGameProperty();

		// The game area is at full scale only while the Game component starts the level, then
		// collapsed to zero until ShowGame shows it.
		_scrUnvGameArea.transform.localScale = Vector3.one;
		_scrGame.startGame(_sLevelPath, this);
		_scrUnvGameArea.transform.localScale = Vector3.zero;
		
		// The next flag becomes the goal window's last argument; the third argument is false here
		// and true on restart.
		if (next)
			_goalsController.Show(_configManager, _scrGame.getLevelProp(), false, true);
		else
			_goalsController.Show(_configManager, _scrGame.getLevelProp(), false, false);

		// Star markers go back to x 0, then move along the bar by 5.95 times their threshold's
		// share of the maximum score; with minimum 1000 and maximum 4000 the first star moves
		// 1.4875. The float casts keep the ratio from truncating to zero. The third star is not
		// moved.
		_components._goStar1.transform.localPosition = new Vector3(0, _components._goStar1.transform.localPosition.y, _components._goStar1.transform.localPosition.z);
		_components._goStar2.transform.localPosition = new Vector3(0, _components._goStar2.transform.localPosition.y, _components._goStar2.transform.localPosition.z);
		
		_components._goStar1.transform.Translate(5.95f * ((float)_configLevel._iScoreMinimum / (float)_configLevel._iScoreMaximum), 0, 0);
		_components._goStar2.transform.Translate(5.95f * ((float)_configLevel._iScoreMedium / (float)_configLevel._iScoreMaximum), 0, 0);
		
		_fntLevel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_LEVEL) + " " + TmpData._iLevelId;
		
		_bIsEnableControls              = true;
		// From here updateStarbar runs on every frame.
		isInited                        = true;

		// Closes the goal window after 4.7 seconds unless HideGoal runs sooner; HideGoal stops
		// this coroutine along with every other one on this component.
		StartCoroutine(HideGoalAfterTime(4.7f));
	}

	IEnumerator HideGoalAfterTime(float delay)
    {
		yield return new WaitForSeconds(delay);
		HideGoal();
	}
	
	/// <summary>
	/// Resets counters and mode like StartGame, but keeps the loaded _configLevel and restarts the
	/// Game component instead of loading a level.
	/// </summary>
	public void RestartGame(bool pauseRestart)
	{
		resetVar();
		setGameProperty();

		_scrUnvGameArea.transform.localScale = Vector3.one;
		_scrGame.restart();
		_scrUnvGameArea.transform.localScale = Vector3.zero;

		// The pause button returns to the same position OnDisable gives it.
		_components._goPauseBtn.transform.position = new Vector3(6, 0, -1);

		// After a restart from pause the game area is shown at once and the goal closes after 2.5
		// seconds; otherwise only controls come back on and the goal closes after 3 seconds.
		if (pauseRestart)
        {
			_goalsController.Show(_configManager, _scrGame.getLevelProp(), true, false);
			ShowGame();
			StartCoroutine(HideGoalAfterTime(2.5f));
		}
		else
        {
			_goalsController.Show(_configManager, _scrGame.getLevelProp(), true, true);
			_bIsEnableControls = true;
			StartCoroutine(HideGoalAfterTime(3f));
		}
	}
	
	public void ShowGame()
	{
		// ShowGame and WaitShowGame both turn controls on before animating the game area in.
		_bIsEnableControls = true;
		_scrUnvGameArea.Show();
	}

	public void ShowGameWithDelay(float delay)
	{
		StartCoroutine(WaitShowGame(delay));
	}
	
	public IEnumerator WaitShowGame(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		_bIsEnableControls = true;
		_scrUnvGameArea.Show();
	}
	
	public void HideForceGame()
	{
		// Hides at once with no animation: controls off, game area scaled to zero, top bar and
		// pause button moved to fixed positions.
		_bIsEnableControls = false;
		
		_scrUnvGameArea.transform.localScale = Vector3.zero;
		_scrUnvTopBar.transform.position = new Vector3(0, 6, -3);
		
		_components._goPauseBtn.transform.position = new Vector3(0, -6, 0);
	}

	public void HideGame()
	{
		// Unlike HideForceGame this only turns controls off and animates the pause button; the
		// game area is left as it is.
		_bIsEnableControls = false;
		_components._goPauseBtn.GetComponent<Animation>().Play("btnHideScaleDown");
	}

	private void Update()
	{
		// Runs in every state, so pending score keeps draining after the level has ended.
		updateScore();
		
		switch (_eGameState)
		{
			case GameState.init:
				break;

			case GameState.play:
				updateGameplay();
				break;

			case GameState.pause:
				// pauseGame is called on every frame spent paused, not just once.
				_scrGame.pauseGame();
				break;

			case GameState.happy:
				// A happy or win state resets the moves label color each frame, ending any pulse.
				stopMovesEffect();
				break;
			case GameState.win:
				stopMovesEffect();
				break;
			case GameState.lose:
				// A loss turns the mode's counter label red; undef mode changes nothing.
				switch (_eGameMode)
				{
					case eGameMode.moves:
						_fntMoves.color = Color.red;
						break;
					case eGameMode.block:
						_fntBlockMoves.color = Color.red;
						break;
					case eGameMode.downfall:
						_fntDownfallMoves.color = Color.red;
						break;
					case eGameMode.escape:
						_fntEscapeEscprsMoves.color = Color.red;
						break;
					case eGameMode.time:
						_fntTime.color = Color.red;
						break;
				}
				break;
		}

	}
	
	private void updateGameplay()
	{
		// Time mode counts the clock down; every other mode, undef included, runs the low-moves
		// pulse.
		switch (_eGameMode)
		{
			case eGameMode.time:
				updateTime();
				break;
			default:
				playMovesEffect();
				break;
		}
	}
	
	private void updateScore()
	{
        // Pending score moves over in steps: if it divides evenly by the divisor that share goes
        // in, otherwise the remainder. From 7 pending: add 1 (6 left), add 3 (3 left), add 1 (2
        // left), add 1 (1 left), add 1 (0 left), so 7 points arrive over five frames.
        if (_iScoreInc > 0)
        {
            if (_iScoreInc % _iScoreDivisor == 0)
            {
                incScoreLocal(_iScoreInc / _iScoreDivisor);
                _iScoreInc -= _iScoreInc / _iScoreDivisor;
            }
            else
            {
                incScoreLocal(_iScoreInc % _iScoreDivisor);
                _iScoreInc -= _iScoreInc % _iScoreDivisor;
            }
        }
        updateStarbar();
        
        // The label is rewritten on every frame, even after the score has settled.
        _fntScore.text = prepareScore(_iScore);
    }
	
	private void updateStarbar()
	{
		// _configLevel is unset before StartGame, so the bar is skipped until then.
		if (isInited == false)
			return;
		
		// Thresholds are tested from the top down; each branch sets frame 0 on the stars earned
		// and frame 1 on the rest. An animation plays only when its own flag is first set, so a
		// score that jumps past several thresholds in one frame plays only the highest star's
		// animation.
		if (_iScore >= _configLevel._iScoreMaximum)
		{
			_tk2dStar1.SetSprite("SPR_starsScore/0");
			_tk2dStar2.SetSprite("SPR_starsScore/0");
			_tk2dStar3.SetSprite("SPR_starsScore/0");
			
			if (!bStarAnim3)
			{
				bStarAnim3 = true;
				_components._goStar3.GetComponent<Animation>().Play();
			}
		}
		else if (_iScore >= _configLevel._iScoreMedium)
		{
			_tk2dStar1.SetSprite("SPR_starsScore/0");
			_tk2dStar2.SetSprite("SPR_starsScore/0");
			_tk2dStar3.SetSprite("SPR_starsScore/1");
			
			if (!bStarAnim2)
			{
				bStarAnim2 = true;
				_components._goStar2.GetComponent<Animation>().Play();
			}
		}
		else if (_iScore >= _configLevel._iScoreMinimum)
		{
			_tk2dStar1.SetSprite("SPR_starsScore/0");
			_tk2dStar2.SetSprite("SPR_starsScore/1");
			_tk2dStar3.SetSprite("SPR_starsScore/1");
			
			if (!bStarAnim1)
			{
				bStarAnim1 = true;
				_components._goStar1.GetComponent<Animation>().Play();
			}
		}
		else
		{
			_tk2dStar1.SetSprite("SPR_starsScore/1");
			_tk2dStar2.SetSprite("SPR_starsScore/1");
			_tk2dStar3.SetSprite("SPR_starsScore/1");
		}
		
		// Progress fill width is score over maximum: 2000 of 4000 clips the bar to half.
		_tk2dProgressSprite.ClipRect = new Rect(0.0f, 0.0f, (float)_iScore / (float)_configLevel._iScoreMaximum, 1.0f);
	}
	
	void incScoreLocal(int _iValue)
	{
		_iScore += _iValue;
	}
	
	public void incScore(int _iValue)
	{
        // Points are queued, not added; updateScore drains them over the following frames.
        _iScoreInc += _iValue;
		_animScore.Play();
	}
	
	private string prepareScore(int _iScore)
	{
		return string.Empty + _iScore;
	}
	
	public bool IsEnableControls()
	{
		return _bIsEnableControls;
	}
	
	public bool IsTimeUp()
	{
		return (_fTimeToEndLevel <= 0);
	}
	
	private bool isActiveBlocks()
	{
		return _scrGame.isAllBlocksDestroyed();
	}

	public void setDownfallProperty()
	{
		_bDownfallObjWasDefined = true;
	}

	private bool getDownfallProperty()
	{
		return _bDownfallObjWasDefined;
	}

	public void updateMoves()
	{
		// Time mode has no move count, so nothing changes and the moves animation does not play.
		if (_eGameMode == eGameMode.time)
			return;
		
		_iMoves--;

		switch (_eGameMode)
		{
			case eGameMode.moves:
				_fntMoves.text = string.Empty + _iMoves;
				break;
			case eGameMode.block:
				_fntBlockMoves.text = string.Empty + _iMoves;
				break;
			case eGameMode.downfall:
				// Enables a downfall when the moves left land on a multiple of the step, some
				// downfalls remain, moves are not zero and setDownfallProperty has not been called
				// since the last reset. With 20 moves and 4 downfalls (step 5) it enables at 15,
				// 10 and 5 left.
				if (_iMoves % _iStepsPerDownfall == 0 && _iDownfalls != 0 && _iMoves != 0 && getDownfallProperty() == false)
				{
					_scrGame.setEnableDownfall(true);
				}
				else
				{
					_scrGame.setEnableDownfall(false);
				}
				_fntDownfallMoves.text = string.Empty + _iMoves;
				break;
			case eGameMode.escape:
				_fntEscapeEscprsMoves.text = string.Empty + _iMoves;
				break;
		}
		
		_animMoves.Play();
	}

    public void updateBlocksCount(int _iTotalDestroyed)
    {
        // Remaining blocks are kept only in this label; checkBlocks and getBlocks parse them back
        // from it.
        _fntBlockBlcks.text = string.Empty + (_iBlocks - _iTotalDestroyed);
        playGoalEffect();
    }
    
    public void updateDownfallsCount(int _iValue)
    {
        // A decrease that would go below zero is dropped whole, leaving the count as it was; the
        // label and effects still update.
        if (_iDownfalls - _iValue >= 0)
        {
            _iDownfalls -= _iValue;
        }
        
        _fntDownfallDfs.text = string.Empty + _iDownfalls;
        playGoalEffect();
        
        _components._goDownfallTarget.GetComponent<Animation>().Play();
    }
    
    public void updateEscapeCount(int _iValue)
    {
        // Same rule as downfalls: a decrease below zero is ignored.
        if (_iEscapers - _iValue >= 0)
        {
            _iEscapers -= _iValue;
        }
        
        _fntEscapeEscprs.text = string.Empty + _iEscapers;
        playGoalEffect();
    }
	
	private void updateTime()
	{
		var timeDelta = Time.deltaTime;
		// Clamped so the clock stops at exactly 0 instead of going negative.
		if (_fTimeToEndLevel > 0)
		{
			if (_fTimeToEndLevel - timeDelta > 0)
			{
				_fTimeToEndLevel -= timeDelta;
			}
			else
			{
				_fTimeToEndLevel = 0;
			}
		}
		// The shown value is rounded, so 9.6 seconds displays as 10.
		var _iTime = (int)Mathf.Round(_fTimeToEndLevel);

		_fElapsedTime += Time.deltaTime;

		_fntTime.text = string.Empty + _iTime;

		// Over the last ten shown seconds the label pulses and, each time pingPongMoves reaches 1,
		// it drops by 1 and the time-rules AudioSource plays if the music preference is 0, so
		// about once a second.
		if (_iTime <= 10 && _iTime > 0)
		{
			if (pingPongMoves >= 1)
			{
				pingPongMoves--;
				if (PlayerPrefs.GetInt("music") == 0)
				{
					_components._goRulesTime.GetComponent<AudioSource>().Play();
				}
			}
			pingPongMoves += Time.deltaTime;
			c = _fntTime.color;
			c = Color.Lerp(new Color32(65, 137, 169, 255), Color.red, Mathf.PingPong(pingPongMoves, 1));
			_fntTime.color = c;
		}
	}
	
	public int getScore()
	{
		return _iScore;
	}

	public int getBlocks()
	{
		int _iValue;
		// A failed parse leaves 0, which counts every block as destroyed.
		int.TryParse(_fntBlockBlcks.text, out _iValue);
		// Returns blocks destroyed, not blocks left.
		return (_iBlocks - _iValue);
	}

	public int getTotalBlocks()
	{
		return _configLevel._iBlocksCount;
	}
	
	public int getDownfalls()
	{
		return _iDownfalls;
	}
	
	public int getTotalDownfalls()
	{
		return _configLevel._iDownfallCount;
	}
	
	public int getEscapers()
	{
		return _iEscapers;
	}
	
	public int getTotalEscapers()
	{
		return _configLevel._iEscaperCount;
	}

	public bool IsModeBlock()
	{
		return _eGameMode == eGameMode.block;
	}

	public bool IsModeMoves()
	{
		return _eGameMode == eGameMode.moves;
	}

	public bool IsModeTime()
	{
		return _eGameMode == eGameMode.time;
	}

	public bool IsModeDownfall()
	{
		return _eGameMode == eGameMode.downfall;
	}

	public bool IsModeEscape()
	{
		return _eGameMode == eGameMode.escape;
	}

	public bool IsPossibleMoves()
	{
		return (_iMoves > 0);
	}
	
	public ConfigManager GetConfigManager()
	{
		return _appController.GetConfigManager();
	}
	
	private void resetVar()
	{
		// Also resets the shared static state.
		_eGameState 				= GameState.init;
		
		_fTimeToEndLevel 			= 0;
		_fStarDimensionTmpX 		= 0;
		_fStarDimensionX 			= 0;
		_fElapsedTime               = 0;
		
		_iScore = 0;
		_iScoreInc = 0;
		_iScoreDivisor              = 2;
		_iMoves = 0;
		_iBlocks = 0;
		_iEscapers = 0;
		_iDownfalls = 0;
		_iEarnedStars = 0;
		_iStepsPerDownfall = 0;
		
		_bDownfallObjWasDefined     = false;
		bGameOverProperties = false;

		blockBoosters = false;

		_components._goBonusDestroySprite.GetComponent<tk2dSprite>().SetSprite("boost_inactive/0");
		_components._goBonusMoveSprite.GetComponent<tk2dSprite>().SetSprite("boost_inactive/1");
		_components._goBonusRandomSprite.GetComponent<tk2dSprite>().SetSprite("boost_inactive/2");

		_components._goGlow1.transform.localScale = Vector3.zero;
		_components._goGlow2.transform.localScale = Vector3.zero;
		_components._goGlow3.transform.localScale = Vector3.zero;

		bStarAnim1 = false;
		bStarAnim2 = false;
		bStarAnim3 = false;

		SetBonuses();
		SetBonusTexts();
		// Runs while _eGameMode still holds the previous level's mode, so that mode's label gets
		// its normal color back before setGameProperty picks the new mode.
		stopMovesEffect();

		// Zero lets the next setFinalProperty capture moves used afresh.
		movesCounter = 0;
		scoreBeforeHappy = 0;
	}

	private void setGameProperty()
	{
		// Config flags are tested in the order time, downfall, escape, blocks; with none set the
		// level plays in moves mode. Exactly one rules object stays active.
		if (_configLevel._bModeTime)
		{
			activeGameObject(_components._goRulesTime, true);
			activeGameObject(_components._goRulesMoves, false);
			activeGameObject(_components._goRulesBlocks, false);
			activeGameObject(_components._goRulesEscape, false);
			activeGameObject(_components._goRulesDownfall, false);
			
			_eGameMode = eGameMode.time;
			// Time mode sets no moves, so _iMoves stays 0 from resetVar.
			_fTimeToEndLevel = _configLevel._iSeconds;
			_fElapsedTime = 0;
			_fntTime.text = string.Empty + (int)_fTimeToEndLevel;
		}
        else if (_configLevel._bModeDownfall)
        {
            activeGameObject(_components._goRulesDownfall, true);
			activeGameObject(_components._goRulesTime, false);
			activeGameObject(_components._goRulesMoves, false);
			activeGameObject(_components._goRulesBlocks, false);
			activeGameObject(_components._goRulesEscape, false);
			
			_eGameMode = eGameMode.downfall;
			_iMoves = _configLevel._iMoves;
			_iDownfalls = _configLevel._iDownfallCount;
			_components._goModeLblDownfallMoves.transform.GetChild(0).GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_MOVES);
			_fntDownfallMoves.text = string.Empty + _iMoves;
			_fntDownfallDfs.text = string.Empty + _configLevel._iDownfallCount;
			// Integer division, so 22 moves and 4 downfalls give a step of 5; the config's
			// downfall count must be nonzero here.
			_iStepsPerDownfall = _iMoves / _iDownfalls;
			_animMoves = _components._goModeLblDownfallMoves.GetComponent<Animation>();
			_animGoal = _components._goModeLblDownfallFalls.GetComponent<Animation>();

			// Same test as updateMoves, applied before the first move: 20 moves with a step of 5
			// enables a downfall from the start.
			if(_iMoves % _iStepsPerDownfall == 0 && !getDownfallProperty())
                {
                    _scrGame.setEnableDownfall(true);
                }
                else
                {
                    _scrGame.setEnableDownfall(false);
                }
            }
            else if (_configLevel._bModeEscape)
            {
                activeGameObject(_components._goRulesEscape, true);
			activeGameObject(_components._goRulesTime, false);
			activeGameObject(_components._goRulesMoves, false);
			activeGameObject(_components._goRulesBlocks, false);
			activeGameObject(_components._goRulesDownfall, false);
			
			_eGameMode = eGameMode.escape;
			_iMoves = _configLevel._iMoves;
			_iEscapers = _configLevel._iEscaperCount;
			_components._goModeLblEscapelMoves.transform.GetChild(0).GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_MOVES);
			_fntEscapeEscprsMoves.text = string.Empty + _iMoves;
			_fntEscapeEscprs.text = string.Empty + _configLevel._iEscaperCount;
			
			_animMoves = _components._goModeLblEscapelMoves.GetComponent<Animation>();
			_animGoal = _components._goModeLblEscapeEscp.GetComponent<Animation>();
		}
		else if (_configLevel._bModeBlocks)
		{
			activeGameObject(_components._goRulesBlocks, true);
			activeGameObject(_components._goRulesTime, false);
			activeGameObject(_components._goRulesMoves, false);
			activeGameObject(_components._goRulesEscape, false);
			activeGameObject(_components._goRulesDownfall, false);
			
			_eGameMode = eGameMode.block;
			_iMoves = _configLevel._iMoves;
			_iBlocks = _configLevel._iBlocksCount;
			_components._goModeLblBlocksMoves.transform.GetChild(0).GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_MOVES);
			_fntBlockMoves.text = string.Empty + _iMoves;
			_fntBlockBlcks.text = string.Empty + _configLevel._iBlocksCount;

			_animMoves = _components._goModeLblBlocksMoves.GetComponent<Animation>();
			_animGoal = _components._goModeLblBlocksBlocks.GetComponent<Animation>();
		}
		else
		{
			activeGameObject(_components._goRulesMoves, true);
			activeGameObject(_components._goRulesTime, false);
			activeGameObject(_components._goRulesBlocks, false);
			activeGameObject(_components._goRulesEscape, false);
			activeGameObject(_components._goRulesDownfall, false);
			
			_eGameMode = eGameMode.moves;
			_iMoves = _configLevel._iMoves;
			_components._goModeLblMoves.transform.GetChild(0).GetComponent<TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_MOVES);
			_fntMoves.text = string.Empty + _iMoves;
			
			_animMoves = _components._goModeLblMoves.GetComponent<Animation>();
		}
	}
	
	private void activeGameObject(GameObject _go, bool _bIsActive)
	{
		_go.SetActive(_bIsActive);
	}
	
	public int getRemainingMoves() {
		return _iMoves;
	}
	
	public bool isEnableControls()
	{
		return _bIsEnableControls;
	}
	
	public void playMovesEffect()
	{
		// Pulses only at five or fewer moves left; the label color eases between its normal color
		// and red as Mathf.PingPong takes pingPongMoves up to 1 and back over two seconds. Time
		// mode is not in this switch.
		if (_iMoves <= 5)
		{
			switch (_eGameMode)
			{
				case eGameMode.moves:
					_fntMoves.text = string.Empty + _iMoves;
					c = _fntMoves.color;
					c = Color.Lerp(new Color32(65, 137, 169, 255), Color.red, Mathf.PingPong(pingPongMoves, 1));
					_fntMoves.color = c;
					break;

				case eGameMode.block:
					_fntBlockMoves.text = string.Empty + _iMoves;
					c = _fntBlockMoves.color;
					c = Color.Lerp(new Color32(65, 137, 169, 255), Color.red, Mathf.PingPong(pingPongMoves, 1));
					_fntBlockMoves.color = c;
					break;

				case eGameMode.downfall:
					_fntDownfallMoves.text = string.Empty + _iMoves;
					c = _fntDownfallMoves.color;
					c = Color.Lerp(new Color32(65, 137, 169, 255), Color.red, Mathf.PingPong(pingPongMoves, 1));
					_fntDownfallMoves.color = c;
					break;

				case eGameMode.escape:
					_fntEscapeEscprsMoves.text = string.Empty + _iMoves;
					c = _fntEscapeEscprsMoves.color;
					c = Color.Lerp(new Color32(65, 137, 169, 255), Color.red, Mathf.PingPong(pingPongMoves, 1));
					_fntEscapeEscprsMoves.color = c;
					break;
			}
			// The pulse only advances while it is active.
			pingPongMoves += Time.deltaTime;
		}
	}
	
	private void stopMovesEffect()
	{
		// Zeroing restarts the next pulse from the normal color.
		pingPongMoves = 0;

		switch (_eGameMode)
		{
			case eGameMode.moves:
				_fntMoves.color = new Color32(65, 137, 169, 255);
				break;
			
			case eGameMode.block:
				_fntBlockMoves.color = new Color32(65, 137, 169, 255);
				break;
			
			case eGameMode.downfall:
				_fntDownfallMoves.color = new Color32(65, 137, 169, 255);
				break;
			
			case eGameMode.escape:
				_fntEscapeEscprsMoves.color = new Color32(65, 137, 169, 255);
				break;

			case eGameMode.time:
				_fntTime.color = new Color32(65, 137, 169, 255);
				break;
		}
	}
	
	public void playGoalEffect()
	{
		_animGoal.Play();
	}

	private void save() {
	}

	private void load() {
	}
	
	public void CheckGameOver()
	{
		// Each mode has its own end test; undef mode has none.
		switch (_eGameMode)
		{
			case eGameMode.time:
				checkTime();
				break;
			
			case eGameMode.moves:
				checkMoves();
				break;
			
			case eGameMode.block:
				checkBlocks();
				break;
			
			case eGameMode.downfall:
				checkDownFall();
				break;
			
			case eGameMode.escape:
				checkEscape();
				break;
		}
	}
	
	private void checkTime()
	{
		if (IsTimeUp())
		{
			// Time and moves modes judge stars with >= thresholds; a happy-moment bomb still on
			// the board turns the win into a happy state.
			if (_iScore >= _configLevel._iScoreMaximum) {
                if (_scrGame.happyMomentBombExists()) {
                    setFinalProperty(3, GameState.happy);
                } else {
                    setFinalProperty(3, GameState.win);
                }
			}
			else if (_iScore >= _configLevel._iScoreMedium) {
                if (_scrGame.happyMomentBombExists()) {
                    setFinalProperty(2, GameState.happy);
                } else {
                    setFinalProperty(2, GameState.win);
                }
			}
			else if (_iScore >= _configLevel._iScoreMinimum) {
                if (_scrGame.happyMomentBombExists()) {
                    setFinalProperty(1, GameState.happy);
                } else {
                    setFinalProperty(1, GameState.win);
                }
			}
			else
			{
				setFinalProperty(0, GameState.lose);
			}
		}
	}
	
	private void checkMoves()
	{
		// Ends only once moves reach 0 or below, judged the same way as checkTime.
		if (_iMoves <= 0)
		{
			if (_iScore >= _configLevel._iScoreMaximum) {
                if (_scrGame.happyMomentBombExists()) {
                    setFinalProperty(3, GameState.happy);
                } else {
                    setFinalProperty(3, GameState.win);
                }
			}
			else if (_iScore >= _configLevel._iScoreMedium) {
                if (_scrGame.happyMomentBombExists()) {
                    setFinalProperty(2, GameState.happy);
                } else {
                    setFinalProperty(2, GameState.win);
                }
			}
			else if (_iScore >= _configLevel._iScoreMinimum) {
                if (_scrGame.happyMomentBombExists()) {
                    setFinalProperty(1, GameState.happy);
                } else {
                    setFinalProperty(1, GameState.win);
                }
			}
			else {
				setFinalProperty(0, GameState.lose);
			}
		}
	}
	
	private void checkBlocks()
	{
		int _iTotalBlocksState;
		int.TryParse(_fntBlockBlcks.text, out _iTotalBlocksState);

		// With all blocks gone stars are settled by checkEarnedScore; with blocks left a loss
		// needs moves exactly 0 and no happy state in progress.
		if (_iTotalBlocksState == 0)
        {
            checkEarnedScore();
        }
        else if (_iTotalBlocksState > 0 && _iMoves == 0 && _eGameState != GameState.happy) {
            setFinalProperty(0, GameState.lose);
        }
	}
	
	private void checkDownFall()
	{
		// The loss here uses moves <= 0, whereas the blocks and escape checks need moves exactly
		// 0.
		if (_iDownfalls == 0)
        {
            checkEarnedScore();
		}
        else if (_iDownfalls > 0 && _iMoves <= 0) {
            setFinalProperty(0, GameState.lose);
        }
    }
    
    private void checkEscape()
    {
        if (_iEscapers == 0)
        {
            checkEarnedScore();
		}
        else if (_iEscapers > 0 && _iMoves == 0) {
            setFinalProperty(0, GameState.lose);
        }
	}

	public void setGameOver()
    {
        // Forces a loss with no stars, whatever the mode.
        setFinalProperty(0, GameState.lose);
    }

	/// <summary>
	/// Used by the goal modes. The comparisons here are strict, unlike getEarnedStar and the win
	/// branch of setFinalProperty, so a score exactly on a threshold earns the lower result. When
	/// moves remain the state is always happy, so the leftover moves can be played out by
	/// playHappyMoment.
	/// </summary>
	private void checkEarnedScore()
    {
        if (_iScore > _configLevel._iScoreMaximum) {
            if (_iMoves > 0)
            {
                setFinalProperty(3, GameState.happy);
            }
            else if (_scrGame.happyMomentBombExists())
            {
                setFinalProperty(3, GameState.happy);
            }
            else
            {
                setFinalProperty(3, GameState.win);
            }
        } else if (_iScore > _configLevel._iScoreMedium) {
            if (_iMoves > 0)
            {
                setFinalProperty(2, GameState.happy);
            }
            else if (_scrGame.happyMomentBombExists())
            {
                setFinalProperty(2, GameState.happy);
            }
            else
            {
                setFinalProperty(2, GameState.win);
            }
        } else if (_iScore > _configLevel._iScoreMinimum) {
            if (_iMoves > 0)
            {
                setFinalProperty(1, GameState.happy);
            }
            else if (_scrGame.happyMomentBombExists())
            {
                setFinalProperty(1, GameState.happy);
            }
            else
            {
                setFinalProperty(1, GameState.win);
            }
        } else {
            setFinalProperty(0, GameState.lose);
        }
    }
    
    private void setFinalProperty(int _iStars, GameState _eState)
	{
		// Every final state also locks the bonus buttons.
		_iEarnedStars = _iStars;
		_eGameState = _eState;
		blockBoosters = true;

		// Only the first call records moves used: 30 allowed with 12 left gives 18. If none were
		// used it stays 0 and a later call tries again.
		if (movesCounter == 0)
			movesCounter = _configLevel._iMoves - _iMoves;

        if (_eState == GameState.happy) {
			// Score snapshot taken before the happy moment plays out the leftover moves.
			scoreBeforeHappy = getScore();
            _scrGame.playHappyMoment(_iMoves);
            
            // The pause button is hidden only if it is still scaled up.
            if(_components._goPauseBtn.transform.localScale.x > 0)
            {
                ButtonFuncion _scrBtnPause = _components._goPauseBtn.GetComponent<ButtonFuncion>();
                _scrBtnPause.Init ();
                _scrBtnPause.Hide();
            }
		} else if (_eState == GameState.win) {
			if (!bGameOverProperties) {
				// The win star count is recomputed with >=, ignoring _iStars, so a goal-mode score
				// exactly on the maximum, given 2 stars by checkEarnedScore, is reported with 3.
				if(_configLevel._iScoreMaximum <= _iScore){
					_appController.GetSceneController().SetSceneGameOver(_eGameMode, true, _iScore, 3, movesCounter, scoreBeforeHappy);
				}
				else if(_configLevel._iScoreMedium <= _iScore){
					_appController.GetSceneController().SetSceneGameOver(_eGameMode, true, _iScore, 2, movesCounter, scoreBeforeHappy);
				}
				else if(_configLevel._iScoreMinimum <= _iScore){
					_appController.GetSceneController().SetSceneGameOver(_eGameMode, true, _iScore, 1, movesCounter, scoreBeforeHappy);
				}

				bGameOverProperties = true;
			}
		} else if (_eState == GameState.lose) {
			if (!bGameOverProperties) {
				// A loss always reports 0 stars.
				_appController.GetSceneController().SetSceneGameOver(_eGameMode, false, _iScore, 0, movesCounter, scoreBeforeHappy);
				bGameOverProperties = true;
			}
		}
	}
	
	public void ShakeCamera()
	{
		_appController.ShakeCamera();
	}

	public ConfigManager getConfigManager()
	{
		return _configManager;
	}

	public int getEarnedStar()
	{
		// Same >= thresholds as the star bar.
		if (_iScore >= _configLevel._iScoreMaximum) {
			return 3;
		}
		if (_iScore >= _configLevel._iScoreMedium) {
			return 2;
		}
		if (_iScore >= _configLevel._iScoreMinimum) {
			return 1;
		}

		return 0;
	}

	public void HideGoal()
	{
		// Stops every coroutine on this component, including a pending HideGoalAfterTime, before
		// hiding the goal and starting a fresh 0.2 second WaitforShow.
		StopAllCoroutines();
		_goalsController.Hide();
		_components._goPauseBtn.GetComponent<Animation>().Play("btnShowMoveUp 1");
		StartCoroutine(WaitforShow(0.2f));
	}

	public void ShowAfterPause(float _fDelay)
	{
		StartCoroutine(WaitforShow(_fDelay));
	}

	IEnumerator WaitforShow(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay);
		
		// A pause that began during the wait is kept; otherwise play resumes. The Game component
		// is shown either way.
		if (_eGameState != GameState.pause)
		{
			_eGameState = GameState.play;
		}
		
		_scrGame.show();
	}

	public void showRules()
	{
		// Rules open only when no jewel is moving, no respawn is waiting beyond the blocked jewels
		// and no explosion is running; then the game pauses and the play area hides before the
		// rules show.
		if (_scrGame._iTotalMovingJewels != 0)
        {
			return;
        }

		if (_scrGame._iTotalJewelWaitingToRespawn - _scrGame._iTotalJewelBlocked != 0) {
			return;
		}

		if (_scrGame._iTotalRunningExplosion != 0) {
			return;
		}

		GamePause();
		hideGamePlay();
		_rulesController.Show(_configManager, _scrGame.getLevelProp());
	}

	public void hideRules()
	{
		// Reverses showRules: state back to play, play area animated in, rules window hidden.
		GameContinue();
		showGamePlay();
		_rulesController.Hide();
	}

	public void showGamePlay()
    {
        _scrGame.PlayShowAnim();
        _animTop.Play("sceneGameTopShow");
        _components._goPauseBtn.GetComponent<Animation>().Play("btnShowMoveUp 1");
    }

    public void hideGamePlay()
    {
        _animTop.Play("sceneGameTopHide");
        _scrGame.PlayHideAnim();
        _components._goPauseBtn.GetComponent<Animation>().Play("btnHideMoveDown 1");
    }

	public AppController getMainController()
	{
		return _appController;
	}

	public void GamePause()
	{
		_eGameState = GameState.pause;
		_scrGame.pauseGame();
	}

	public void GameContinue()
	{
		_eGameState = GameState.play;
		_scrGame.playGame();
	}

	public bool ShowInProgress()
	{
		return _scrUnvGameArea.IsPlaying();
	}

	public override void FreeMemory()
	{
		// Stops star bar updates until the next StartGame.
		isInited = false;
		_scrGame.free();
		base.FreeMemory();
	}

    //----------------------------------------------
    //GETTERS
    //----------------------------------------------

	public static GameState getGameState()
	{
		return _eGameState;
	}

	//----------------------------------------------
	// Override functions
	//----------------------------------------------

	public override void Hide()
	{
		// Controls go off and hide animations start, then the base Hide deactivates the GameObject
		// right away, which triggers OnDisable.
		HideGame();
		HideAllElements();
		
		base.Hide();
	}

	//----------------------------------------------
	// Bonus stuffs
	//----------------------------------------------

	public void SetBonusTexts()
	{
		// Counts come from PlayerPrefs, 0 when a key is missing.
		_fntBonusDestroy.text	= PlayerPrefs.GetInt("bonusDestroy", 0).ToString();
		_fntBonusMove.text		= PlayerPrefs.GetInt("bonusMove", 0).ToString();
		_fntBonusRandom.text	= PlayerPrefs.GetInt("bonusRandom", 0).ToString();
	}

	public void SetBonuses()
	{
		// Same keys as SetBonusTexts; both run on Init and on every resetVar.
		_iBonusMove = PlayerPrefs.GetInt("bonusMove", 0);
		_iBonusDestroy = PlayerPrefs.GetInt("bonusDestroy", 0);
		_iBonusRandom = PlayerPrefs.GetInt("bonusRandom", 0);
	}

	public void BtnBonusMove()
	{
		// Bonus presses are ignored once the level reaches a final state.
		if (!blockBoosters)
		{
			_scrGame.GetBonusMove();
		}
	}

	public void BtnBonusDestroy()
	{
		if (!blockBoosters)
		{
			_scrGame.SetBonusActive(true);
		}
	}

	public void BtnBonusRandom()
	{
		if (!blockBoosters)
		{
			_scrGame.GetBonusRandom();
		}
	}

	private void OnDisable()
	{
		// Runs whenever this GameObject is deactivated and puts the goal window, top area, game
		// area, pause button and glows back to fixed positions and scales; the game area keeps a z
		// scale of 1.
		_components._goWinGoal.transform.localPosition = new Vector3(0, 20, 0);
		_components._goUnvTopArea.transform.localPosition = new Vector3(0, 6, -3);
		_components._goUnvGameArea.transform.localScale = new Vector3(0, 0, 1);
		_components._goPauseBtn.transform.position = new Vector3(6, 0, -1);

		_components._goGlow1.transform.localScale = Vector3.zero;
		_components._goGlow2.transform.localScale = Vector3.zero;
		_components._goGlow3.transform.localScale = Vector3.zero;

		bStarAnim1 = false;
		bStarAnim2 = false;
		bStarAnim3 = false;
	}
} // class SceneGame
