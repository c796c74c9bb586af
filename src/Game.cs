/*
 * Runs the board of one level: build makes a tile, block, explosion and jewel for every playable
 * cell from the level config and colours them without starting matches, and Update advances a turn
 * state machine each frame. The public counters, raised and lowered through this class's members,
 * tell isBoardStill when nothing moves, waits or explodes, and most phases wait for that. A swipe
 * or tap is accepted only in the idle phase; a valid swap spends a move, destroyRuns turns runs
 * into bombs and hits, bombs queue as Blasts that go off in waves, and fireballs report landing
 * cells back through addJewelToDestroy. When the board settles, updateCheck lets SceneGame judge
 * the level and reshuffles a board with no moves. SceneGame calls startGame first, then show,
 * pause and play, restart and free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

public class Game : MonoBehaviour
{
	// Board phases between two inputs of the player
	enum TurnState
	{
		/// <summary>
		/// The only phase that accepts swaps, taps and boosters, and in which hints and the
		/// time-mode game over check run.
		/// </summary>
		idle,
		swap,
		swapBack,
		resolve,
		check,
		reshuffle,
		happy,
		destroyBooster,
		randomBooster,
		/// <summary>
		/// Start value, and set on win, lose and free; Update runs no phase in it.
		/// </summary>
		over
	};

	// A bomb waiting to go off; _iCombo 0 single, 1 row and column, 2 three rows and columns, 3 area 5x5
	class Blast
	{
		/// <summary>
		/// _iBonus is the bomb kind fireBlast reads: 1 classic, 2 horizontal, 7 vertical, 3
		/// spectrum.
		/// </summary>
		public int _iX, _iY, _iBonus, _iCombo;
		/// <summary>
		/// Set once a classic shrink has started, so the next pass over the list does not start it
		/// again.
		/// </summary>
		public bool _bAnimated;
	}

	const float _fHINT_DELAY			= 5f;		// Idle seconds before a hint shows
	const float _fWAVE_DELAY			= 0.12f;	// Seconds between two bomb waves
	const float _fHAPPY_STEP			= 0.2f;		// Seconds between two happy moment fireballs
	const float _fRANDOM_BOOSTER_TIME	= 1.2f;		// Scarab flight before the jewels turn into bombs
	const float _fALPHA_SPEED			= 4f;		// Board fade per second
	const int	_iWRAP_FRAMES			= 6;		// Quiet frames with holes before jewels may slide around obstacles
	const int	_iSTUCK_FRAMES			= 30;		// Quiet frames before unfillable holes count as blocked
	/// <summary>
	/// For example the score changes on frame 10 and stays the same on frames 11, 12 and 13; the
	/// count reaches 3 on frame 13 and the score counts as landed.
	/// </summary>
	const int	_iSCORE_FRAMES			= 3;		// Frames the score must stay unchanged to have landed
	const int	_iRANDOM_BOOSTER_JEWELS	= 3;		// Jewels the bug invasion turns into bombs

	public GameObjects	_gameObjects;					// Containers and prefabs of the board
	public ScoreSystem	_scoreSystem;					// Points per event
	public GameObject	_goPrefRandomScarab;			// Prefab of the bug invasion booster

	/// <summary>
	/// Zero after build; isBoardStill, and so every phase that waits for a still board, needs it
	/// back at zero.
	/// </summary>
	public int			_iTotalMovingJewels;			// Jewel movements in flight
	/// <summary>
	/// Holes count against stillness only while they are not also counted as blocked.
	/// </summary>
	public int			_iTotalJewelWaitingToRespawn;	// Holes on the board
	public int			_iTotalJewelBlocked;			// Holes nothing can fill
	public int			_iTotalRunningExplosion;		// Explosions and block hits still playing
	public int			_iTotalJewelSideCheck;			// Jewels that once looked sideways
	public bool			_bReshuffleIsEnd = true;		// Jewels may leave the reshuffle bag
	public bool			_bCheckForCombo;				// Look for matches once the board stands still
	/// <summary>
	/// Set when placeBomb protects a new bomb; releaseProtection clears it with every jewel's
	/// protection.
	/// </summary>
	public bool			_bGlobalProtection;				// Protected jewels keep their protection

	private SceneGame			_scene;
	private LevelConfig			_confLevel;
	private GameConfig			_confGame;
	private string				_sLevelPath;
	private int					_iCols, _iRows;

	/// <summary>
	/// Indexed [x, y] with y rising one row up per _v3RowStep; cells outside the layout stay null.
	/// </summary>
	private Jewel[,]			_jewels;
	private JewelExplosion[,]	_explosions;
	private Block[,]			_blocks;
	private Vector3[,]			_v3Positions;				// World position of every cell
	private Vector3				_v3RowStep;					// World offset of one row up
	/// <summary>
	/// A bomb cell marked here is destroyed like a plain jewel when hit instead of queueing a
	/// second blast; cleared once the board is still.
	/// </summary>
	private bool[,]				_bTriggered;				// Bomb cells already waiting to go off
	/// <summary>
	/// Keeps two fireballs from picking the same cell; cleared per cell on landing and entirely on
	/// any frame with no fireball in flight.
	/// </summary>
	private bool[,]				_bFireTarget;				// Cells a fireball flies to
	private List<GameObject>	_lBoardObjects = new List<GameObject>();
	private List<EscapeGenerator> _lGenerators = new List<EscapeGenerator>();
	private List<Blast>			_lBlasts = new List<Blast>();
	/// <summary>
	/// Cells are stored as x + y * columns; with 8 columns, (3, 2) is 19 and decodes back as 19 % 8
	/// = 3, 19 / 8 = 2.
	/// </summary>
	private List<int>			_lCells = new List<int>();	// Cells hit by fireballs
	/// <summary>
	/// The jewels playing the autohint, so stopHints can stop exactly those.
	/// </summary>
	private ArrayList			_alHint = new ArrayList();
	private List<Jewel>			_lRandomTargets = new List<Jewel>();

	private HintController		_hint;
	private ReshuffleController	_reshuffle;
	private FireballController	_fireball;
	private MessageController	_message;
	private AudioSource			_audio;
	private GameObject			_goSelect;

	/// <summary>
	/// Starting in over keeps Update's phases from running before a board exists.
	/// </summary>
	private TurnState	_eTurn = TurnState.over;
	private bool		_bStarted, _bShown, _bPause, _bPrefabsReady, _bFireballsInited;
	private bool		_bWrap, _bAddDownfall, _bHappy, _bClassicBombAnim, _bRandomBonus, _bDestroyAnim;
	private bool		_bFreeMove, _bDestroyArmed, _bMoveMade, _bRiseDone, _bSpawnDone, _bHintOn;
	private Jewel		_jSwapA, _jSwapB, _jClassic, _jDestroy;
	private int			_iSelX = -1, _iSelY = -1;
	/// <summary>
	/// Multiplier for plain jewel points: 1 for the swap's own runs, raised before each later run
	/// found by resolveRuns.
	/// </summary>
	private int			_iCascade = 1;
	private int			_iBlocksTotal, _iBlocksDestroyed, _iEscapersSpawned;
	/// <summary>
	/// -1 makes the first frame's score count as a change.
	/// </summary>
	private int			_iQuietFrames, _iLastScore, _iStableFrames, _iHappyMoves;
	private float		_fNextWave, _fIdle, _fHappyNext, _fRandomEnd;
	private float		_fAlpha = 1f, _fAlphaTarget = 1f;

	//----------------------------------------------
	// Lifecycle, called by SceneGame
	//----------------------------------------------

	public void startGame(string _sPath, SceneGame _sceneGame)
	{
		// The scene and path are stored because restart builds again from them, so startGame must
		// come first.
		_scene = _sceneGame;
		_sLevelPath = _sPath;
		build();
	}

	public void restart()
	{
		// Rebuilds the level from the stored path; free inside build clears the old board first.
		build();
	}

	public void show()
	{
		// Idle time toward a hint starts counting only after show.
		_bShown = true;
		_fIdle = 0f;
	}

	public void pauseGame()
	{
		// A second pause does nothing, so hints and selection are cleared once.
		if (_bPause)
			return;

		_bPause = true;
		stopHints();
		deselect();
	}

	public void playGame()
	{
		_bPause = false;
		_fIdle = 0f;
	}

	public void PlayShowAnim()
	{
		// updateAlpha moves the alpha 4 a second toward this target, so a full fade from 0 to 1
		// takes a quarter of a second.
		_fAlphaTarget = 1f;
	}

	public void PlayHideAnim()
	{
		_fAlphaTarget = 0f;
	}

	public void free()
	{
		// Update stops first; the turn is set to over so nothing of the old board acts while it is
		// torn down.
		_bStarted = false;
		_eTurn = TurnState.over;
		stopHints();
		_alHint.Clear();

		if (_bFireballsInited)
		{
			// Fireballs in flight would land on a board that is gone
			foreach (GameObject _go in _fireball._goPrefFireballs)
			{
				if (_go != null)
					_go.SetActive(false);
			}
			// The in-flight count is lowered until it reads none, so EnableFall and isBoardStill
			// do not wait on hidden fireballs.
			while (_fireball.isFireballsInProgress())
				_fireball.updateFireballsCount(-1);

			_fireball.FreeFireballs();
			_bFireballsInited = false;
		}

		// Deactivated first, so nothing of the old board runs until Destroy lands
		foreach (GameObject _go in _lBoardObjects)
		{
			// Null entries are skipped; each object is deactivated before Destroy.
			if (_go != null)
			{
				_go.SetActive(false);
				Destroy(_go);
			}
		}

		// build calls free before every build, including the first, when the fireballs were never
		// set up and the lists are already empty.
		_lBoardObjects.Clear();
		_lGenerators.Clear();
		_lBlasts.Clear();
		_lCells.Clear();
		_lRandomTargets.Clear();
		// With _jewels null, happyMomentBombExists returns false; Update does not run until build
		// sets _bStarted again.
		_jewels = null;
		_explosions = null;
		_blocks = null;
		_goSelect = null;
		_jSwapA = _jSwapB = _jClassic = _jDestroy = null;
		_bClassicBombAnim = _bRandomBonus = _bDestroyAnim = false;
	}

	//----------------------------------------------
	// Build the board
	//----------------------------------------------

	private void build()
	{
		// Runs free first, so the state, arrays and objects of a previous board are gone before
		// the new one is made.
		free();

		// The level is read from the stored path on every build, so a restart starts from the
		// level's original layout.
		_confLevel = _scene.GetConfigManager().loadLevelWithPath(_sLevelPath, false);
		_confGame = _scene.getMainController().GetConfigGame();
		_iCols = _confLevel._iTOTAL_COLS;
		_iRows = _confLevel._iTOTAL_ROWS;

		preparePrefabs();
		resetState();

		Transform _tBoard = _gameObjects._goGameBoard.transform;
		// The board is at unit scale while the level computes its positions, then takes the
		// level's scale; the world positions below are read after scaling.
		_tBoard.localScale = Vector3.one;
		_confLevel.InitAllPositionsForQuickView(_iCols, _iRows, _confGame);
		_tBoard.localScale = _confLevel.getScaledVector();

		_jewels = new Jewel[_iCols, _iRows];
		_explosions = new JewelExplosion[_iCols, _iRows];
		_blocks = new Block[_iCols, _iRows];
		_v3Positions = new Vector3[_iCols, _iRows];
		_bTriggered = new bool[_iCols, _iRows];
		_bFireTarget = new bool[_iCols, _iRows];

		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				// World positions include the board's scale and position, so later moves, touches
				// and fireballs all use these.
				_v3Positions[x, y] = _tBoard.TransformPoint(_confLevel._v3AllGameObjectPosition[x, y]);
			}
		}

		// One row up is the difference between the two lowest cells of column 0; a board of one
		// row uses the board's up vector instead. getCell, the downfall arrows and
		// getActivatePosition depend on it.
		_v3RowStep = _iRows > 1 ? _v3Positions[0, 1] - _v3Positions[0, 0] : _tBoard.TransformPoint(Vector3.up) - _tBoard.position;

		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				// Cells outside the layout get no objects, so every array stays null there.
				if (!isPossibleGamePosition(x, y))
					continue;

				createCell(x, y);
			}
		}

		// One select marker for the whole board, hidden until a tap selects a jewel.
		_goSelect = spawn(_gameObjects._goPrefSwapEffect, _tBoard, _v3Positions[0, 0], "select");
		_goSelect.SetActive(false);

		// In downfall mode each bottom cell gets an arrow one row below it.
		if (_confLevel._bModeDownfall)
		{
			for (int x = 0; x < _iCols; x++)
			{
				if (isPossibleGamePosition(x, 0))
					spawn(_gameObjects._goPrefDownfallArrow, _tBoard, _v3Positions[x, 0] - _v3RowStep, "arrow" + x);
			}
		}

		// Controllers come before colouring, which asks the hint controller for a possible move;
		// escapers spawn after colouring, which counts the escapers the level placed.
		initControllers();
		colorBoard();
		spawnEscapers();
		checkDownfallDefined();

		// Set last, so Update and input only ever see a complete board.
		_bStarted = true;
		_eTurn = TurnState.idle;
	}

	/// <summary>
	/// Counters and flags go back to their start values; the score trackers restart so the first
	/// frame counts as a change.
	/// </summary>
	private void resetState()
	{
		_iTotalMovingJewels = 0;
		_iTotalJewelWaitingToRespawn = 0;
		_iTotalJewelBlocked = 0;
		_iTotalRunningExplosion = 0;
		_iTotalJewelSideCheck = 0;
		_bReshuffleIsEnd = true;
		_bCheckForCombo = false;
		_bGlobalProtection = false;

		_bShown = _bPause = _bWrap = _bHappy = false;
		_bFreeMove = _bDestroyArmed = _bMoveMade = _bHintOn = false;
		_iSelX = _iSelY = -1;
		_iCascade = 1;
		_iBlocksTotal = _iBlocksDestroyed = _iEscapersSpawned = 0;
		_iQuietFrames = _iStableFrames = _iHappyMoves = 0;
		_iLastScore = -1;
		_fIdle = 0f;
		_fAlpha = _fAlphaTarget = 1f;
	}

	// The containers go under the board and the prefabs stay hidden
	private void preparePrefabs()
	{
		// Runs once per Game object: the containers are moved under the board and the prefabs
		// hidden only on the first build.
		if (_bPrefabsReady)
			return;

		Transform _tBoard = _gameObjects._goGameBoard.transform;
		_gameObjects._goGameObjContainer.transform.SetParent(_tBoard, false);
		_gameObjects._goTileObjContainer.transform.SetParent(_tBoard, false);
		_gameObjects._goGameObjExplosionContainer.transform.SetParent(_tBoard, false);

		// The prefabs stay hidden so the originals never act; spawn activates every copy.
		_gameObjects._goPrefGameObj.SetActive(false);
		_gameObjects._goPrefTileObj.SetActive(false);
		_gameObjects._goPrefGameExplosion.SetActive(false);
		_gameObjects._goPrefEscapeGenerator.SetActive(false);
		_gameObjects._goPrefDownfallArrow.SetActive(false);
		_gameObjects._goPrefSwapEffect.SetActive(false);
		_goPrefRandomScarab.SetActive(false);

		_audio = GetComponent<AudioSource>();
		// The same AudioSource plays every board sound through playSound.
		_audio.playOnAwake = false;

		_bPrefabsReady = true;
	}

	private GameObject spawn(GameObject _goPrefab, Transform _tParent, Vector3 _v3Position, string _sName)
	{
		// The copy is parented first; its position is then set in world space.
		GameObject _go = Instantiate(_goPrefab, _tParent);
		_go.name = _sName;
		_go.SetActive(true);
		_go.transform.position = _v3Position;
		// Every spawned object is recorded so free can destroy it.
		_lBoardObjects.Add(_go);
		return _go;
	}

	// Tile with its block, explosion, generator and jewel of one cell
	private void createCell(int x, int y)
	{
		// Layout values 1 to 3 make an active block of that type and count toward _iBlocksTotal; 4
		// adds an escape generator; other values leave a plain tile.
		int _iWorld = _confLevel._iGameWorld[getIndex(x, y)];
		string _sCell = x + "_" + y;

		// Tiles sit one unit forward, generators half a unit and explosions one unit back from the
		// jewel's position.
		GameObject _goTile = spawn(_gameObjects._goPrefTileObj, _gameObjects._goTileObjContainer.transform, _v3Positions[x, y] + Vector3.forward, "tile" + _sCell);
		_blocks[x, y] = _goTile.GetComponent<Block>();
		_blocks[x, y].createBlock(this);

		if (_iWorld >= 1 && _iWorld <= 3)
		{
			_blocks[x, y].activeBlock(x, y, _iWorld);
			_iBlocksTotal++;
		}

		else if (_iWorld == 4)
		{
			EscapeGenerator _generator = spawn(_gameObjects._goPrefEscapeGenerator, _gameObjects._goTileObjContainer.transform, _v3Positions[x, y] + Vector3.forward * 0.5f, "whirlpool" + _sCell).GetComponent<EscapeGenerator>();
			_generator.activateEscapeGenerator(x, y);
			_lGenerators.Add(_generator);
		}

		GameObject _goExplosion = spawn(_gameObjects._goPrefGameExplosion, _gameObjects._goGameObjExplosionContainer.transform, _v3Positions[x, y] + Vector3.back, "explosion" + _sCell);
		_explosions[x, y] = _goExplosion.GetComponent<JewelExplosion>();
		_explosions[x, y].Init(this, _confGame);

		GameObject _goJewel = spawn(_gameObjects._goPrefGameObj, _gameObjects._goGameObjContainer.transform, _v3Positions[x, y], "jewel" + _sCell);
		_jewels[x, y] = _goJewel.GetComponent<Jewel>();
		_jewels[x, y].createJewel(this, _confGame);
	}

	private void initControllers()
	{
		// The hint, reshuffle, fireball and message controllers are set up again on every build,
		// after the cells exist.
		_hint = GetComponent<HintController>();
		_hint.Init(this);

		_reshuffle = _gameObjects._goReshuffleContainer.GetComponent<ReshuffleController>();
		_reshuffle.Init(this);
		_reshuffle.enableReshuffle();

		_fireball = _gameObjects._goFireballContainer.GetComponent<FireballController>();
		_fireball.Init(this);
		_bFireballsInited = true;

		_message = _gameObjects._goMessageContainer.GetComponent<MessageController>();
		_message._appController = _scene.getMainController();
		_message.Init(_confGame);
		_message.resetCounter();
	}

	// Colours without a match on the start board and with at least one possible move
	private void colorBoard()
	{
		// Up to 100 full colourings; the first with a possible move is kept, and if none has one
		// the last colouring stays.
		for (int _iTry = 0; _iTry < 100; _iTry++)
		{
			// Reset on every try, since setupJewel counts the level's escapers again.
			_iEscapersSpawned = 0;
			int[,] _iTypes = new int[_iCols, _iRows];

			for (int y = 0; y < _iRows; y++)
			{
				for (int x = 0; x < _iCols; x++)
				{
					_iTypes[x, y] = -1;

					if (!isPossibleGamePosition(x, y))
						continue;

					int _iBonus = _confLevel._iGameJewelBonus[getIndex(x, y)];
					// Random.Range with ints excludes the upper bound, so colours run from
					// _iStartValue to _iTotalColors - 1.
					int _iType = Random.Range(_confGame._iStartValue, _confLevel._iTotalColors);

					// A colour that would complete a run is drawn again, up to 20 times; after
					// that the last draw stays even if it matches.
					for (int i = 0; i < 20 && isStartMatch(_iTypes, x, y, _iType); i++)
						_iType = Random.Range(_confGame._iStartValue, _confLevel._iTotalColors);

					// Only plain jewels, classic, horizontal and vertical bombs and escapers
					// record their colour, so other pieces never take part in a start run.
					if (_iBonus == 0 || _iBonus == 1 || _iBonus == 2 || _iBonus == 5 || _iBonus == 7)
						_iTypes[x, y] = _iType;

					setupJewel(_jewels[x, y], x, y, _iType, _iBonus, _confLevel._iGameJewelExtra[getIndex(x, y)]);
				}
			}

			// The board is judged after all cells are coloured.
			if (_hint.isPossibleMove())
				return;
		}
	}

	private bool isStartMatch(int[,] _iTypes, int x, int y, int _iType)
	{
		// Cells are filled from y = 0 up and from x = 0 right, so only the two cells left and the
		// two below already hold colours; with colour 3 at x = 0 and 1, drawing 3 at x = 2 is a
		// match.
		if (x >= 2 && _iTypes[x - 1, y] == _iType && _iTypes[x - 2, y] == _iType)
			return true;

		return y >= 2 && _iTypes[x, y - 1] == _iType && _iTypes[x, y - 2] == _iType;
	}

	private void setupJewel(Jewel _jewel, int x, int y, int _iType, int _iBonus, int _iExtra)
	{
		_jewel.reset();
		_jewel.transform.position = _v3Positions[x, y];

		// Bonuses 1, 2, 4 and 7 go straight to activateJewel; the others start at 0 and become
		// special through the setters below.
		bool _bDirect = _iBonus == 1 || _iBonus == 2 || _iBonus == 4 || _iBonus == 7;
		_jewel.activateJewel(x, y, _iType, _bDirect ? _iBonus : 0, 0);

		if (_iBonus == 1)
			_jewel.setClassicBomb(1);
		else if (_iBonus == 2)
			_jewel.setHorizontalBomb(2);
		else if (_iBonus == 7)
			_jewel.setVerticalBomb(7);
		else if (_iBonus == 3)
			_jewel.setSpectrumBomb(3);
		else if (_iBonus == 5)
		{
			_jewel.setEscapeObject(5);
			_iEscapersSpawned++;
		}
		else if (isBox(_iBonus))
			_jewel.SetBoxObject(_iBonus, true);

		// A rope is added on top of whatever piece the cell holds.
		if (_iExtra > 0)
			_jewel.SetRopeObject(_iExtra, true);
	}

	private int getIndex(int x, int y)
	{
		// The level arrays list the top row first; with 8 columns and 9 rows, (3, 0) is index 67
		// and (3, 8) is index 3.
		return (_iRows - 1 - y) * _iCols + x;
	}

	//----------------------------------------------
	// Frame update
	//----------------------------------------------

	void Update()
	{
		// Nothing runs before build or after free.
		if (!_bStarted)
			return;

		// The fade runs before the pause test, so show and hide fades play while paused.
		updateAlpha();

		if (_bPause)
			return;

		// The score is tracked before the win and lose test, so isScoreLanded counts every
		// unpaused frame.
		int _iScore = _scene.getScore();
		_iStableFrames = _iScore == _iLastScore ? _iStableFrames + 1 : 0;
		_iLastScore = _iScore;

		GameState _eState = SceneGame.getGameState();
		if (_eState == GameState.win || _eState == GameState.lose)
		{
			_eTurn = TurnState.over;
			stopHints();
			return;
		}

		// With no fireball in flight no cell can be a target, so every mark is dropped at once.
		if (!_fireball.isFireballsInProgress())
			System.Array.Clear(_bFireTarget, 0, _bFireTarget.Length);

		// Holes, fireball landings, bomb waves and downfalls advance each frame before the phase,
		// whatever the phase is.
		updateHoles();
		updateCells();
		updateBlasts();
		updateDownfall();

		switch (_eTurn)
		{
			case TurnState.idle:
				updateIdle(_eState);
				break;

			case TurnState.swap:
				// The swap is judged only once nothing moves and both jewels are back in the wait
				// state.
				if (_iTotalMovingJewels == 0 && isJewelWaiting(_jSwapA) && isJewelWaiting(_jSwapB))
					swapArrived();
				break;

			case TurnState.swapBack:
				if (_iTotalMovingJewels == 0 && isJewelWaiting(_jSwapA) && isJewelWaiting(_jSwapB))
					_eTurn = TurnState.idle;
				break;

			case TurnState.resolve:
				updateResolve();
				break;

			case TurnState.check:
				updateCheck();
				break;

			case TurnState.reshuffle:
				// After a reshuffle the board is resolved as after a booster: _bMoveMade false
				// keeps escapers from rising or spawning.
				if (!_reshuffle.isProgress() && isBoardStill())
				{
					_bMoveMade = false;
					_eTurn = TurnState.resolve;
				}
				break;

			case TurnState.happy:
				updateHappy();
				break;

			case TurnState.destroyBooster:
				updateDestroyBooster();
				break;

			case TurnState.randomBooster:
				updateRandomBooster();
				break;
		}
	}

	private void updateAlpha()
	{
		// No work while the alpha is already at its target.
		if (_fAlpha == _fAlphaTarget)
			return;

		// Every jewel's sprite and glow take the same alpha each frame until the target is
		// reached.
		_fAlpha = Mathf.MoveTowards(_fAlpha, _fAlphaTarget, _fALPHA_SPEED * Time.deltaTime);

		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null)
			{
				_jewel.SetSpriteAlpha(_fAlpha);
				_jewel.SetSpriteGlowAlpha(_fAlpha);
			}
		}
	}

	private void updateIdle(GameState _eState)
	{
		// Nothing happens outside the play state or while anything moves, so idle time only counts
		// on a still board.
		if (_eState != GameState.play || !isBoardStill())
			return;

		// Matches left by a reshuffle or a booster
		if (_bCheckForCombo)
		{
			_bCheckForCombo = false;
			// The flag is cleared before searching, so one request is answered once.
			if (findRuns().Count > 0)
			{
				_bMoveMade = false;
				_eTurn = TurnState.resolve;
				return;
			}
		}

		// Time can run out while the player waits
		if (_scene.IsModeTime() && isScoreLanded())
		{
			// In time mode the check runs while idle, since time can end with no move; if the turn
			// or game state changed inside CheckGameOver, nothing more is done this frame.
			_scene.CheckGameOver();
			if (_eTurn != TurnState.idle || SceneGame.getGameState() != GameState.play)
				return;
		}

		if (!_bShown)
			return;

		// With the default delay a hint appears after 5 seconds of idle frames; any swap, booster
		// or check resets the count.
		_fIdle += Time.deltaTime;
		if (_fIdle >= _fHINT_DELAY && !_bHintOn)
		{
			_bHintOn = true;
			// The hint jewels are copied so the hint controller's list can change without
			// affecting which jewels stopHints stops.
			_alHint = new ArrayList(_hint.getHintCombination());
			foreach (Jewel _jewel in _alHint)
				_jewel.playAutohint();
		}
	}

	// On a still board, destroys the runs it holds; true while the board is busy or runs go
	private bool resolveRuns()
	{
		// Returns true while busy, so callers wait for the board to settle instead of moving on.
		if (!isBoardStill())
			return true;

		// Protection and bomb marks from the previous step end here, so bombs made then can now be
		// matched and hit.
		releaseProtection();

		List<int[]> _lRuns = findRuns();
		if (_lRuns.Count == 0)
			return false;

		// The swap's own runs are scored by swapArrived at 1; the first run found here raises the
		// cascade to 2, so its plain jewels give 20 × 2 = 40.
		_iCascade++;
		destroyRuns(_lRuns, null, null);
		return true;
	}

	// Matches, escapers and new escapers, one after the other, each on a still board
	private void updateResolve()
	{
		if (resolveRuns())
			return;

		// Each step runs once per move; when a step changes the board it returns, and the next
		// frame resolves new runs before the following step.
		if (_bMoveMade && !_bRiseDone)
		{
			_bRiseDone = true;
			if (riseEscapers())
				return;
		}

		if (_bMoveMade && !_bSpawnDone)
		{
			_bSpawnDone = true;
			if (spawnEscapers())
				return;
		}

		// Runs are already exhausted, so a pending request to look again is dropped.
		_bCheckForCombo = false;
		_eTurn = TurnState.check;
	}

	// The score has landed: let SceneGame judge the level
	private void updateCheck()
	{
		// Waits for both a still board and a score unchanged for three frames.
		if (!isBoardStill() || !isScoreLanded())
			return;

		checkDownfallDefined();
		// The turn is set to idle before CheckGameOver, so a phase started inside it can be seen
		// below by the turn no longer being idle.
		_eTurn = TurnState.idle;
		_scene.CheckGameOver();

		// If CheckGameOver started another phase, that phase now owns the board.
		if (_eTurn != TurnState.idle)
			return;

		if (SceneGame.getGameState() == GameState.win || SceneGame.getGameState() == GameState.lose)
		{
			_eTurn = TurnState.over;
			return;
		}

		resetAutohint();

		// With no move left the player sees a message and the board waits for the reshuffle to
		// end.
		if (!_hint.isPossibleMove())
		{
			_message.PlayMessage(MessageController.M_NO_MORE_MOVES);
			_reshuffle.PlayReshuffle();
			_eTurn = TurnState.reshuffle;
		}
	}

	//----------------------------------------------
	// Input
	//----------------------------------------------

	void OnEnable()
	{
		// Subscribing only while enabled means a hidden game scene gets no swipes or taps.
		LeanTouch.OnFingerSwipe += onFingerSwipe;
		LeanTouch.OnFingerTap += onFingerTap;
	}

	void OnDisable()
	{
		LeanTouch.OnFingerSwipe -= onFingerSwipe;
		LeanTouch.OnFingerTap -= onFingerTap;
	}

	private void onFingerSwipe(LeanFinger _finger)
	{
		int x, y;
		// The swipe is judged from the cell where the finger started, not where it ended.
		if (!isInputEnabled() || !getCell(_finger.StartScreenPosition, out x, out y))
			return;

		Vector2 _v2Delta = _finger.SwipeScreenDelta;
		if (_v2Delta.x == 0f && _v2Delta.y == 0f)
			return;

		deselect();

		// The larger axis decides the direction and ties go vertical; a delta of (80, 0) swaps
		// with the right neighbour and (30, -50) with the one below.
		if (Mathf.Abs(_v2Delta.x) > Mathf.Abs(_v2Delta.y))
			trySwap(x, y, x + (_v2Delta.x > 0f ? 1 : -1), y);
		else
			trySwap(x, y, x, y + (_v2Delta.y > 0f ? 1 : -1));
	}

	private void onFingerTap(LeanFinger _finger)
	{
		int x, y;
		if (!isInputEnabled())
			return;

		if (!getCell(_finger.ScreenPosition, out x, out y))
		{
			deselect();
			return;
		}

		// While the destroy booster is armed a tap applies it instead of selecting.
		if (_bDestroyArmed)
		{
			startDestroyBooster(x, y);
			return;
		}

		// A tap on a neighbour of the selected cell (distance 1 across plus down) swaps them; the
		// selection is copied before deselect clears it.
		if (_iSelX >= 0 && Mathf.Abs(_iSelX - x) + Mathf.Abs(_iSelY - y) == 1)
		{
			int _iFromX = _iSelX, _iFromY = _iSelY;
			deselect();
			trySwap(_iFromX, _iFromY, x, y);
			return;
		}

		if (_iSelX == x && _iSelY == y)
		{
			deselect();
			return;
		}

		deselect();
		// Only jewels that can be swapped can be selected.
		if (!isPossibleHintGamePosition(x, y))
			return;

		_iSelX = x;
		_iSelY = y;
		_jewels[x, y].playAnimation(_jewels[x, y]._animations._Select);
		_goSelect.transform.position = _v3Positions[x, y] + Vector3.back;
		_goSelect.SetActive(true);
	}

	private void deselect()
	{
		_iSelX = _iSelY = -1;
		if (_goSelect != null)
			_goSelect.SetActive(false);
	}

	private bool isInputEnabled()
	{
		// Cheap flags first, then the scene's controls and show state, then the board scan in
		// isBoardStill.
		if (!_bStarted || _bPause || _eTurn != TurnState.idle || SceneGame.getGameState() != GameState.play)
			return false;

		if (!_scene.IsEnableControls() || _scene.ShowInProgress() || !isBoardStill())
			return false;

		// Time mode needs time left, the other modes need moves left.
		return _scene.IsModeTime() ? !_scene.IsTimeUp() : _scene.IsPossibleMoves();
	}

	// Nearest cell to the finger, within most of a cell
	private bool getCell(Vector2 _v2Screen, out int _iCellX, out int _iCellY)
	{
		_iCellX = _iCellY = -1;
		if (Camera.main == null)
			return false;

		// A screen depth of 0 gives a world point whose x and y are compared below; z plays no
		// part.
		Vector3 _v3World = Camera.main.ScreenToWorldPoint(new Vector3(_v2Screen.x, _v2Screen.y, 0f));
		// Half the squared row step: a touch counts only within about 0.71 row steps of a cell's
		// centre, and the nearest cell wins.
		float _fBest = _v3RowStep.sqrMagnitude * 0.5f;

		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				if (!isPossibleGamePosition(x, y))
					continue;

				float _fDX = _v3Positions[x, y].x - _v3World.x;
				float _fDY = _v3Positions[x, y].y - _v3World.y;
				// Only x and y count, so the depth offsets of the cell objects do not matter.
				if (_fDX * _fDX + _fDY * _fDY < _fBest)
				{
					_fBest = _fDX * _fDX + _fDY * _fDY;
					_iCellX = x;
					_iCellY = y;
				}
			}
		}

		return _iCellX >= 0;
	}

	//----------------------------------------------
	// Swap
	//----------------------------------------------

	private void trySwap(int _iAX, int _iAY, int _iBX, int _iBY)
	{
		// A target off the board fails here, for example a swipe left from x = 0 gives x = -1; the
		// turn stays idle and no move is spent.
		if (!isPossibleHintGamePosition(_iAX, _iAY) || !isPossibleHintGamePosition(_iBX, _iBY))
			return;

		// The hint and its idle time end as soon as a swap starts.
		resetAutohint();

		_jSwapA = _jewels[_iAX, _iAY];
		_jSwapB = _jewels[_iBX, _iBY];
		swapJewels(false);
		_eTurn = TurnState.swap;
	}

	private void swapJewels(bool _bBack)
	{
		// Coordinates are read before the array swap, so each jewel moves to the other's old cell;
		// calling again with the swapped coordinates moves them back.
		int _iAX = _jSwapA._iX, _iAY = _jSwapA._iY, _iBX = _jSwapB._iX, _iBY = _jSwapB._iY;

		_jSwapA.swapProperty(GetTargetPosition(_iBX, _iBY));
		_jSwapB.swapProperty(GetTargetPosition(_iAX, _iAY));
		_jSwapA.startSwap(_bBack);
		_jSwapB.startSwap(_bBack);
		// The array and the jewels' own coordinates change at once, before the jewels arrive.
		ChangeSwapMatrix(_iAX, _iAY, _iBX, _iBY);
	}

	private void swapArrived()
	{
		int _iBonusA = _jSwapA._iBonus, _iBonusB = _jSwapB._iBonus;

		// A spectrum bomb or two bombs swapped together always act, with no run needed, and always
		// count as a move.
		if (_iBonusA == 3 || _iBonusB == 3 || (isBomb(_iBonusA) && isBomb(_iBonusB)))
		{
			startMove();
			comboSwap(_jSwapA, _jSwapB);
			return;
		}

		List<int[]> _lRuns = findRuns();
		// No run: the jewels go back and no move is spent.
		if (_lRuns.Count == 0)
		{
			swapJewels(true);
			_eTurn = TurnState.swapBack;
			return;
		}

		startMove();
		destroyRuns(_lRuns, _jSwapA, _jSwapB);
	}

	// A valid move: spend it (unless the extra move booster made it free) before the board changes
	private void startMove()
	{
		if (_bFreeMove)
		{
			_bFreeMove = false;
			setBoosterSprite(_scene._components._goBonusMoveSprite, false, 1);
		}
		else
		{
			// A normal move lowers the move count in SceneGame.
			_scene.updateMoves();
		}

		_message.resetCounter();
		_bMoveMade = true;
		_bRiseDone = _bSpawnDone = false;
		_iCascade = 1;

		// Each generator may spawn again after this move.
		foreach (EscapeGenerator _generator in _lGenerators)
			_generator.resetTested();

		_eTurn = TurnState.resolve;
	}

	private void comboSwap(Jewel _jA, Jewel _jB)
	{
		int _iBonusA = _jA._iBonus, _iBonusB = _jB._iBonus;

		// Two spectrum bombs destroy each other and send fireballs from A's cell to every piece on
		// the board.
		if (_iBonusA == 3 && _iBonusB == 3)
		{
			consume(_jB, JewelExplosion.ExplosionType.spectrum, _scoreSystem._iScoreSpektrum);
			consume(_jA, JewelExplosion.ExplosionType.spectrum, _scoreSystem._iScoreSpektrum);
			fireSpectrum(_jA._iX, _jA._iY, -1, 0);
			return;
		}

		if (_iBonusA == 3 || _iBonusB == 3)
		{
			Jewel _jSpectrum = _iBonusA == 3 ? _jA : _jB;
			Jewel _jPartner = _iBonusA == 3 ? _jB : _jA;
			// The partner's colour is used; a partner type of 100 or more takes the most common
			// colour instead.
			int _iColor = _jPartner._iType < 100 ? _jPartner._iType : getCommonColor();

			consume(_jSpectrum, JewelExplosion.ExplosionType.spectrum, _scoreSystem._iScoreSpektrum);
			// The partner's bomb kind goes with each fireball when the partner is a bomb,
			// otherwise 0.
			fireSpectrum(_jSpectrum._iX, _jSpectrum._iY, _iColor, isBomb(_jPartner._iBonus) ? _jPartner._iBonus : 0);
			return;
		}

		// Two line bombs make combo 1 (a row and a column), a classic with a line bomb combo 2
		// (three rows and three columns), two classics combo 3 (a 5 by 5 area).
		int _iCombo = 1;
		if (_iBonusA == 1 && _iBonusB == 1)
			_iCombo = 3;
		else if (_iBonusA == 1 || _iBonusB == 1)
			_iCombo = 2;

		// B is used up at once; A's cell carries the combined blast.
		consume(_jB, JewelExplosion.ExplosionType.cross, _scoreSystem._iScoreHorVerComb);
		addBlast(_jA._iX, _jA._iY, _iBonusA, _iCombo);
	}

	// Destroys a bomb that takes part in a combo without letting it go off on its own
	private void consume(Jewel _jewel, JewelExplosion.ExplosionType _eType, int _iScore)
	{
		// Marked first, so hitCell destroys the bomb as a jewel instead of queueing its own blast.
		_bTriggered[_jewel._iX, _jewel._iY] = true;
		hitCell(_jewel._iX, _jewel._iY, _eType, _iScore);
	}

	//----------------------------------------------
	// Matches
	//----------------------------------------------

	private int getMatchType(int x, int y)
	{
		// -1 means the cell cannot match: outside the board, disabled, not waiting, or of type 100
		// or more.
		if (!isPossibleGamePosition(x, y))
			return -1;

		Jewel _jewel = _jewels[x, y];
		// A jewel still moving or swapping never matches, so runs are found only among jewels at
		// rest.
		if (!_jewel.isEnable() || _jewel._iType >= 100 || _jewel._eActualState != Jewel.JewelState.wait)
			return -1;

		return _jewel._iType;
	}

	// Every run of 3 or more: {x, y, length, 0 horizontal / 1 vertical}
	private List<int[]> findRuns()
	{
		// Rows are scanned first, then columns; each run is the longest stretch of one type, so a
		// row reading 2 2 2 2 1 gives one run {0, y, 4, 0}.
		List<int[]> _lRuns = new List<int[]>();

		for (int _iDir = 0; _iDir < 2; _iDir++)
		{
			int _iLines = _iDir == 0 ? _iRows : _iCols;
			int _iLength = _iDir == 0 ? _iCols : _iRows;

			for (int _iLine = 0; _iLine < _iLines; _iLine++)
			{
				int i = 0;
				while (i < _iLength)
				{
					int _iType = _iDir == 0 ? getMatchType(i, _iLine) : getMatchType(_iLine, i);
					int e = i + 1;

					// A -1 cell ends at once with e = i + 1 and is never part of a run.
					while (_iType >= 0 && e < _iLength && (_iDir == 0 ? getMatchType(e, _iLine) : getMatchType(_iLine, e)) == _iType)
						e++;

					// Runs shorter than 3 are skipped.
					if (_iType >= 0 && e - i >= 3)
						_lRuns.Add(_iDir == 0 ? new int[] { i, _iLine, e - i, 0 } : new int[] { _iLine, i, e - i, 1 });

					// The scan resumes after the run, so a run is never reported twice.
					i = e;
				}
			}
		}

		return _lRuns;
	}

	private bool isInRun(int[] _iRun, int x, int y)
	{
		if (_iRun[3] == 0)
			return y == _iRun[1] && x >= _iRun[0] && x < _iRun[0] + _iRun[2];

		return x == _iRun[0] && y >= _iRun[1] && y < _iRun[1] + _iRun[2];
	}

	// Bombs from the runs (5: spectrum, L/T: classic, 4: horizontal or vertical), then the rest explodes
	private void destroyRuns(List<int[]> _lRuns, Jewel _jA, Jewel _jB)
	{
		// Kill marks every cell of every run; placeBomb clears the cell it turns into a bomb, so
		// that jewel survives as the bomb.
		bool[,] _bKill = new bool[_iCols, _iRows];
		// A run used for one bomb takes part in no other.
		bool[] _bUsed = new bool[_lRuns.Count];

		foreach (int[] _iRun in _lRuns)
		{
			for (int i = 0; i < _iRun[2]; i++)
				_bKill[_iRun[0] + (_iRun[3] == 0 ? i : 0), _iRun[1] + (_iRun[3] == 1 ? i : 0)] = true;

			// The message counter advances once per run.
			_message.updateCounter();
		}
		// The original run cells, kept so neighbours of a cell turned into a bomb still get their
		// box hits.
		bool[,] _bInRun = (bool[,])_bKill.Clone();

		for (int k = 0; k < _lRuns.Count; k++)
		{
			// Five or more in a line always makes a spectrum bomb (bonus 3), before any other
			// shape.
			if (_lRuns[k][2] >= 5)
			{
				_bUsed[k] = true;
				placeBomb(_lRuns[k], -1, -1, 3, _jA, _jB, _bKill);
			}
		}

		for (int k = 0; k < _lRuns.Count; k++)
		{
			for (int m = 0; m < _lRuns.Count; m++)
			{
				int[] _iH = _lRuns[k], _iV = _lRuns[m];
				// Pairs a horizontal run with a vertical run that cross; H {2, 5, 3, 0} and V {4,
				// 3, 3, 1} both hold (4, 5), which becomes the preferred cell of a classic bomb.
				if (_bUsed[k] || _bUsed[m] || _iH[3] != 0 || _iV[3] != 1 || !isInRun(_iH, _iV[0], _iH[1]) || !isInRun(_iV, _iV[0], _iH[1]))
					continue;

				_bUsed[k] = _bUsed[m] = true;
				placeBomb(_iH, _iV[0], _iH[1], 1, _jA, _jB, _bKill);
			}
		}

		for (int k = 0; k < _lRuns.Count; k++)
		{
			// A four left over after the shapes above makes a horizontal bomb (2) from a row or a
			// vertical bomb (7) from a column.
			if (!_bUsed[k] && _lRuns[k][2] == 4)
				placeBomb(_lRuns[k], -1, -1, _lRuns[k][3] == 0 ? 2 : 7, _jA, _jB, _bKill);
		}

		// Each box is hit at most once per call, even when it touches several matched cells.
		bool[,] _bBoxHit = new bool[_iCols, _iRows];
		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				if (!_bInRun[x, y])
					continue;

				// Plain jewels score 20 times the cascade; a cell turned into a bomb is not hit
				// but still hits its neighbouring boxes.
				if (_bKill[x, y])
					hitCell(x, y, JewelExplosion.ExplosionType.classic, _scoreSystem._iScoreJewel * _iCascade);
				// Off-board neighbours are rejected by hitNeighbourBox.
				hitNeighbourBox(x - 1, y, _bBoxHit);
				hitNeighbourBox(x + 1, y, _bBoxHit);
				hitNeighbourBox(x, y - 1, _bBoxHit);
				hitNeighbourBox(x, y + 1, _bBoxHit);
			}
		}
	}

	// The bomb goes on the given cell, the swapped jewel or a plain jewel of the run, tried from the
	// run's second cell on and its first cell last
	private void placeBomb(int[] _iRun, int _iPrefX, int _iPrefY, int _iBonus, Jewel _jA, Jewel _jB, bool[,] _bKill)
	{
		// Cells are stored as x + y * columns, tried in order: the preferred cell, swapped jewel
		// A, swapped jewel B, then the run's cells.
		List<int> _lCandidates = new List<int>();
		if (_iPrefX >= 0)
			_lCandidates.Add(_iPrefX + _iPrefY * _iCols);
		if (_jA != null && isInRun(_iRun, _jA._iX, _jA._iY))
			_lCandidates.Add(_jA._iX + _jA._iY * _iCols);
		if (_jB != null && isInRun(_iRun, _jB._iX, _jB._iY))
			_lCandidates.Add(_jB._iX + _jB._iY * _iCols);
		// i % length takes the run's cells from the second on and the first last; for a run of 4
		// the steps are 1, 2, 3, 0.
		for (int i = 1; i < _iRun[2] + 1; i++)
		{
			// Worked for length 3: steps 1, 2, 0.
			int _iStep = i % _iRun[2];
			_lCandidates.Add(_iRun[0] + (_iRun[3] == 0 ? _iStep : 0) + (_iRun[1] + (_iRun[3] == 1 ? _iStep : 0)) * _iCols);
		}

		foreach (int _iCell in _lCandidates)
		{
			int x = _iCell % _iCols, y = _iCell / _iCols;
			Jewel _jewel = _jewels[x, y];

			// A cell already taken by another bomb, or holding a bonus or rope, is passed over;
			// when no cell qualifies no bomb is made.
			if (!_bKill[x, y] || _jewel._iBonus != 0 || _jewel._iExtra != 0)
				continue;

			// Clearing the kill mark keeps this jewel alive as the new bomb.
			_bKill[x, y] = false;
			_jewel.setMultiplicator(_iCascade);
			_jewel.setBombByBonus(_iBonus);
			// Protection keeps the new bomb from being destroyed by hits of the same step; it
			// lasts until releaseProtection.
			_jewel.setProtected(true);
			_bGlobalProtection = true;
			return;
		}
	}

	private void hitNeighbourBox(int x, int y, bool[,] _bBoxHit)
	{
		// Boxes only; other neighbours are not touched by a match.
		if (!isPossibleGamePosition(x, y) || _bBoxHit[x, y] || !isBox(_jewels[x, y]._iBonus) || !_jewels[x, y].isEnable())
			return;

		_bBoxHit[x, y] = true;
		hitBox(x, y);
	}

	//----------------------------------------------
	// Destroy pipeline
	//----------------------------------------------

	// One hit on a cell: box layer, rope layer, bomb trigger or the jewel itself
	private void hitCell(int x, int y, JewelExplosion.ExplosionType _eType, int _iScore)
	{
		if (!isPossibleGamePosition(x, y))
			return;

		Jewel _jewel = _jewels[x, y];
		// Protected pieces, downfall pieces (bonus 4) and pieces flying to the downfall target
		// take no hit.
		if (!_jewel.isEnable() || _jewel.isProtected() || _jewel._iBonus == 4 || _jewel._eActualState == Jewel.JewelState.downfallTravel)
			return;

		// A box loses a layer and the cell's jewel stays.
		if (isBox(_jewel._iBonus))
		{
			hitBox(x, y);
			return;
		}

		// A jewel with a rope scores cage points and the block under it is not hit.
		if (_jewel._iExtra > 0)
		{
			addScore(x, y, _eType, _scoreSystem._iScoreCage, _jewel._iType);
			_jewel.destroyJewel();
			return;
		}

		// An untriggered bomb is not destroyed by the hit; it joins the next wave and stays until
		// that wave fires.
		if (isBomb(_jewel._iBonus) && !_bTriggered[x, y])
		{
			addBlast(x, y, _jewel._iBonus, 0);
			return;
		}

		if (_jewel._iBonus == 5)
		{
			_eType = JewelExplosion.ExplosionType.escaper;
			// Escapers add the escape points to the hit's own points and count in escape mode.
			_iScore += _scoreSystem._iScoreEscape;
			playSound(_scene._sounds._acEscaper);

			if (_scene.IsModeEscape())
				_scene.updateEscapeCount(1);
		}

		addScore(x, y, _eType, _iScore, _jewel._iType);
		_jewel.destroyJewel();
		// The jewel and the block under it are hit together, so a block loses a layer only when
		// its jewel goes.
		_blocks[x, y].destroyBlock();
	}

	private void hitBox(int x, int y)
	{
		Jewel _jewel = _jewels[x, y];
		// A protected box ignores the hit.
		if (_jewel.isProtected())
			return;

		addScore(x, y, JewelExplosion.ExplosionType.classic, _scoreSystem._iScoreBox, _jewel._iType);
		_jewel.DestroyBox();

		// The block under the box is hit only once the box is fully gone.
		if (!_jewel.isEnable())
			_blocks[x, y].destroyBlock();
	}

	private void addScore(int x, int y, JewelExplosion.ExplosionType _eType, int _iScore, int _iType)
	{
		// The explosion plays even when no points are given.
		_explosions[x, y].playExplosion(_eType, _iType, true, _iScore, x % 2 == 0, true);

		// Zero points are never added.
		if (_iScore > 0)
			_scene.incScore(_iScore);
	}

	private void addBlast(int x, int y, int _iBonus, int _iCombo)
	{
		// The first blast of a wave sets the wave 0.12 seconds ahead; blasts added before then
		// join the same wave.
		if (_lBlasts.Count == 0)
			_fNextWave = Time.time + _fWAVE_DELAY;

		_bTriggered[x, y] = true;
		_lBlasts.Add(new Blast { _iX = x, _iY = y, _iBonus = _iBonus, _iCombo = _iCombo });
		// The bomb sound is drawn from the jewel's clip array, which must not be empty.
		playSound(_jewels[x, y]._sounds._bombExplosion[Random.Range(0, _jewels[x, y]._sounds._bombExplosion.Length)]);
	}

	// Cells reached by spectrum fireballs
	private void updateCells()
	{
		if (_lCells.Count == 0)
			return;

		// The list is copied and cleared before hitting, so cells reported meanwhile are handled
		// on the next frame.
		List<int> _lHits = new List<int>(_lCells);
		_lCells.Clear();

		foreach (int _iCell in _lHits)
			hitCell(_iCell % _iCols, _iCell / _iCols, JewelExplosion.ExplosionType.spectrum, _scoreSystem._iScoreSpektrum);
	}

	// Bomb waves: classic bombs shrink first, then every waiting bomb goes off; caught bombs wait for the next wave
	private void updateBlasts()
	{
		// While a classic bomb shrinks, the wave waits for the shrink to end.
		if (_bClassicBombAnim)
		{
			if (_jClassic.isPlaying())
				return;

			_bClassicBombAnim = false;
		}

		if (_lBlasts.Count == 0 || Time.time < _fNextWave)
			return;

		foreach (Blast _blast in _lBlasts)
		{
			Jewel _jewel = _jewels[_blast._iX, _blast._iY];
			// Only classic bombs and double classic combos shrink, and each only once; a jewel
			// already gone is skipped.
			if (_blast._bAnimated || !_jewel.isEnable() || (_blast._iBonus != 1 && _blast._iCombo != 3))
				continue;

			_blast._bAnimated = true;
			_jewel.ClassicBombScale(_blast._iCombo == 3);
			// Only the last shrink started is tracked; the wave waits on that one.
			_jClassic = _jewel;
			_bClassicBombAnim = true;
		}

		if (_bClassicBombAnim)
			return;

		// The list is swapped out before firing: bombs hit by this wave land in a new list, and
		// since it starts empty addBlast schedules them 0.12 seconds later.
		List<Blast> _lWave = _lBlasts;
		_lBlasts = new List<Blast>();

		// All bombs of a wave fire in the same frame.
		foreach (Blast _blast in _lWave)
			fireBlast(_blast);
	}

	private void fireBlast(Blast _blast)
	{
		int x = _blast._iX, y = _blast._iY;

		// Combos win over the bomb kind; a blast without a combo falls through to the bonus switch
		// below.
		switch (_blast._iCombo)
		{
			case 1:
				hitCell(x, y, JewelExplosion.ExplosionType.cross, _scoreSystem._iScoreHorVerComb);
				hitLine(x, y, true, JewelExplosion.ExplosionType.cross, _scoreSystem._iScoreHorVerComb);
				hitLine(x, y, false, JewelExplosion.ExplosionType.cross, _scoreSystem._iScoreHorVerComb);
				return;

			case 2:
				// Three rows and three columns centred on the bomb.
				hitCell(x, y, JewelExplosion.ExplosionType.cross_classic, _scoreSystem._iScoreAroundComb);
				for (int i = -1; i <= 1; i++)
				{
					hitLine(x, y + i, true, JewelExplosion.ExplosionType.multiHorizontal, _scoreSystem._iScoreAroundComb);
					hitLine(x + i, y, false, JewelExplosion.ExplosionType.multiVertical, _scoreSystem._iScoreAroundComb);
				}
				_scene.ShakeCamera();
				return;

			case 3:
				// Radius 2 covers a 5 by 5 square; cells outside the board are skipped by hitCell.
				hitArea(x, y, 2, JewelExplosion.ExplosionType.doubleAround, _scoreSystem._iScoreDoubleAroundComb);
				_scene.ShakeCamera();
				return;
		}

		switch (_blast._iBonus)
		{
			case 1:
				// Radius 1: the 3 by 3 square around the bomb.
				hitArea(x, y, 1, JewelExplosion.ExplosionType.around, _scoreSystem._iScoreAround);
				_scene.ShakeCamera();
				break;

			case 2:
				hitCell(x, y, JewelExplosion.ExplosionType.horizontal, _scoreSystem._iScoreHorizontal);
				hitLine(x, y, true, JewelExplosion.ExplosionType.horizontal, _scoreSystem._iScoreHorizontal);
				break;

			case 7:
				hitCell(x, y, JewelExplosion.ExplosionType.vertical, _scoreSystem._iScoreVertical);
				hitLine(x, y, false, JewelExplosion.ExplosionType.vertical, _scoreSystem._iScoreVertical);
				break;

			case 3:
				hitCell(x, y, JewelExplosion.ExplosionType.spectrum, _scoreSystem._iScoreSpektrum);
				// A spectrum bomb hit by another bomb aims at the most common colour on the board.
				fireSpectrum(x, y, getCommonColor(), 0);
				break;
		}
	}

	private void hitLine(int x, int y, bool _bRow, JewelExplosion.ExplosionType _eType, int _iScore)
	{
		// The whole row or column is hit; the bomb's own cell, already destroyed, is skipped by
		// hitCell.
		for (int i = 0; i < (_bRow ? _iCols : _iRows); i++)
			hitCell(_bRow ? i : x, _bRow ? y : i, _eType, _iScore);
	}

	private void hitArea(int x, int y, int _iRadius, JewelExplosion.ExplosionType _eType, int _iScore)
	{
		// Cells off the board are rejected by hitCell.
		for (int i = -_iRadius; i <= _iRadius; i++)
		{
			for (int j = -_iRadius; j <= _iRadius; j++)
				hitCell(x + i, y + j, _eType, _iScore);
		}
	}

	// Fireballs from (x, y) to every jewel of the colour (-1: every piece); each one lands in addJewelToDestroy
	private void fireSpectrum(int x, int y, int _iColor, int _iBonus)
	{
		// Positions go into the fireball container's local space, as PlayFireball takes them.
		Vector3 _v3Start = _fireball.transform.InverseTransformPoint(_v3Positions[x, y]);

		for (int i = 0; i < _iCols; i++)
		{
			for (int j = 0; j < _iRows; j++)
			{
				// The source cell and cells already aimed at are skipped, so each cell gets at
				// most one fireball at a time.
				if (!isPossibleGamePosition(i, j) || _bFireTarget[i, j] || (i == x && j == y))
					continue;

				Jewel _jewel = _jewels[i, j];
				// Downfall pieces never get a fireball, and with a colour given only jewels of
				// that type do.
				if (!_jewel.isEnable() || _jewel._iBonus == 4 || (_iColor >= 0 && _jewel._iType != _iColor))
					continue;

				_bFireTarget[i, j] = true;
				_fireball.PlayFireball(i, j, _iBonus, _v3Start, _fireball.transform.InverseTransformPoint(_v3Positions[i, j]));
			}
		}
	}

	private int getCommonColor()
	{
		// Only types 0 to 6 are counted.
		int[] _iCount = new int[7];
		int _iBest = 0;

		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null && _jewel.isEnable() && _jewel._iType >= 0 && _jewel._iType < 7)
				_iCount[_jewel._iType]++;
		}

		// Only a strictly larger count replaces the best, so ties keep the lower colour, and an
		// empty board returns 0.
		for (int i = 1; i < 7; i++)
		{
			if (_iCount[i] > _iCount[_iBest])
				_iBest = i;
		}

		return _iBest;
	}

	// New protection only lasts until the board stands still
	private void releaseProtection()
	{
		_bGlobalProtection = false;
		// All bomb marks are cleared with the protection, so bombs left on the board can be
		// triggered again.
		System.Array.Clear(_bTriggered, 0, _bTriggered.Length);

		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null)
				_jewel.setProtected(false);
		}
	}

	// Wrap lets jewels slide around obstacles; holes that still cannot be filled count as blocked
	private void updateHoles()
	{
		// Blocked marks are dropped whenever anything moves or bombs and fireball cells are
		// pending, since those can open a path to the hole.
		if (_iTotalJewelBlocked > 0 && (_iTotalMovingJewels > 0 || _lBlasts.Count > 0 || _lCells.Count > 0))
		{
			foreach (Jewel _jewel in _jewels)
			{
				if (_jewel != null && _jewel._bBlocked)
					_jewel._bBlocked = false;
			}
			_iTotalJewelBlocked = 0;
		}

		// Counting restarts whenever no unblocked hole waits, something moves or refilling is held
		// back.
		if (_iTotalJewelWaitingToRespawn - _iTotalJewelBlocked <= 0 || _iTotalMovingJewels > 0 || !isRefillAllowed())
		{
			_bWrap = false;
			_iQuietFrames = 0;
			return;
		}

		// Wrap turns on at the 6th quiet frame in a row.
		_iQuietFrames++;
		_bWrap = _iQuietFrames >= _iWRAP_FRAMES;

		// At the 30th quiet frame, and every frame after, each hole still waiting is marked
		// blocked.
		if (_iQuietFrames < _iSTUCK_FRAMES)
			return;

		// Blocked holes are subtracted from the waiting count, so isBoardStill can pass with holes
		// nothing can fill.
		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null && !_jewel.isEnable() && _jewel.isRespawned() && !_jewel._bBlocked)
			{
				_jewel._bBlocked = true;
				_iTotalJewelBlocked++;
			}
		}
	}

	// Downfall pieces on the bottom row fly to the target
	private void updateDownfall()
	{
		// Downfall pieces leave only while falls are allowed, so none leaves during bombs,
		// fireballs or the destroy booster.
		if (!EnableFall())
			return;

		for (int x = 0; x < _iCols; x++)
		{
			// Only the bottom row is checked, and only pieces at rest and ready.
			Jewel _jewel = _jewels[x, 0];
			if (_jewel == null || !_jewel.isEnable() || _jewel._eActualState != Jewel.JewelState.wait || !_jewel.isReadyDownfall())
				continue;

			_jewel.downfallReceiveProperty(_scene._components._goDownfallTarget.transform.position);
			_jewel.startDownfallReceive();
		}
	}

	// Once every piece the level needs is on the board or collected, SceneGame stops arming new ones
	private void checkDownfallDefined()
	{
		if (!_scene.IsModeDownfall())
			return;

		int _iPieces = 0;
		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null && _jewel.isEnable() && _jewel._iBonus == 4)
				_iPieces++;
		}

		// Once the board holds as many pieces as SceneGame's downfall count, it is told to stop
		// arming new ones.
		if (_iPieces >= _scene.getDownfalls())
			_scene.setDownfallProperty();
	}

	//----------------------------------------------
	// Escapers
	//----------------------------------------------

	private bool riseEscapers()
	{
		// Escapers are collected top row first, so the upper ones move up before the ones below.
		List<Jewel> _lEscapers = new List<Jewel>();
		for (int y = _iRows - 1; y >= 0; y--)
		{
			for (int x = 0; x < _iCols; x++)
			{
				Jewel _jewel = _jewels[x, y];
				if (_jewel != null && _jewel.isEnable() && _jewel._iBonus == 5 && _jewel.isPossibleStateToRise())
					_lEscapers.Add(_jewel);
			}
		}

		// True when any escaper moved; updateResolve then waits for the board to settle.
		bool _bRisen = false;
		foreach (Jewel _jewel in _lEscapers)
		{
			if (_jewel.swapEscaperUp())
				_bRisen = true;
		}

		return _bRisen;
	}

	// Whirlpools turn a jewel into an escaper while none is on the board and the level wants more
	private bool spawnEscapers()
	{
		// Nothing spawns outside escape mode or once the level's escaper count is reached.
		if (!_confLevel._bModeEscape || _iEscapersSpawned >= _confLevel._iEscaperCount)
			return false;

		// One escaper at a time: any escaper on the board stops spawning.
		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null && _jewel.isEnable() && _jewel._iBonus == 5)
				return false;
		}

		foreach (EscapeGenerator _generator in _lGenerators)
		{
			if (_generator.isTested())
				continue;

			// Pairs of offsets: the generator's own cell, then up, left, right and down.
			int[] _iOffsets = { 0, 0, 0, 1, -1, 0, 1, 0, 0, -1 };
			for (int i = 0; i < _iOffsets.Length; i += 2)
			{
				int x = _generator._iX + _iOffsets[i], y = _generator._iY + _iOffsets[i + 1];
				if (!isPossibleGamePosition(x, y))
					continue;

				Jewel _jewel = _jewels[x, y];
				// Only a plain jewel at rest with a colour type below 100 can become an escaper.
				if (!_jewel.isEnable() || _jewel._iBonus != 0 || _jewel._iExtra != 0 || _jewel._iType >= 100 || _jewel._eActualState != Jewel.JewelState.wait)
					continue;

				_jewel.setEscapeObject(5);
				_jewel.playAudio(_jewel._sounds._escaperAudio);
				playSound(_scene._sounds._acEscaper);
				// Each generator spawns at most once per move; startMove resets them.
				_generator.setTested();
				_iEscapersSpawned++;
				return true;
			}
		}

		return false;
	}

	//----------------------------------------------
	// Happy moment
	//----------------------------------------------

	public void playHappyMoment(int _iRemainingMoves)
	{
		// Each remaining move becomes a fireball, the first at once and then one every 0.2
		// seconds.
		_bHappy = true;
		_iHappyMoves = _iRemainingMoves;
		_fHappyNext = Time.time;
		_iCascade = 1;
		// An armed destroy booster is disarmed without giving it back.
		SetBonusActive(false);
		deselect();
		stopHints();
		_message.PlayMessage(MessageController.M_HAPPY_MOMENT);
		_eTurn = TurnState.happy;
	}

	// Each leftover move sends a fireball that makes a bomb, then every bomb goes off until none is left
	private void updateHappy()
	{
		// With 3 moves left, fireballs go at t, t + 0.2 and t + 0.4, and each one lowers the move
		// count.
		if (_iHappyMoves > 0)
		{
			if (Time.time < _fHappyNext)
				return;

			_fHappyNext = Time.time + _fHAPPY_STEP;
			_iHappyMoves--;
			// The move is spent even when no jewel is left to aim at.
			_scene.updateMoves();
			launchHappyFireball();
			return;
		}

		// Runs made by the new bombs are resolved first, each step on a still board.
		if (resolveRuns())
			return;

		// Every bomb left is hit each pass, then the board settles again, until no bomb remains
		// and the level is judged.
		if (happyMomentBombExists())
		{
			for (int x = 0; x < _iCols; x++)
			{
				for (int y = 0; y < _iRows; y++)
				{
					if (isPossibleGamePosition(x, y) && _jewels[x, y].isEnable() && isBomb(_jewels[x, y]._iBonus))
						hitCell(x, y, JewelExplosion.ExplosionType.classic, _scoreSystem._iScoreJewel);
				}
			}
			return;
		}

		// The level is judged once no bomb remains.
		_eTurn = TurnState.check;
	}

	private void launchHappyFireball()
	{
		// Only plain jewels at rest that no fireball targets yet can become bombs.
		List<int> _lCandidates = new List<int>();
		for (int x = 0; x < _iCols; x++)
		{
			for (int y = 0; y < _iRows; y++)
			{
				if (isPlainJewel(x, y) && !_bFireTarget[x, y])
					_lCandidates.Add(x + y * _iCols);
			}
		}

		if (_lCandidates.Count == 0)
			return;

		// Cells are encoded as x + y * columns and decoded below.
		int _iCell = _lCandidates[Random.Range(0, _lCandidates.Count)];
		int _iX = _iCell % _iCols, _iY = _iCell / _iCols;
		int[] _iBombs = { 1, 2, 7 };

		_bFireTarget[_iX, _iY] = true;
		// The fireball starts above the middle column two rows over the top row, since
		// getActivatePosition adds one row step per row above the top.
		_fireball.PlayFireBallHappyMoment(_iX, _iY, _iBombs[Random.Range(0, _iBombs.Length)],
			_fireball.transform.InverseTransformPoint(getActivatePosition(_iCols / 2, _iRows + 1)),
			_fireball.transform.InverseTransformPoint(_v3Positions[_iX, _iY]));
	}

	public bool happyMomentBombExists()
	{
		if (_jewels == null)
			return false;

		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null && _jewel.isEnable() && isBomb(_jewel._iBonus))
				return true;
		}

		return false;
	}

	//----------------------------------------------
	// Boosters
	//----------------------------------------------

	public void GetBonusMove()
	{
		// One bonus move at a time, never in time mode; spendBooster also needs a still idle
		// board.
		if (_bFreeMove || _scene.IsModeTime() || !spendBooster("bonusMove"))
			return;

		_bFreeMove = true;
		setBoosterSprite(_scene._components._goBonusMoveSprite, true, 1);
		playSound(_scene._sounds._acExtraMoveBooster);
	}

	public void SetBonusActive(bool _bActive)
	{
		// Disarming gives no booster back.
		if (!_bActive)
		{
			_bDestroyArmed = false;
			setBoosterSprite(_scene._components._goBonusDestroySprite, false, 0);
			return;
		}

		// Arming spends the booster at once, before any cell is chosen.
		if (_bDestroyArmed || !spendBooster("bonusDestroy"))
			return;

		_bDestroyArmed = true;
		deselect();
		setBoosterSprite(_scene._components._goBonusDestroySprite, true, 0);
		playSound(_scene._sounds._acBooster);
	}

	public void GetBonusRandom()
	{
		List<int> _lCandidates = new List<int>();
		// Candidates are gathered only when the booster can be used, so an unusable booster is not
		// spent.
		if (canUseBooster())
		{
			for (int x = 0; x < _iCols; x++)
			{
				for (int y = 0; y < _iRows; y++)
				{
					if (isPlainJewel(x, y))
						_lCandidates.Add(x + y * _iCols);
				}
			}
		}

		// With no plain jewel on the board nothing is spent.
		if (_lCandidates.Count == 0 || !spendBooster("bonusRandom"))
			return;

		deselect();
		stopHints();
		_lRandomTargets.Clear();
		Transform _tParent = _gameObjects._goUniversalContainer.transform;

		// Up to three distinct jewels; fewer candidates give fewer scarabs.
		for (int i = 0; i < _iRANDOM_BOOSTER_JEWELS && _lCandidates.Count > 0; i++)
		{
			int _iCell = _lCandidates[Random.Range(0, _lCandidates.Count)];
			// Removing the drawn cell keeps the same jewel from being picked twice.
			_lCandidates.Remove(_iCell);
			Jewel _jewel = _jewels[_iCell % _iCols, _iCell / _iCols];
			_lRandomTargets.Add(_jewel);

			GameObject _goScarab = Instantiate(_goPrefRandomScarab, _tParent);
			_goScarab.SetActive(true);
			_goScarab.GetComponent<RandomScarab>().SetDestination(_tParent.InverseTransformPoint(_jewel.transform.position));
		}

		// While set, isBoardStill and EnableFall... the board counts as not still until the
		// targets change, 1.2 seconds later.
		_bRandomBonus = true;
		_fRandomEnd = Time.time + _fRANDOM_BOOSTER_TIME;
		setBoosterSprite(_scene._components._goBonusRandomSprite, true, 2);
		playSound(_scene._sounds._acRandomBooster);
		_eTurn = TurnState.randomBooster;
	}

	private void updateRandomBooster()
	{
		if (Time.time < _fRandomEnd)
			return;

		// Each target becomes a classic, horizontal or vertical bomb at random.
		int[] _iBombs = { 1, 2, 7 };
		foreach (Jewel _jewel in _lRandomTargets)
		{
			// A target destroyed or changed meanwhile is skipped.
			if (!_jewel.isEnable() || _jewel._iBonus != 0)
				continue;

			_jewel._components._goRandomBooster.SetActive(true);
			_jewel.setMultiplicator(1);
			_jewel.setBombByBonus(_iBombs[Random.Range(0, _iBombs.Length)]);
		}

		_lRandomTargets.Clear();
		_bRandomBonus = false;
		setBoosterSprite(_scene._components._goBonusRandomSprite, false, 2);
		// Resolving as a booster, not a move: escapers do not rise or spawn.
		_bMoveMade = false;
		_eTurn = TurnState.resolve;
	}

	private void startDestroyBooster(int x, int y)
	{
		Jewel _jewel = _jewels[x, y];
		// A tap on a hole or a downfall piece does nothing and the booster stays armed.
		if (!_jewel.isEnable() || _jewel._iBonus == 4)
			return;

		_bDestroyArmed = false;
		setBoosterSprite(_scene._components._goBonusDestroySprite, false, 0);
		resetAutohint();

		// Falls stop through EnableFall while the booster animation plays.
		_bDestroyAnim = true;
		_jDestroy = _jewel;
		_jewel.playAnimation(_jewel._animations._DestroyBooster);
		playSound(_scene._sounds._acDestroyBooster);
		_eTurn = TurnState.destroyBooster;
	}

	private void updateDestroyBooster()
	{
		// The hit waits for the animation to end.
		if (_jDestroy.isPlaying())
			return;

		_bDestroyAnim = false;
		_iCascade = 1;
		_bMoveMade = false;
		// Scored as a plain jewel of cascade 1; on a box it removes a layer, on a rope jewel the
		// rope rule applies, and an untriggered bomb joins a wave.
		hitCell(_jDestroy._iX, _jDestroy._iY, JewelExplosion.ExplosionType.classic, _scoreSystem._iScoreJewel);
		_eTurn = TurnState.resolve;
	}

	private bool canUseBooster()
	{
		// The same conditions input needs, except the scene's controls and moves.
		return _bStarted && !_bPause && _eTurn == TurnState.idle && SceneGame.getGameState() == GameState.play && isBoardStill();
	}

	private bool spendBooster(string _sKey)
	{
		// The stock lives in PlayerPrefs under the key and drops by one only when the booster can
		// be used.
		int _iCount = PlayerPrefs.GetInt(_sKey, 0);
		if (_iCount <= 0 || !canUseBooster())
			return false;

		// The scene refreshes its booster display right after the stock changes.
		PlayerPrefs.SetInt(_sKey, _iCount - 1);
		_scene.SetBonuses();
		_scene.SetBonusTexts();
		return true;
	}

	private void setBoosterSprite(GameObject _goSprite, bool _bActive, int _iIdx)
	{
		_goSprite.GetComponent<tk2dSprite>().SetSprite((_bActive ? "boost_active/" : "boost_inactive/") + _iIdx);
	}

	private void playSound(AudioClip _clip)
	{
		// Sounds play only while the "music" preference reads 0, which is also its value when
		// never set.
		if (PlayerPrefs.GetInt("music") != 0)
			return;

		// One AudioSource: a new sound replaces the one playing.
		_audio.clip = _clip;
		_audio.Play();
	}

	//----------------------------------------------
	// Hints
	//----------------------------------------------

	public void resetAutohint()
	{
		_fIdle = 0f;
		stopHints();
	}

	private void stopHints()
	{
		// Nothing to stop while no hint is shown.
		if (!_bHintOn)
			return;

		_bHintOn = false;
		foreach (Jewel _jewel in _alHint)
		{
			// Jewels destroyed since the hint started are skipped.
			if (_jewel != null && _jewel.isEnable())
				_jewel.stopAutohint();
		}
		_alHint.Clear();
	}

	//----------------------------------------------
	// State of the board
	//----------------------------------------------

	// Nothing moves, falls, explodes, flies or waits
	private bool isBoardStill()
	{
		// Holes count as still only when all of them are blocked.
		if (_iTotalMovingJewels != 0 || _iTotalJewelWaitingToRespawn - _iTotalJewelBlocked != 0 || _iTotalRunningExplosion != 0)
			return false;

		// Pending bombs, fireballs, a shrink, the destroy booster, the random booster and a
		// reshuffle each keep the board busy.
		if (!EnableFall() || _bRandomBonus || _reshuffle.isProgress())
			return false;

		// A single enabled jewel not in the wait state keeps the board busy.
		foreach (Jewel _jewel in _jewels)
		{
			if (_jewel != null && _jewel.isEnable() && _jewel._eActualState != Jewel.JewelState.wait)
				return false;
		}

		return true;
	}

	private bool isJewelWaiting(Jewel _jewel)
	{
		return _jewel._eActualState == Jewel.JewelState.wait;
	}

	private bool isScoreLanded()
	{
		// True after three frames in a row with the same score.
		return _iStableFrames >= _iSCORE_FRAMES;
	}

	private bool isPlainJewel(int x, int y)
	{
		if (!isPossibleGamePosition(x, y))
			return false;

		Jewel _jewel = _jewels[x, y];
		// Plain: enabled, no bonus, no rope, colour type below 100 and at rest.
		return _jewel.isEnable() && _jewel._iBonus == 0 && _jewel._iExtra == 0 && _jewel._iType < 100 && _jewel._eActualState == Jewel.JewelState.wait;
	}

	private bool isBomb(int _iBonus)
	{
		// Downfall pieces (4) and escapers (5) are not bombs, and boxes use 10 to 12.
		return _iBonus == 1 || _iBonus == 2 || _iBonus == 3 || _iBonus == 7;
	}

	private bool isBox(int _iBonus)
	{
		// Box values run from 10 to 12.
		return _iBonus >= 10 && _iBonus <= 12;
	}

	//----------------------------------------------
	// Members the board classes use
	//----------------------------------------------

	public LevelConfig getLevelProp()
	{
		return _confLevel;
	}

	public GameConfig getGameProp()
	{
		return _confGame;
	}

	public SceneGame GetSceneGame()
	{
		return _scene;
	}

	public ScoreSystem getScoreSystem()
	{
		return _scoreSystem;
	}

	public Jewel[,] getAllJewels()
	{
		return _jewels;
	}

	public JewelExplosion[,] getAllExplosions()
	{
		return _explosions;
	}

	public bool isPossiblePosX(int x)
	{
		return x >= _confGame._iStartValue && x < _iCols;
	}

	public bool isPossiblePosY(int y)
	{
		return y >= _confGame._iStartValue && y < _iRows;
	}

	public bool isPossibleGamePosition(int x, int y)
	{
		// A negative layout value marks a cell that is not part of the board.
		return isPossiblePosX(x) && isPossiblePosY(y) && _confLevel._iGameWorld[getIndex(x, y)] >= 0;
	}

	// The jewel can be swapped away: idle, free of ropes and boxes
	public bool isPossibleHintGamePosition(int x, int y)
	{
		if (!isPossibleGamePosition(x, y))
			return false;

		Jewel _jewel = _jewels[x, y];
		// Swappable: enabled, not blocked, at rest, without rope and not a box.
		return _jewel.isEnable() && !_jewel.IsBlocked() && _jewel._eActualState == Jewel.JewelState.wait && _jewel._iExtra == 0 && !isBox(_jewel._iBonus);
	}

	public bool isPossibleToDestroy(int x, int y, bool _bCenter)
	{
		if (!isPossibleGamePosition(x, y))
			return false;

		Jewel _jewel = _jewels[x, y];
		// Unlike a swap, a jewel in the activate state can also be destroyed.
		return _jewel.isEnable() && !_jewel.IsBlocked() && (_jewel._eActualState == Jewel.JewelState.wait || _jewel._eActualState == Jewel.JewelState.activate) && !isBox(_jewel._iBonus);
	}

	public bool IsBonusOrExtra(int x, int y)
	{
		if (!isPossibleGamePosition(x, y))
			return false;

		Jewel _jewel = _jewels[x, y];
		// Ropes, downfall pieces and boxes count here; escapers do not.
		return _jewel._iExtra > 0 || _jewel._iBonus == 4 || isBox(_jewel._iBonus);
	}

	public bool isPossibleToReshuffle(int x, int y)
	{
		return isPossibleGamePosition(x, y) && _jewels[x, y].isEnable();
	}

	public bool isSpecialObjectToReshuffle(int x, int y)
	{
		Jewel _jewel = _jewels[x, y];
		// Unlike IsBonusOrExtra, escapers count as special here.
		return _jewel._iExtra > 0 || _jewel._iBonus == 4 || _jewel._iBonus == 5 || isBox(_jewel._iBonus);
	}

	public Vector3 GetTargetPosition(int x, int y)
	{
		return _v3Positions[x, y];
	}

	// Above the board for y beyond the top row
	public Vector3 getActivatePosition(int x, int y)
	{
		// With 9 rows, y = 10 gives the top row's position plus two row steps.
		return _v3Positions[x, _iRows - 1] + _v3RowStep * (y - (_iRows - 1));
	}

	public void ChangeSwapMatrix(int _iX1, int _iY1, int _iX2, int _iY2)
	{
		// The same cell is left alone; otherwise the two array entries and their coordinates are
		// swapped.
		if (_iX1 == _iX2 && _iY1 == _iY2)
			return;

		Jewel _jewel1 = _jewels[_iX1, _iY1];
		Jewel _jewel2 = _jewels[_iX2, _iY2];
		_jewels[_iX1, _iY1] = _jewel2;
		_jewels[_iX2, _iY2] = _jewel1;

		// Either side may be null, as in a hole; then only the other jewel's coordinates change.
		if (_jewel1 != null)
		{
			_jewel1._iX = _iX2;
			_jewel1._iY = _iY2;
		}

		if (_jewel2 != null)
		{
			_jewel2._iX = _iX1;
			_jewel2._iY = _iY1;
		}
	}

	public bool isAnimated()
	{
		// True before the board is built or while paused.
		return !_bStarted || _bPause;
	}

	public bool IsClassicBombAnim()
	{
		return _bClassicBombAnim;
	}

	public bool IsRandomBonusActive()
	{
		return _bRandomBonus;
	}

	// Nothing falls while bombs, fireballs or the destroy booster still act on fixed cells
	public bool EnableFall()
	{
		// Falls wait for every effect that hits fixed cells, so no jewel moves into a cell about
		// to be hit.
		return !_bDestroyAnim && !_bClassicBombAnim && _lBlasts.Count == 0 && _lCells.Count == 0 && !_fireball.isFireballsInProgress();
	}

	public bool EnableSideFall()
	{
		// Side falls and wrap both follow the same quiet-frame flag from updateHoles.
		return _bWrap;
	}

	public bool enableWrap()
	{
		return _bWrap;
	}

	// Refill allowed
	public bool isRefillAllowed()
	{
		// Refill also waits for running explosions to end.
		return _iTotalRunningExplosion == 0 && EnableFall();
	}

	public bool isEnableHappyMoment()
	{
		return _bHappy;
	}

	public bool isEnableAddDownfall()
	{
		return _bAddDownfall;
	}

	public void setEnableDownfall(bool _bEnable)
	{
		_bAddDownfall = _bEnable;
	}

	public bool isAllBlocksDestroyed()
	{
		// True on a level without blocks too, since 0 >= 0.
		return _iBlocksDestroyed >= _iBlocksTotal;
	}

	public void AddRunningExplosion()
	{
		// Each add must be matched by a remove, or isBoardStill never passes.
		_iTotalRunningExplosion++;
	}

	public void RemoveRunningExplosion()
	{
		_iTotalRunningExplosion--;
	}

	public void incAllBlockDestroy()
	{
		// Each destroyed block adds block points; in block mode SceneGame gets the running count.
		_iBlocksDestroyed++;
		_scene.incScore(_scoreSystem._iScoreBlock);

		if (_scene.IsModeBlock())
			_scene.updateBlocksCount(_iBlocksDestroyed);
	}

	public void incDownfalls()
	{
		_scene.incScore(_scoreSystem._iScoreDownFall);
		playSound(_scene._sounds._acDownfall);

		if (_scene.IsModeDownfall())
		{
			// In downfall mode the count goes up and the scene's piece flag is cleared.
			_scene.updateDownfallsCount(1);
			_scene._bDownfallObjWasDefined = false;
		}
	}

	public void callGameOver()
	{
		// No second game over once the game is lost.
		if (SceneGame.getGameState() != GameState.lose)
			_scene.setGameOver();
	}

	public void addJewelToDestroy(int x, int y)
	{
		// The cell is free for new fireballs, and its hit waits for the next updateCells; with 8
		// columns, (3, 2) is stored as 19.
		_bFireTarget[x, y] = false;
		_lCells.Add(x + y * _iCols);
	}

	public void setCheckCombo(bool _bCheck)
	{
		_bCheckForCombo = _bCheck;
	}
}
