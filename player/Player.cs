/*
 * Reads commands from standard input, one a line, and turns them into the calls and messages the
 * game would get from a device. Start builds the AppController root, gives every scene object its
 * name, parent scene and the values a scene would hold, and only then activates the root. Run
 * splits each line and routes it: taps go by reflection to the ButtonsController object or an
 * active scene, swipes and touches go through LeanTouch, and most commands end with one frame.
 * Show writes the active scenes, visible texts, sprites outside the board and, in a level, a text
 * grid of the board built from Game's arrays.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using Lean.Touch;

/// <summary>
/// Unity's player for this game: builds what the scene would hold, runs the frames and turns the
/// device's input, one command a line, into the messages Unity and its plug-ins would send.
/// </summary>
public class Player
{
	/// <summary>
	/// Kept from Start so commands reach the buttons object, the scenes and the board without
	/// searching every object.
	/// </summary>
	public AppController		_appController;
	public ScenesController		_scrScenes;
	public GameObject			_goButtons;

	/// <summary>
	/// Index for index with the object and type arrays in Start and with sceneObjects; index 2 is
	/// the game board scene, which Start and Show treat apart.
	/// </summary>
	private static readonly string[] _sSceneNames = { "0.SceneMenu", "1.SceneSelectLevel", "2.SceneGame", "3.SceneGamePause", "4.SceneGameOver", "5.SceneInstruction", "6.SceneAbout", "7.SceneLevel", "9.SceneLuckyWheel" };
	/// <summary>
	/// Seconds handed to SetShowTime on every scene but the game scene.
	/// </summary>
	private const float _fSHOW_TIME = 0.5f;
	/// <summary>
	/// Parent scene of each entry of _sSceneNames at the same index; for example the pause screen
	/// (index 3) gets the game scene and the game scene (index 2) gets the pause screen.
	/// </summary>
	private static readonly eScenes[] _eParents = { eScenes._eSceneMenu, eScenes._eSceneMenu, eScenes._eSceneGamePause, eScenes._eSceneGame, eScenes._eSceneSelectLevel, eScenes._eSceneMenu, eScenes._eSceneMenu, eScenes._eSceneSelectLevel, eScenes._eSceneMenu };

	public static void Main(string[] args)
	{
		// Without --seed the tick count seeds the run, so two runs differ; with "--seed 42" Random
		// gives the same sequence each time.
		int _iSeed = Environment.TickCount;
		// The bound i + 1 < Length ignores a trailing --seed with no value, and a later --seed
		// overrides an earlier one; a value that is not a number makes int.Parse throw before the
		// game starts.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seed") _iSeed = int.Parse(args[i + 1]);
		}
		Player _player = Start(_iSeed);
		string _sLine;
		// QuitRequested is tested before a line is read, so no line is consumed once the game asks
		// to quit; end of input or a "quit" line also ends the loop.
		while (!StandIn.QuitRequested && (_sLine = Console.ReadLine()) != null)
		{
			if (_sLine.Trim() == "quit") break;
			string _sOut = _player.Run(_sLine);
			if (_sOut.Length > 0) Console.Write(_sOut);
		}
	}

	/// <summary>
	/// Builds the root with AppController and the scene objects the blank scene gives, sets what no
	/// blank can give (names, parent scenes, array sizes, cross-references, inspector values), then
	/// activates the root so AppController.Awake starts the game.
	/// </summary>
	public static Player Start(int _iSeed)
	{
		// Reset and seeding come before any object exists, so every component that draws a random
		// number draws from the seeded sequence.
		StandIn.Reset();
		UnityEngine.Random.InitState(_iSeed);

		Player _player = new Player();
		GameObject _goRoot = new GameObject("AppController");
		// The root stays inactive while the controller is added and every field is set below, so
		// AppController.Awake runs only when the root is activated at the end of Start.
		_goRoot.SetActive(false);
		AppController _app = _goRoot.AddComponent<AppController>();
		_player._appController = _app;
		// Every tap command sends its handler to this object first, before trying the scenes.
		_player._goButtons = _app._controllers._goControllerButtons;

		GameObject _goCamera = _app._components._goMainCamera;
		// The tag lets Camera.main find this camera, which cellOnScreen and the board's touch
		// handling use to map between screen and world.
		_goCamera.tag = "MainCamera";
		_goCamera.GetComponent<Camera>();
		_goCamera.transform.position = new Vector3(0, 0, -10);

		ScenesController _scenes = _app._controllers._goControllerScenes.GetComponent<ScenesController>();
		_player._scrScenes = _scenes;
		// These two arrays must keep the order of _sSceneNames and _eParents, since the loop pairs
		// object, component type, name and parent by index.
		GameObject[] _goScenes = { _scenes._scenes._goSceneMenu, _scenes._scenes._goSceneSelectLevel, _scenes._scenes._goSceneGame, _scenes._scenes._goSceneGamePause, _scenes._scenes._goSceneGameOver, _scenes._scenes._goSceneInstruction, _scenes._scenes._goSceneAbout, _scenes._scenes._goSceneLevel, _scenes._scenes._goSceneLuckyWheel };
		Type[] _tScenes = { typeof(SceneMenu), typeof(SceneSelectLevel), typeof(SceneGame), typeof(SceneGamePause), typeof(SceneGameOver), typeof(SceneInstruction), typeof(SceneAbout), typeof(SceneLevel), typeof(SceneLuckyWheel) };
		// Each scene is named, given its parent and hidden; the Scene cast needs the component at
		// that index to be of the listed type.
		for (int i = 0; i < _goScenes.Length; i++)
		{
			_goScenes[i].name = _sSceneNames[i];
			((Scene)_goScenes[i].GetComponent(_tScenes[i]))._eParentScene = _eParents[i];
			_goScenes[i].SetActive(false);
		}

		// Only the menu, level select, game, pause, game over and lucky wheel scenes (indices 0 to
		// 4 and 8) need extra objects and values.
		setMenu(_goScenes[0].GetComponent<SceneMenu>());
		setSelectLevel(_goScenes[1].GetComponent<SceneSelectLevel>());
		setGame(_goScenes[2].GetComponent<Game>());
		setPause(_goScenes[3].GetComponent<SceneGamePause>());
		setGameOver(_goScenes[4].GetComponent<SceneGameOver>());
		setLuckyWheel(_goScenes[8].GetComponent<SceneLuckyWheel>());

		// Activation is the last step of building, so Awake sees every name, parent and array
		// filled in above.
		_goRoot.SetActive(true);
		// The show time the screens' show clips would give, so that input stays paused through a
		// screen change; the board keeps its own.
		for (int i = 0; i < _goScenes.Length; i++)
		{
			// Set after activation, and never on index 2, the game scene.
			if (i != 2) ((Scene)_goScenes[i].GetComponent(_tScenes[i])).SetShowTime(_fSHOW_TIME);
		}
		return _player;
	}

	private static GameObject child(GameObject _goParent, string _sName)
	{
		// An empty named object placed under the parent, used for the scene parts that only need
		// to exist.
		GameObject _go = new GameObject(_sName);
		_go.transform.parent = _goParent.transform;
		return _go;
	}

	// An Animation whose Play() without a name has a default clip to play.
	private static GameObject withClip(GameObject _go)
	{
		Animation _anim = _go.GetComponent<Animation>();
		// An existing clip is kept; a missing one gets an empty clip named after the object, so a
		// later Play() without a name has something to play.
		if (_anim.clip == null) _anim.clip = new AnimationClip { name = _go.name };
		return _go;
	}

	// A window or group with the objects shown inside it.
	private static void inside(GameObject _goWindow, params GameObject[] _goInside)
	{
		// Reparenting makes the objects follow the window's active state: hiding the window hides
		// them.
		foreach (GameObject _go in _goInside) _go.transform.parent = _goWindow.transform;
	}

	// A window the scene holds hidden, with the objects shown inside it.
	private static void hidden(GameObject _goWindow, params GameObject[] _goInside)
	{
		inside(_goWindow, _goInside);
		// Parented before the window is hidden, so the objects inside are hidden with it.
		_goWindow.SetActive(false);
	}

	private static void setMenu(SceneMenu _menu)
	{
		// The quit window with its label and two buttons, and the mask behind it, start hidden.
		hidden(_menu._components._goQuitWindow, _menu._components._goQuitLabel, _menu._components._goBtnQuitYes, _menu._components._goBtnQuitNo);
		_menu._components._goQuitMask.SetActive(false);
		// Two glint objects with clips fill the menu's glint array; the cloud moves at speed 5 and
		// the counter goes under the menu's parent, not the menu.
		_menu._components._goButtonGlints = new GameObject[] { withClip(child(_menu.gameObject, "Glint1")), withClip(child(_menu.gameObject, "Glint2")) };
		child(_menu.gameObject, "Cloud").AddComponent<Clouds>().speed = 5;
		child(_menu.gameObject, "SmallWisp").AddComponent<SmallWisp>();
		child(_menu.gameObject, "Kuriatko").AddComponent<Kuriatko>();
		child(_menu.transform.parent.gameObject, "FPSCounter").AddComponent<FPSCounter>();
	}

	private static void setSelectLevel(SceneSelectLevel _select)
	{
		// Counts the level files Stage_00/levels1, levels2 and so on up to the first missing one;
		// with levels1 to levels3 present and levels4 absent the select screen gets 3 buttons, and
		// with no levels1 it gets none.
		int _iLevels = 0;
		while (Resources.Load<TextAsset>("Stage_00/levels" + (_iLevels + 1)) != null) _iLevels++;
		_select._components._goBtnLevels = new GameObject[_iLevels];

		// The button prefab is an asset, not a shown part of the scene.
		GameObject _goPrefab = _select._components._goBtnLevelPrefab;
		// The prefab goes under an inactive "Assets" object, so it is never active in the
		// hierarchy: Show skips it and find returns it only when no shown object has the name.
		GameObject _goAssets = new GameObject("Assets");
		_goAssets.SetActive(false);
		_goPrefab.transform.parent = _goAssets.transform;
		Transform _t = _goPrefab.transform;
		ButtonLevel _btn = _goPrefab.GetComponent<ButtonLevel>();
		// Each path must match the prefab's children; Transform.Find returns null for a missing
		// path and the .gameObject call then throws.
		_btn._components._goUnlock = _t.Find("1.Content/3.Unlock").gameObject;
		_btn._components._goLock = _t.Find("1.Content/2.Lock").gameObject;
		_btn._components._goLock.AddComponent<tk2dSprite>().SetSprite("lock");
		_btn._components._goStar1 = _t.Find("1.Content/4.Stars/1.Star/1.Graphics").gameObject;
		_btn._components._goStar2 = _t.Find("1.Content/4.Stars/2.Star/1.Graphics").gameObject;
		_btn._components._goStar3 = _t.Find("1.Content/4.Stars/3.Star/1.Graphics").gameObject;
		_btn._components._goFntLvlNum = _t.Find("1.Content/3.Unlock/TxtFnt").gameObject;
		_btn._goSprButton = _t.Find("1.Content/1.Background/Graphics").gameObject;
		child(_select.gameObject, "PackLine").AddComponent<SceneLevelsPackLineEff>();
	}

	private static AudioClip[] clips(string _sName, int _iCount)
	{
		AudioClip[] _acClips = new AudioClip[_iCount];
		// Clips are named by index, for example blockBreak0 to blockBreak2 for a count of 3.
		for (int i = 0; i < _iCount; i++) _acClips[i] = new AudioClip { name = _sName + i };
		return _acClips;
	}

	private static void setGame(Game _game)
	{
		GameObjects _objects = _game._gameObjects;
		// The jewel, tile, explosion, generator and scarab prefabs get their components here;
		// Game.addBlast picks Random.Range(0, Length) from _bombExplosion, so that array must not
		// be empty, and with length 1 it always picks index 0.
		JewelSounds _sounds = _objects._goPrefGameObj.AddComponent<Jewel>()._sounds;
		_sounds._destroyJewel = clips("destroyJewel", 1);
		_sounds._createBomb = clips("createBomb", 1);
		_sounds._bombExplosion = clips("bombExplosion", 1);
		_sounds._boxAudio = clips("boxAudio", 2);
		_objects._goPrefTileObj.AddComponent<Block>()._acBlockBreak = clips("blockBreak", 3);
		_objects._goPrefGameExplosion.AddComponent<JewelExplosion>();
		_objects._goPrefEscapeGenerator.AddComponent<EscapeGenerator>();
		_game._goPrefRandomScarab.AddComponent<RandomScarab>();

		SceneGameComponents _c = _game.GetComponent<SceneGame>()._components;
		// Each mode's labels go inside their rules group, so showing or hiding the group shows or
		// hides its labels.
		inside(_c._goRulesMoves, _c._goModeLblMoves);
		inside(_c._goRulesTime, _c._goModeLblTime);
		inside(_c._goRulesBlocks, _c._goModeLblBlocksBlocks, _c._goModeLblBlocksMoves);
		inside(_c._goRulesDownfall, _c._goModeLblDownfallFalls, _c._goModeLblDownfallMoves);
		inside(_c._goRulesEscape, _c._goModeLblEscapeEscp, _c._goModeLblEscapelMoves);

		ScoreSystem _score = _game._scoreSystem;
		// Points per event; Game multiplies _iScoreJewel by its cascade count, so a jewel of the
		// swap's own match gives 20 and one of the next cascade gives 40.
		_score._iScoreJewel = 20;
		_score._iScoreVertical = 60;
		_score._iScoreHorizontal = 60;
		_score._iScoreAround = 80;
		_score._iScoreSpektrum = 100;
		_score._iScoreHorVerComb = 120;
		_score._iScoreAroundComb = 150;
		_score._iScoreDoubleAroundComb = 200;
		_score._iScoreBlock = 50;
		_score._iScoreBox = 40;
		_score._iScoreCage = 30;
		_score._iScoreHappyMmnt = 100;
		_score._iScoreDownFall = 200;
		_score._iScoreEscape = 200;
	}

	private static void setPause(SceneGamePause _pause)
	{
		SceneGamePauseComponents _c = _pause._components;
		// The confirm window with its label and both buttons starts hidden.
		hidden(_c._goConfirmWindow, _c._goConfirmLabel, _c._goBtnConfirmYes, _c._goBtnConfirmNo);
	}

	private static void setGameOver(SceneGameOver _over)
	{
		SceneGameOverComponents _c = _over._components;
		// The win window with its reward parts starts hidden, and so does the store window with
		// its rate window, thanks window and button.
		hidden(_c._goWinWindow, _c._goTopLabel, _c._goCount, _c._goDesc, _c._goBooster);
		hidden(_c._goStoreWindow, _c._goStoreRateWindow, _c._goStoreThanksWindow, _c._goStoreBtn);
		inside(_c._goStoreRateWindow, _c._goStoreHeader, _c._goStoreText);
		inside(_c._goStoreThanksWindow, _c._goStoreThanks);
		_c._goMask.SetActive(false);
		withClip(_c._goSprStar1);
		withClip(_c._goSprStar2);
		withClip(_c._goSprStar3);
		// Five stars and five rated stars named "1.Star" to "5.Star" and "1.Rated" to "5.Rated" go
		// into the rate window; only the rated ones get clips.
		_c._goStoreStars = new GameObject[5];
		_c._goStoreStarsRated = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			_c._goStoreStars[i] = child(_c._goStoreRateWindow, (i + 1) + ".Star");
			_c._goStoreStarsRated[i] = withClip(child(_c._goStoreRateWindow, (i + 1) + ".Rated"));
		}
	}

	private static void setLuckyWheel(SceneLuckyWheel _wheel)
	{
		LuckyWheelComponents _c = _wheel._components;
		// The spin button gets this name, which is the name a tap command's object argument must
		// give to reach it.
		_c._goBtnSpin.name = "2.BtnSpin";
		// The reward window shows over the mask the spin turns on
		inside(_c._goWinWindow, _c._goTopLabel, _c._goCount, _c._goDesc, _c._goBooster);
		// The win window goes inside the mask and the mask starts hidden, so turning the mask on
		// shows the reward window with it.
		hidden(_c._goMask, _c._goWinWindow);
		LuckyWheelController _controller = _c._goWheel.GetComponent<LuckyWheelController>();
		_controller._goLuckyWheel = _wheel.gameObject;
		// Eight selectors named Selector1 to Selector8, each with a clip, and one ease-in-out
		// curve from 0 to 1 for the wheel.
		_controller._goSelectors = new GameObject[8];
		for (int i = 0; i < 8; i++) _controller._goSelectors[i] = withClip(child(_c._goWheel, "Selector" + (i + 1)));
		_controller.animationCurves = new List<AnimationCurve> { AnimationCurve.EaseInOut(0, 0, 1, 1) };
	}

	/*************************************************
	 * DEVICE INPUT
	 */
	public void Frames(int _iFrames)
	{
		// Stops early once the game asks to quit, so a long wait does not run frames past it.
		for (int i = 0; i < _iFrames && !StandIn.QuitRequested; i++) StandIn.Frame();
	}

	/// <summary>Runs one command line, then one frame; returns what it prints.</summary>
	public string Run(string _sLine)
	{
		// Runs of spaces collapse, so "tap  X" works; a blank line prints nothing and runs no
		// frame.
		string[] _sArgs = _sLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (_sArgs.Length == 0) return string.Empty;
		try
		{
			// A command with too few arguments, such as "swipe 1", throws an index error that is
			// caught here; no frame runs for it, since the frame follows the command.
			// TargetInvocationException is unwrapped so the log shows the handler's own exception.
			return command(_sArgs);
		}
		catch (Exception e)
		{
			// As Unity does with an exception in a message handler: logged, and the game goes on.
			StandIn.LogException(e is TargetInvocationException ? e.InnerException : e);
			return string.Empty;
		}
	}

	private string command(string[] _sArgs)
	{
		// Commands that print nothing return an empty string, which Main skips.
		string _sOut = string.Empty;
		// Only tap and back wait for the game to take input again; swipes and touches go through
		// at once.
		if (_sArgs[0] == "tap" || _sArgs[0] == "back") awaitInput();
		switch (_sArgs[0])
		{
			case "tap":
				// Arguments are the handler name and an optional object name.
				_sOut = tap(_sArgs[1], _sArgs.Length > 2 ? _sArgs[2] : null);
				break;
			case "swipe":
				_sOut = swipe(int.Parse(_sArgs[1]), int.Parse(_sArgs[2]), _sArgs[3]);
				break;
			case "touch":
				// With a cell given the tap lands on that cell's screen point, otherwise on the
				// screen centre.
				if (_sArgs.Length > 2) LeanTouch.SimulateTap(cellOnScreen(int.Parse(_sArgs[1]), int.Parse(_sArgs[2])));
				else LeanTouch.SimulateTap(new Vector2(Screen.width / 2, Screen.height / 2));
				break;
			case "back":
				StandIn.KeyDown(KeyCode.Escape);
				break;
			case "pause":
			case "resume":
				// The object list is copied because a pause handler may create or destroy objects;
				// the Unity bool test skips destroyed ones, and only objects active in the
				// hierarchy get the call, with true for pause and false for resume.
				foreach (GameObject _go in new List<GameObject>(StandIn.AllObjects))
				{
					if (_go && _go.activeInHierarchy) invoke(_go, "OnApplicationPause", _sArgs[0] == "pause");
				}
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames. The
				// invariant culture makes "0.5" parse the same everywhere, and no extra frame
				// follows.
				Frames((int)Math.Round(double.Parse(_sArgs[1], System.Globalization.CultureInfo.InvariantCulture) * 60));
				return _sOut;
			case "show":
				return Show();
			case "export":
				// A new GameEditor object is made for each export; the JSON is printed with a
				// newline and no frame runs.
				GameEditor _editor = new GameObject("GameEditor").AddComponent<GameEditor>();
				_editor.Init();
				return _editor.ExportLevelJSON(_sArgs.Length > 1 ? _sArgs[1] : string.Empty) + "\n";
			case "preview":
				_scrScenes.SetSceneLevel(int.Parse(_sArgs[1]));
				break;
			default:
				// Unknown commands print a message and run no frame.
				return "unknown command: " + _sArgs[0] + "\n";
		}
		// One frame lets the game handle the message or key before the next line is read.
		Frames(1);
		return _sOut;
	}

	// A tap or back while the game holds input paused (a screen change) waits until the game takes
	// input again, as a user taps once the screen is ready; at most a second.
	private void awaitInput()
	{
		// At 60 frames a second this waits up to one second; if input is still blocked after 60
		// frames the command runs anyway.
		ButtonsController _buttons = _appController.GetButtonController();
		for (int i = 0; i < 60 && _buttons.IsInputBlocked(); i++) Frames(1);
	}

	// Calls a method by name on the object's components, as SendMessage does; parameterless
	// receivers are accepted.
	private static bool invoke(GameObject _go, string _sMethod, object _oArg)
	{
		bool _bFound = false;
		// Every component that has the method gets the call, not only the first; the result is
		// true if any had it.
		foreach (MonoBehaviour _mb in _go.GetComponents<MonoBehaviour>())
		{
			// Private methods count too; an overloaded name makes GetMethod throw
			// AmbiguousMatchException, which Run logs.
			MethodInfo _mi = _mb.GetType().GetMethod(_sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (_mi == null) continue;
			// A method without parameters is called without the argument; one with parameters gets
			// _oArg as its only argument.
			_mi.Invoke(_mb, _mi.GetParameters().Length == 0 ? null : new object[] { _oArg });
			_bFound = true;
		}
		return _bFound;
	}

	private static GameObject find(string _sName)
	{
		// Returns the first active object with the name; failing that, the first inactive one, so
		// tap can say it is not shown; null when no object has the name.
		GameObject _goFound = null;
		foreach (GameObject _go in StandIn.AllObjects)
		{
			if (_go.name != _sName) continue;
			if (_go.activeInHierarchy) return _go;
			if (_goFound == null) _goFound = _go;
		}
		return _goFound;
	}

	// The tk2d UI messages a shown item sends: press and release where it is a button, then its click
	// handler to ButtonsController or, where that has none, to the active scene.
	private string tap(string _sHandler, string _sObject)
	{
		// With no object named, or an object without tk2dUIItem, the handler gets a null item.
		tk2dUIItem _item = null;
		if (_sObject != null)
		{
			GameObject _go = find(_sObject);
			if (_go == null) return "no object " + _sObject + "\n";
			if (!_go.activeInHierarchy) return _sObject + " is not shown\n";
			_item = _go.GetComponent<tk2dUIItem>();
			// Only objects with a Button get the press and release before the click, as the
			// buttons controller would see them.
			if (_go.GetComponents<Button>().Length > 0)
			{
				invoke(_goButtons, "ButtonPressed", _item);
				invoke(_goButtons, "ButtonReleased", _item);
			}
		}
		// The buttons object is tried first; then the scenes in their fixed order, and only those
		// active themselves, and the first one that has the handler wins.
		if (invoke(_goButtons, _sHandler, _item)) return string.Empty;
		foreach (GameObject _goScene in sceneObjects())
		{
			if (_goScene.activeSelf && invoke(_goScene, _sHandler, _item)) return string.Empty;
		}
		return "no handler " + _sHandler + "\n";
	}

	private IEnumerable<GameObject> sceneObjects()
	{
		// Same order as _sSceneNames, so the first scene that answers a tap follows that order.
		ApplicationScenes _s = _scrScenes._scenes;
		return new GameObject[] { _s._goSceneMenu, _s._goSceneSelectLevel, _s._goSceneGame, _s._goSceneGamePause, _s._goSceneGameOver, _s._goSceneInstruction, _s._goSceneAbout, _s._goSceneLevel, _s._goSceneLuckyWheel };
	}

	private Game game()
	{
		return _scrScenes._scenes._goSceneGame.GetComponent<Game>();
	}

	private Vector2 cellOnScreen(int _iX, int _iY)
	{
		// The cell's world position goes through the main camera to pixels; depth is dropped.
		Vector3 _v3 = Camera.main.WorldToScreenPoint(game().GetTargetPosition(_iX, _iY));
		return new Vector2(_v3.x, _v3.y);
	}

	// A finger swipe from board cell x,y, 80 pixels in the given direction.
	private string swipe(int _iX, int _iY, string _sDir)
	{
		// For example a cell at screen (300, 400) swiped "up" ends at (300, 480); an 80-pixel
		// straight swipe has a clear main axis for Game's swipe handler.
		Vector2 _v2Start = cellOnScreen(_iX, _iY);
		Vector2 _v2Dir;
		switch (_sDir)
		{
			case "up": _v2Dir = new Vector2(0, 1); break;
			case "down": _v2Dir = new Vector2(0, -1); break;
			case "left": _v2Dir = new Vector2(-1, 0); break;
			case "right": _v2Dir = new Vector2(1, 0); break;
			default: return "no direction " + _sDir + "\n";
		}
		// An unknown direction returns earlier and simulates nothing; Run still runs one frame for
		// the swipe command.
		LeanTouch.SimulateSwipe(_v2Start, _v2Start + _v2Dir * 80);
		return string.Empty;
	}

	/*************************************************
	 * SCREEN
	 */
	/// <summary>
	/// What the screen holds: the active scenes, every visible text, the sprites the game set
	/// outside the board and, during a level, the board.
	/// </summary>
	public string Show()
	{
		// The board transform marks which sprites to leave out of the listing; the board has its
		// own grid below.
		Transform _tBoard = game()._gameObjects._goGameBoard.transform;
		StringBuilder _sb = new StringBuilder();
		_sb.Append("scene:");
		foreach (GameObject _goScene in sceneObjects())
		{
			if (_goScene.activeSelf) _sb.Append(' ').Append(_goScene.name);
		}
		_sb.Append('\n');
		// Inactive objects and those under an inactive parent are skipped.
		foreach (GameObject _go in StandIn.AllObjects)
		{
			if (!_go.activeInHierarchy) continue;
			string _sText = null;
			foreach (Component _c in _go.GetComponents<Component>())
			{
				// When an object has both text components, the later one in the component list
				// wins; newlines become " / " so each entry stays on one line.
				if (_c is TMPro.TextMeshPro) _sText = ((TMPro.TextMeshPro)_c).text;
				else if (_c is EasyFontTextMesh) _sText = ((EasyFontTextMesh)_c).Text;
			}
			if (!string.IsNullOrEmpty(_sText)) _sb.Append("  ").Append(_go.name).Append(": ").Append(_sText.Replace("\n", " / ")).Append('\n');
			tk2dBaseSprite[] _sprites = _go.GetComponents<tk2dBaseSprite>();
			// Only the first sprite component counts, and sprites with no sprite name are skipped.
			if (_sprites.Length > 0 && _sprites[0].CurrentSprite != string.Empty && !under(_go.transform, _tBoard)) _sb.Append("  ").Append(path(_go.transform)).Append(" = ").Append(_sprites[0].CurrentSprite).Append('\n');
		}
		// The board grid appears only while the game scene is active.
		if (_scrScenes._scenes._goSceneGame.activeSelf) showBoard(_sb);
		return _sb.ToString();
	}

	private static bool under(Transform _t, Transform _tParent)
	{
		// The walk starts at the transform itself, so the board object counts as under the board.
		for (; _t != null; _t = _t.parent)
		{
			if (_t == _tParent) return true;
		}
		return false;
	}

	// The object's path below its scene (or the root), e.g. _goContent/2.BtnLevel/1.Content/4.Stars/1.Star/1.Graphics.
	private string path(Transform _t)
	{
		string _sPath = _t.name;
		// Parent names are prepended until the next parent is a scene object or the topmost
		// object, neither of which is included; under Scene/A/B/C the path of C is "A/B/C".
		for (_t = _t.parent; _t != null && _t.parent != null && _t.GetComponents<Scene>().Length == 0; _t = _t.parent) _sPath = _t.name + "/" + _sPath;
		return _sPath;
	}

	private void showBoard(StringBuilder _sb)
	{
		Game _game = game();
		SceneGame _scene = _scrScenes._scenes._goSceneGame.GetComponent<SceneGame>();
		Jewel[,] _jewels = _game.getAllJewels();
		// One header line: turn state, remaining moves, the timer label in time mode, and score.
		_sb.Append("state ").Append(SceneGame.getGameState()).Append("  moves ").Append(_scene.getRemainingMoves());
		if (_scene.IsModeTime()) _sb.Append("  time ").Append(_scene._components._goModeLblTime.GetComponent<TMPro.TextMeshPro>().text);
		_sb.Append("  score ").Append(_scene.getScore()).Append('\n');
		if (_jewels == null) return;
		// Rows are printed from the top y down to 0, so row 0 is the bottom line; each cell is
		// five characters after a space, and each footer column " x    " is six characters wide,
		// which lines up for one-digit x.
		for (int y = _jewels.GetLength(1) - 1; y >= 0; y--)
		{
			_sb.Append(y).Append(" |");
			for (int x = 0; x < _jewels.GetLength(0); x++) _sb.Append(' ').Append(cell(_game, _jewels[x, y], x, y));
			_sb.Append('\n');
		}
		_sb.Append("   ");
		for (int x = 0; x < _jewels.GetLength(0); x++) _sb.Append(" ").Append(x).Append("    ");
		_sb.Append('\n');
	}

	// Five letters a cell: colour (0-6, '*' any, '-' none, '.' a hole), piece, rope, the block's
	// layers (1-3) and '!' on a hinted jewel.
	// Pieces: h horizontal bomb, v vertical, c classic, s spectrum, d downfall, e escaper, b box.
	private static string cell(Game _game, Jewel _jewel, int _iX, int _iY)
	{
		// Cells outside the board print as five blanks, keeping the columns aligned.
		if (!_game.isPossibleGamePosition(_iX, _iY)) return "     ";
		// Tiles are found by the name Game gives them, "tile" + x + "_" + y; the block digit shows
		// only for an active block with a type above 0.
		Block _block = _game._gameObjects._goTileObjContainer.transform.Find("tile" + _iX + "_" + _iY).GetComponent<Block>();
		string _sBlock = _block._bIsActive && _block._iType > 0 ? _block._iType.ToString() : " ";
		// An empty cell or a disabled jewel prints "." with the block digit.
		if (_jewel == null || !_jewel.isEnable()) return ".  " + _sBlock + " ";
		string _sPiece;
		switch (_jewel._iBonus)
		{
			case 1: _sPiece = "c"; break;
			case 2: _sPiece = "h"; break;
			case 3: _sPiece = "s"; break;
			case 4: _sPiece = "d"; break;
			case 5: _sPiece = "e"; break;
			case 7: _sPiece = "v"; break;
			case 10: case 11: case 12: _sPiece = "b"; break;
			default: _sPiece = " "; break;
		}
		// Boxes (10 and up) and downfall pieces (4) show '-'; spectrum bombs (3) and types above 9
		// show '*'. For example colour 2 as a horizontal bomb with a rope, no block and no hint
		// prints "2hr  ".
		string _sType = _jewel._iBonus >= 10 || _jewel._iBonus == 4 ? "-" : _jewel._iType > 9 || _jewel._iBonus == 3 ? "*" : _jewel._iType.ToString();
		// A hinted jewel is one whose current clip is its hint clip.
		bool _bHint = _jewel.GetComponent<Animation>().clip == _jewel._animations._Hint;
		return _sType + _sPiece + (_jewel._iExtra > 0 ? "r" : " ") + _sBlock + (_bHint ? "!" : " ");
	}
}
