/*
 * Searches the board for the first available move and keeps the jewels that form it in
 * _alHintSequence. isPossibleMove scans every cell, trying eight row patterns and then eight
 * column patterns around it. Only after the whole scan does it try bomb pairs and then spectrum
 * jewels. The first hit clears and fills the list, so earlier cells and patterns win.
 * getHintCombination runs the search and returns that same list, empty when no move exists. Init
 * must run first, since the search reads the Game and both configs through cached references.
 */
using System.Collections;
using UnityEngine;

public class HintController : MonoBehaviour
{
    /// <summary>
    /// Holds the current result: three jewels for a line hint, two for a bomb hint, one for a
    /// spectrum hint, or none.
    /// </summary>
    ArrayList _alHintSequence = new ArrayList();
    Jewel _jHint1 = null;
    Jewel _jHint2 = null;
    Jewel _jHint3 = null;
    Game _game;
    GameConfig _confGame;
    LevelConfig _confLevel;

    public void Init(Game game)
    {
        _game = game;
        _confGame = _game.getGameProp();
        _confLevel = _game.getLevelProp();

        reset();
    }

    void reset()
    {
        _alHintSequence.Clear();
    }

    /// <summary>
    /// Returns the internal list reference, so a later search changes what an earlier caller holds.
    /// </summary>
    public ArrayList getHintCombination()
    {
        if (isPossibleMove())
            return _alHintSequence;

        reset();
        return _alHintSequence;
    }

    /// <summary>
    /// Method for check possible move 
    /// </summary>
    public bool isPossibleMove()
    {
        for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
        {
            for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_ROWS; j++)
            {
                if (checkAllRowCombinations(i, j))
                    return true;
                if (checkAllColCombinations(i, j))
                    return true;
            }
        }
        
        //Check possible bomb move
        if (isPossibleBombCombination())
            return true;
        //Check possible SPEKTRUM move
        if (isPossibleSpectrumMove())
            return true;


