/*
 * Keeps a pool of Fireball objects, one per board cell, created once by Init and addressed by
 * column and row. PlayFireball and PlayFireBallHappyMoment start a flight for a cell. When the
 * flight ends, the fireball calls back prepareToDestroy or prepareToHappyMoment with the same cell
 * and bonus, and these act on the Game's jewel and explosion grids. A counter that the fireballs
 * move up and down lets isFireballsInProgress tell whether any flight is unfinished.
 */
using UnityEngine;

public class FireballController : MonoBehaviour
{
    public GameObject _goPrefFireball;
    public GameObject[,] _goPrefFireballs;
    Game _gameController;
    /// <summary>
    /// Raised by each Play and lowered by each updateEnding; zero means no fireball is between
    /// those two points.
    /// </summary>
    int _iTotalPlayingFireball = 0;
    Fireball[,] _scrFireballs;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Init(Game _game)
    {
        _gameController = _game;
        // Both arrays are sized [cols, rows], matching the [x, y] indexing of the Game's jewel
        // grid used in the callbacks.
        _goPrefFireballs = new GameObject[_gameController.getLevelProp()._iTOTAL_COLS, _gameController.getLevelProp()._iTOTAL_ROWS];
        _scrFireballs = new Fireball[_gameController.getLevelProp()._iTOTAL_COLS, _gameController.getLevelProp()._iTOTAL_ROWS];

        createFireballs();
    }

    void createFireballs()
    {
        int _iDef = _gameController.getGameProp()._iDefIntVal;
        for (int i = _gameController.getGameProp()._iStartValue; i < _gameController.getLevelProp()._iTOTAL_COLS; i++)
        {
            for (int j = _gameController.getGameProp()._iStartValue; j < _gameController.getLevelProp()._iTOTAL_ROWS; j++)
            {
                _goPrefFireballs[i, j] = Instantiate(_goPrefFireball, Vector3.zero, transform.rotation);
                _goPrefFireballs[i, j].transform.parent = transform;
                // Names count up from the configured default value, one per cell, column by
                // column.
                _goPrefFireballs[i, j].name = "fireball" + _iDef;
                // Only z is forced to -5 here; x and y stay at the spawn point until Play sets a
                // local position.
                _goPrefFireballs[i, j].transform.position = new Vector3(_goPrefFireballs[i, j].transform.position.x, _goPrefFireballs[i, j].transform.position.y, -5f);
                _scrFireballs[i, j] = _goPrefFireballs[i, j].GetComponent<Fireball>();
                _scrFireballs[i, j].init(this);
                _iDef++;
            }
        }
    }

    public void PlayFireball(int _iX, int _iY, int _iBonus, Vector3 _v3Start, Vector3 _v3End)
    {
        if (_scrFireballs[_iX, _iY].isAlive() == false)
            _scrFireballs[_iX, _iY].Play(_iX, _iY, _iBonus, _v3Start, _v3End);
    }

    public void PlayFireBallHappyMoment(int _iX, int _iY, int _iBonus, Vector3 _v3Start, Vector3 _v3End)
    {
        if (_scrFireballs[_iX, _iY].isAlive() == false)
            _scrFireballs[_iX, _iY].Play(_iX, _iY, _iBonus, _v3Start, _v3End, true);
    }

    public void prepareToDestroy(int _iX, int _iY, int _iBonus)
    {
        // A nonzero bonus is applied to the jewel before queuing, unless the jewel's current bonus
        // is 5, which is left unchanged. The jewel is queued for destruction in every case.
        if (_iBonus != 0 && _gameController.getAllJewels()[_iX, _iY]._iBonus != 5) 
            _gameController.getAllJewels()[_iX, _iY].setBombBonusSpecialSpektrum(_iBonus, false);
        _gameController.addJewelToDestroy(_iX, _iY);
    }

    public void prepareToHappyMoment(int _iX, int _iY, int _iBonus)
    {
        // A happy-moment landing with no bonus does nothing. Otherwise the bonus is applied, a
        // downfall explosion shows the happy-moment score with its flag set for even columns, and
        // that score is added to the scene; the jewel is not queued for destruction.
        if (_iBonus != 0)
        { 
            if (_gameController.getAllJewels()[_iX, _iY]._iBonus != 5) 
                _gameController.getAllJewels()[_iX, _iY].setBombBonusSpecialSpektrum(_iBonus, true);
            _gameController.getAllExplosions()[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.downfall, _gameController.getAllJewels()[_iX, _iY]._iType, true, 
                _gameController.getScoreSystem()._iScoreHappyMmnt, _iX % 2 == 0, true);
            _gameController.GetSceneGame().incScore(_gameController.getScoreSystem()._iScoreHappyMmnt);
        }
    }

    public void updateFireballsCount(int _iValue)
    {
        _iTotalPlayingFireball += _iValue;
    }

    public bool isFireballsInProgress()
    {
        return _iTotalPlayingFireball != 0;
    }

    public void FreeFireballs()
    {
        for (int i = _gameController.getGameProp()._iStartValue; i < _gameController.getLevelProp()._iTOTAL_COLS; i++)
        {
            for (int j = _gameController.getGameProp()._iStartValue; j < _gameController.getLevelProp()._iTOTAL_ROWS; j++)
            {
                Destroy(_goPrefFireballs[i, j]);
                Destroy(_scrFireballs[i, j]);
            }
        }
    }

    public void SetJourneyTime(float time)
    {
        for (int i = _gameController.getGameProp()._iStartValue; i < _gameController.getLevelProp()._iTOTAL_COLS; i++)
        {
            for (int j = _gameController.getGameProp()._iStartValue; j < _gameController.getLevelProp()._iTOTAL_ROWS; j++)
            {
                _scrFireballs[i, j].SetJourneyTime(time);
            }
        }
    }
}
