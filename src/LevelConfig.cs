using UnityEngine;

/// <summary>
/// One level, read from Resources/Stage_00/levelsN.json (keys are the field names). The per-cell
/// arrays list the top row first, left to right: idx = (rows-1-y)*cols + x, y = 0 is the bottom.
/// </summary>
[System.Serializable]
public class LevelConfig
{
	private const float _fTILE_SIZE		= 1f;
	// Width in world units the scaled board fits into.
	private const float _fBOARD_SIZE	= 5.4f;

	public int		_iTOTAL_COLS;
	public int		_iTOTAL_ROWS;
	public int		_iTotalColors;

	public int		_iMoves;
	public int		_iSeconds;

	public int		_iScoreMinimum;
	public int		_iScoreMedium;
	public int		_iScoreMaximum;

	// Exactly one mode is set.
	public bool		_bModeMoves;
	public bool		_bModeTime;
	public bool		_bModeBlocks;
	public bool		_bModeDownfall;
	public bool		_bModeEscape;

	/// <summary>
	/// Cells with a block (_iGameWorld 1..3) to clear in block mode.
	/// </summary>
	public int		_iBlocksCount;
	public int		_iDownfallCount;
	public int		_iEscaperCount;

	/// <summary>
	/// -1 no cell, 0 tile, 1..3 block with that many layers, 4 whirlpool.
	/// </summary>
	public int[]	_iGameWorld;
	/// <summary>
	/// 0 jewel, 1 classic bomb, 2 horizontal bomb, 3 spectrum bomb, 4 downfall item, 5 escaper,
	/// 7 vertical bomb, 10..12 box with 1..3 layers.
	/// </summary>
	public int[]	_iGameJewelBonus;
	/// <summary>
	/// 0 none, 1..3 rope with that many layers.
	/// </summary>
	public int[]	_iGameJewelExtra;

	/// <summary>
	/// Cell centres [x,y] around the origin at scale 1, set by InitAllPositionsForQuickView.
	/// </summary>
	[System.NonSerialized]
	public Vector3[,]	_v3AllGameObjectPosition;

	private int		_iPositionCols = 10;
	private int		_iPositionRows = 10;

	public void InitAllPositionsForQuickView(int _iCols, int _iRows, GameConfig _config)
	{
		_iPositionCols = _iCols;
		_iPositionRows = _iRows;
		_v3AllGameObjectPosition = new Vector3[_iCols, _iRows];

		float _fOffsetX = (_iCols - _config._iDefIntVal) * _fTILE_SIZE * 0.5f;
		float _fOffsetY = (_iRows - _config._iDefIntVal) * _fTILE_SIZE * 0.5f;
		for (int _ix = _config._iStartValue; _ix < _iCols; _ix++)
		{
			for (int _iy = _config._iStartValue; _iy < _iRows; _iy++)
			{
				_v3AllGameObjectPosition[_ix, _iy] = new Vector3(_ix * _fTILE_SIZE - _fOffsetX, _iy * _fTILE_SIZE - _fOffsetY, 0f);
			}
		}
	}

	/// <summary>
	/// Scale that fits the last positioned grid into _fBOARD_SIZE: 0.54 for 10x10, 0.675 for 8x8.
	/// </summary>
	public Vector3 getScaledVector()
	{
		float _fScale = _fBOARD_SIZE / (Mathf.Max(Mathf.Max(_iPositionCols, _iPositionRows), 1) * _fTILE_SIZE);
		return new Vector3(_fScale, _fScale, 1f);
	}
}
