using UnityEngine;
using UnityEngine.UI;

//********************************************************************//
//  Class will create a QuickView of the actual board. All properties
//  are display only. The "Quick View" is a extra window within the
//  original game window.
//********************************************************************//
public class QuickViewController : MonoBehaviour {

	//your main components inside container
	public ViewComponents _components;

	//for allwods, to edit default positions for the "Quick View"
	[Header("Controller vars")]

	//y offset 
	public float 				_fDefOffset  = 0f;

	//reference game controller
	private AppConfig 			_configApp;
	private LevelConfig 		_configLevel;
	private GameConfig 			_configGame;
	private SceneLevel 			_scrView;

	//how many columns are available
	private const int 			_iMAX_COLS = 10;
	//how many rows are available
	private const int 			_iMAX_ROWS = 10;

	//how many columns by default yet 
	private int 				_iActualCols;
	//how many rows by default
	private int 				_iActualRows;

	private int 				_iColors;

	//GameObjects for the board
	private GameObject[,] 		_goGameTiles;

	//tile components list
	private QuickViewTile[,] 	_scrQuickViewTiles;


	//init binding
	public void Init(SceneLevel _sceneLevel) {
		_scrView = _sceneLevel;

		// Init reaches the three configs through the same application controller, so _scrView must
		// be assigned first.
		_configGame  = _scrView.GetApplicationController().GetConfigGame();
		_configLevel = _scrView.GetApplicationController().GetConfigLevel();
        _configApp   = _scrView.GetApplicationController().GetConfigApp();

        // Sizes the arrays to 10x10 before positions are computed and tiles are created, so every
        // later view fits inside this grid.
        initVars();

        // Positions must exist before createDefaultView, because createTile reads
        // _v3AllGameObjectPosition for each cell.
        _configLevel.InitAllPositionsForQuickView(_iActualCols, _iActualRows, _configGame);

        createDefaultView();
	}

	private void initVars() {
		_iActualCols = _iMAX_COLS;
		_iActualRows = _iMAX_ROWS;

		_goGameTiles  = new GameObject[_iActualCols,_iActualRows];

		_scrQuickViewTiles  = new QuickViewTile[_iActualCols,_iActualRows];
	}

	//init the default "Quick View"
	private void createDefaultView() {
		// The tile index runs column by column here, so tile names go down each column before
		// moving to the next.
		int _iIdx = _configGame._iStartValue;

		for (int _ix = _configGame._iStartValue; _ix < _iActualCols; _ix++) {
			for (int _iy = _configGame._iStartValue; _iy < _iActualRows; _iy++) {
				createTile(_ix, _iy, _iIdx);
				_iIdx++;
			}
		}

		// Scale is applied after all tiles are parented, so that they are scaled together with the
		// container.
		_components._goContainerTiles.transform.localScale = _configLevel.getScaledVector();
	}

	//create each game tile
	private void createTile(int _ix, int _iy, int _idx) {
		_goGameTiles[_ix,_iy] = Instantiate(_components._goPrefTile, _configLevel._v3AllGameObjectPosition[_ix,_iy], transform.rotation);
		_goGameTiles[_ix,_iy].name = "_tile/" + _idx;
		_goGameTiles[_ix,_iy].transform.parent = _components._goContainerTiles.transform;

		_scrQuickViewTiles[_ix,_iy] = _goGameTiles[_ix,_iy].GetComponent<QuickViewTile>();

		_scrQuickViewTiles[_ix,_iy].Create(this);
	}


	//shows the "Quick View" of the given config level
	public void Show(LevelConfig _ConfigLvl) {
		_configLevel = _ConfigLvl;
		_iColors 	 = _configLevel._iTotalColors;

		// Hiding uses the previous column and row counts, so it has to run before createView
		// overwrites them.
		hideAllObjects();
		createView();
	}

	private void createView() {
		// A level larger than 10x10 would index past the tile arrays created in initVars.
		_iActualCols = _configLevel._iTOTAL_COLS;
		_iActualRows = _configLevel._iTOTAL_ROWS;
		showActualView();
	}

	//hidea all object within the "Quick View"
	private void hideAllObjects() {
		for (int _ix = _configGame._iStartValue; _ix < _iActualCols; _ix++) {
			for (int _iy = _configGame._iStartValue; _iy < _iActualRows; _iy++) {
				_scrQuickViewTiles[_ix,_iy].Hide(true);
			}
		}
	}

	//displays all needed objects and tiles based on the actual game config level
	private void showActualView() {
		int _iIdx = _configGame._iStartValue;

		// reset view temporarily for placement
		_components._goContainerTiles.transform.localScale = Vector3.one;
		var _v3TempPos = _components._goContainerTiles.transform.position;
		_components._goContainerTiles.transform.position = Vector3.zero;

		// Positions are computed again for this level's own size, which can be smaller than the
		// default grid.
		_configLevel.InitAllPositionsForQuickView(_iActualCols, _iActualRows, _configGame);

		// Rows are walked from top to bottom while _iIdx only counts up, so _iGameWorld is read
		// row by row starting at the top row. With 8 columns, the cell at column 0 of the second
		// row from the top is index 8.
		for (int _iy = _iActualRows-1; _iy >= 0; _iy--) {
			for (int _ix = _configGame._iStartValue; _ix < _iActualCols; _ix++) {

				//proof first if a spot is available or not - it has no game world (game world = "_gameWorld")
				if (_configLevel._iGameWorld[_iIdx] < 0) {
					_iIdx++;
					continue;
				}

				_scrQuickViewTiles[_ix,_iy].SetPosition(getEditedPosition(_ix,_iy));
				_scrQuickViewTiles[_ix,_iy].Show(_configLevel._iGameWorld[_iIdx], true);

				// Values 1 to 3 select the number of block layers, 4 is a whirlpool, and any other
				// non-negative value shows a plain tile.
				if (_configLevel._iGameWorld[_iIdx] == 1) {
					_scrQuickViewTiles[_ix,_iy].ShowBlock(1);
				} else if(_configLevel._iGameWorld[_iIdx] == 2) {
					_scrQuickViewTiles[_ix,_iy].ShowBlock(2);
				} else if(_configLevel._iGameWorld[_iIdx] == 3) {
					_scrQuickViewTiles[_ix,_iy].ShowBlock(3);
				} else if(_configLevel._iGameWorld[_iIdx] == 4) {
					_scrQuickViewTiles[_ix,_iy].ShowWhirpool();
				}
					
					_scrQuickViewTiles[_ix,_iy].ShowJewel(_configLevel._iGameJewelBonus[_iIdx], _configLevel._iGameJewelExtra[_iIdx]);

				_iIdx++;
			}
		}
		
		_components._goContainerTiles.transform.position = _v3TempPos;

		// Show normal scale in game.
		_components._goContainerTiles.transform.localScale = _configLevel.getScaledVector();
	}
	
	//edit the real position of blocks by a offset
	private Vector3 getEditedPosition(int _ix, int _iy) {
		Vector3 _gameobjectPosition = _configLevel._v3AllGameObjectPosition[_ix,_iy];
		// The z value of -4 places the tile in front of the board, and only y receives the
		// configurable offset.
		return new Vector3(_gameobjectPosition.x, _gameobjectPosition.y + _fDefOffset, -4f);
	}

	//return the number based on the actual viewed stage
	public int GetNumOfColors() {
		return _iColors;
	}
}