        reset();
        return false;
    }

    /// <summary>
    /// Each test names a guarded cell, checked with isPossibleHintGamePosition, plus three jewels
    /// that form a horizontal line once the jewel next to that cell moves into it. Example at
    /// (2,4): the first test guards (3,4) and compares (2,4), (4,4) and (5,4). If all three share a
    /// type, moving (2,4) right gives a line at columns 3 to 5.
    /// </summary>
    bool checkAllRowCombinations(int _iIdx, int _iIdy)
    {

        if (_game.isPossibleHintGamePosition(_iIdx + 1, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 2, _iIdy, _iIdx + 3, _iIdy, 1))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx + 2, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy, _iIdx + 3, _iIdy, 3))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy - 1))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy - 1, _iIdx + 2, _iIdy - 1, 1))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy + 1))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy + 1, _iIdx + 2, _iIdy + 1, 1))
                return true;

        // These two tests guard the same cell as the second test, but the third jewel sits above
        // or below that gap instead of beyond it.
        if (_game.isPossibleHintGamePosition(_iIdx + 2, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy, _iIdx + 2, _iIdy - 1, 3))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx + 2, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy, _iIdx + 2, _iIdy + 1, 3))
                return true;

        // Here the middle jewel is off the line, so rope 2 makes it the one checked for extras.
        if (_game.isPossibleHintGamePosition(_iIdx + 1, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy + 1, _iIdx + 2, _iIdy, 2))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx + 1, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy - 1, _iIdx + 2, _iIdy, 2))
                return true;

        return false;
    }

    /// <summary>
    /// Vertical counterparts of the row tests, with the guarded cell and the three jewels laid
    /// along a column; some patterns reach left (x−1) and some right (x+1).
    /// </summary>
    bool checkAllColCombinations(int _iIdx, int _iIdy)
    {
        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy + 1))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx, _iIdy + 2, _iIdx, _iIdy + 3, 1))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy + 2))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx, _iIdy + 1, _iIdx, _iIdy + 3, 3))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx - 1, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx - 1, _iIdy - 1, _iIdx - 1, _iIdy - 2, 1))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx + 1, _iIdy))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy - 1, _iIdx + 1, _iIdy - 2, 1))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy - 2))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx, _iIdy - 1, _iIdx + 1, _iIdy - 2, 3))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy - 2))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx, _iIdy - 1, _iIdx - 1, _iIdy - 2, 3))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy - 1))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx - 1, _iIdy - 1, _iIdx, _iIdy - 2, 2))
                return true;

        if (_game.isPossibleHintGamePosition(_iIdx, _iIdy - 1))
            if (checkTestedJewels(_iIdx, _iIdy, _iIdx + 1, _iIdy - 1, _iIdx, _iIdy - 2, 2))
                return true;

        return false;
    }

    /// <summary>
    /// All bounds are checked before any indexing into getAllJewels, so a pattern reaching past the
    /// board edge simply fails; these guards must stay ahead of the lookups below.
    /// </summary>
    bool checkTestedJewels(int _iX_1, int _iY_1, int _iX_2, int _iY_2, int _iX_3, int _iY_3, int rope)
    {

        if (!_game.isPossiblePosX(_iX_1))
            return false;
        if (!_game.isPossiblePosX(_iX_2))
            return false;
        if (!_game.isPossiblePosX(_iX_3))
            return false;
        if (!_game.isPossiblePosY(_iY_1))
            return false;
        if (!_game.isPossiblePosY(_iY_2))
            return false;
        if (!_game.isPossiblePosY(_iY_3))
            return false;

        // The false argument goes through to isPossibleToDestroy; the spectrum search passes true
        // for its centre cell instead.
        if (!_game.isPossibleToDestroy(_iX_1, _iY_1, false))
            return false;
        if (!_game.isPossibleToDestroy(_iX_2, _iY_2, false))
            return false;
        if (!_game.isPossibleToDestroy(_iX_3, _iY_3, false))
            return false;

        // rope names which of the three jewels sits next to the guarded cell. Only that jewel is
        // rejected when its _iExtra is 1, 2 or 3; the other two may carry those values.
        if (rope == 1)
        {
            if (_game.getAllJewels()[_iX_1, _iY_1]._iExtra == 1 || _game.getAllJewels()[_iX_1, _iY_1]._iExtra == 2 || _game.getAllJewels()[_iX_1, _iY_1]._iExtra == 3)
                return false;
        }

        if (rope == 2)
        {
            if (_game.getAllJewels()[_iX_2, _iY_2]._iExtra == 1 || _game.getAllJewels()[_iX_2, _iY_2]._iExtra == 2 || _game.getAllJewels()[_iX_2, _iY_2]._iExtra == 3)
                return false;
        }

        if (rope == 3)
        {
            if (_game.getAllJewels()[_iX_3, _iY_3]._iExtra == 1 || _game.getAllJewels()[_iX_3, _iY_3]._iExtra == 2 || _game.getAllJewels()[_iX_3, _iY_3]._iExtra == 3)
                return false;
        }

        // A match needs all three _iType values equal. The list is cleared before adding, so it
        // never mixes the results of two patterns.
        if (_game.getAllJewels()[_iX_1, _iY_1]._iType == _game.getAllJewels()[_iX_2, _iY_2]._iType && _game.getAllJewels()[_iX_2, _iY_2]._iType == _game.getAllJewels()[_iX_3, _iY_3]._iType)
        {
            reset();
            _alHintSequence.Add(_game.getAllJewels()[_iX_1, _iY_1]);
            _alHintSequence.Add(_game.getAllJewels()[_iX_2, _iY_2]);
            _alHintSequence.Add(_game.getAllJewels()[_iX_3, _iY_3]);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Reached only after no line pattern matched anywhere on the board.
    /// </summary>
    bool isPossibleBombCombination()
    {
        for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
            for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_ROWS; j++)
                if (checkAllBombCombination(i, j))
                    return true;

        return false;
    }

    /// <summary>
    /// All four neighbours are tried, so each adjacent pair is tested from both ends; the first
    /// order that passes decides which jewel is listed first.
    /// </summary>
    bool checkAllBombCombination(int _iX, int _iY)
    {
        if (checkTestedJewelsBomb(_iX, _iY, _iX + 1, _iY))
            return true;
        if (checkTestedJewelsBomb(_iX, _iY, _iX - 1, _iY))
            return true;
        if (checkTestedJewelsBomb(_iX, _iY, _iX, _iY + 1))
            return true;
        if (checkTestedJewelsBomb(_iX, _iY, _iX, _iY - 1))
            return true;
        return false;
    }

    bool checkTestedJewelsBomb(int _iX_1, int _iY_1, int _iX_2, int _iY_2)
    {
        if (!_game.isPossiblePosX(_iX_1))
            return false;
        if (!_game.isPossiblePosX(_iX_2))
            return false;
        if (!_game.isPossiblePosY(_iY_1))
            return false;
        if (!_game.isPossiblePosY(_iY_2))
            return false;

        if (!_game.isPossibleToDestroy(_iX_1, _iY_1, false))
            return false;
        if (!_game.isPossibleToDestroy(_iX_2, _iY_2, false))
            return false;
        if (_game.IsBonusOrExtra(_iX_1, _iY_1))
            return false;
        if (_game.IsBonusOrExtra(_iX_2, _iY_2))
            return false;

        // Both jewels need a bonus in isJewelBomb's set (1, 2, 3 or 7), while IsBonusOrExtra
        // reports false for each of them.
        if (isJewelBomb(_game.getAllJewels()[_iX_1, _iY_1]._iBonus) && isJewelBomb(_game.getAllJewels()[_iX_2, _iY_2]._iBonus))
        {
            reset();
            _alHintSequence.Add(_game.getAllJewels()[_iX_1, _iY_1]);
            _alHintSequence.Add(_game.getAllJewels()[_iX_2, _iY_2]);

            return true;
        }

        return false;
    }

    bool isPossibleSpectrumMove()
    {
        for (int i = _confGame._iStartValue; i < _confLevel._iTOTAL_COLS; i++)
            for (int j = _confGame._iStartValue; j < _confLevel._iTOTAL_ROWS; j++)
                if (checkTestedJewelSpectrum(i, j))
                    return true;

        return false;
    }

    /// <summary>
    /// A cell qualifies when its bonus is 3, IsBonusOrExtra is false for it, and at least one
    /// in-bounds neighbour is destroyable and not bonus or extra. Neighbours are tried left, right,
    /// up, then down. Only the spectrum jewel itself is added.
    /// </summary>
    bool checkTestedJewelSpectrum(int _iX, int _iY)
    {
        if (!_game.isPossiblePosX(_iX))
            return false;

        if (!_game.isPossiblePosY(_iY))
            return false;

        if (!_game.isPossibleToDestroy(_iX, _iY, true))
            return false;

        if (isJewelSpectrum(_game.getAllJewels()[_iX, _iY]._iBonus) && !_game.IsBonusOrExtra(_iX, _iY))
        {
            if (_game.isPossiblePosX(_iX - 1))
                if (_game.isPossibleToDestroy(_iX - 1, _iY, false) && !_game.IsBonusOrExtra(_iX - 1, _iY))
                {
                    reset();
                    _alHintSequence.Add(_game.getAllJewels()[_iX,_iY]);
                    return true;
                }

            if (_game.isPossiblePosX(_iX + 1))
                if (_game.isPossibleToDestroy(_iX + 1, _iY, false) && !_game.IsBonusOrExtra(_iX + 1, _iY))
                {
                    reset();
                    _alHintSequence.Add(_game.getAllJewels()[_iX, _iY]);
                    return true;
                }

            if (_game.isPossiblePosY(_iY - 1))
                if (_game.isPossibleToDestroy(_iX, _iY - 1, false) && !_game.IsBonusOrExtra(_iX, _iY - 1))
                {
                    reset();
                    _alHintSequence.Add(_game.getAllJewels()[_iX, _iY]);
                    return true;
                }

            if (_game.isPossiblePosY(_iY + 1))
                if (_game.isPossibleToDestroy(_iX, _iY + 1, false) && !_game.IsBonusOrExtra(_iX, _iY + 1))
                {
                    reset();
                    _alHintSequence.Add(_game.getAllJewels()[_iX, _iY]);
                    return true;
                }
        }

        return false;
    }

    bool isJewelBomb(int _iBonus)
    {
        if (_iBonus == 1)
            return true;
        if (_iBonus == 7)
            return true;
        if (_iBonus == 2)
            return true;
        if (_iBonus == 3)
            return true;

        return false;
    }

    /// <summary>
    /// Bonus 3 is also in the bomb set, so two adjacent bonus-3 jewels are found by the bomb
    /// search, which runs before this one.
    /// </summary>
    bool isJewelSpectrum(int _iBonus)
    {
        return _iBonus == 3;
    }

}
