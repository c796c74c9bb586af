/*
 * Animates a chest that collects the board's jewels, shakes, and sends them back out to new random
 * cells. PlayReshuffle starts from State.wait, and Update then walks scaleUp, open, close, shake,
 * open again and scaleDown back to wait, but only after enableReshuffle has been called. As
 * closing begins, prepareNewPositions gives each movable jewel a new cell. The close and scaleDown
 * steps wait for the Game to report every jewel inside or outside the bag. Init must run first to
 * cache the Game, its configs, the sprite and the Animation.
 */
using UnityEngine;
using System.Collections;
using System;


public class ReshuffleController : MonoBehaviour
{
    public GameObject _goBag;
    public GameObject _goTarget;
    public GameObject _goMessage;
    public GameObject _goChest;

    /// <summary>
    /// Gate for Update, turned on by enableReshuffle and never turned off in this class.
    /// </summary>
    public bool _bEnable;
    /// <summary>
    /// False on the first pass through State.open and true on the second, after the shake. It
    /// decides whether reaching the last frame closes the chest or ends the reshuffle.
    /// </summary>
    private bool _bEnd;
    /// <summary>
    /// Latches set once every jewel has been found inside, or outside, the bag, so the full board
    /// scan stops after it has passed.
    /// </summary>
    private bool _bAllisInBag;
    private bool _bAllisOutBag;

    private Color _cDefaultColor;

    /// <summary>
    /// Index into _iGameObjChestSequence for the chest frame currently shown.
    /// </summary>
    private int _iActualBagFrame;
    /// <summary>
    /// Per-cell claim map for the current reshuffle, indexed [column, row]. A 1 marks a cell
    /// already taken as a destination or held by a special object.
    /// </summary>
    private int[,] _iMap;
    
    public enum State
    {
        wait,
        open,
        close,
        shake,
        scaleUp,
        scaleDown
    };
    
    public State _eActualState;

    private Game           _game;
    private GameConfig     _confGame;
    private LevelConfig    _conflevel;

    private tk2dSprite     _tk2dSpriteBag;
    private tk2dSprite     _tk2dSpriteMessage;

    private Animation _animation;

    void Start()
    {

    }
    
    void Update ()
    {
        if (!_bEnable)
            return;

        switch (_eActualState)
        {
            case State.scaleUp:
                // Waits for chestScaleUP to finish before stepping through the opening frames.
                if (_animation.isPlaying)
                    return;

                _eActualState = State.open;
            break;

            case State.scaleDown:

                // Checks the jewels every frame until all have left the bag, then remembers that,
                // so only the animation check remains.
                if (!_bAllisOutBag)
                {
                    if(!isAllJewelOutBag())
                        return;
                    else
                        _bAllisOutBag = true;
                }

                if (!_animation.isPlaying)
                {
                    // Ending the reshuffle hands control back to the Game: autohint is reset and a
                    // combo check is requested for the new layout.
                    _animation.Play("chestScaleDOWN");
                    _eActualState = State.wait;
                    _game.resetAutohint();
                    _game._bCheckForCombo = true;
                }
            break;

            case State.shake:
            {
                if (_animation.isPlaying)
                    return;

                // After the shake the chest opens again from the first frame. _bEnd makes this
                // second opening finish the reshuffle instead of closing again.
                _iActualBagFrame = _confGame._iStartValue;
                _eActualState = State.open;
                _bEnd = true;
                break;
            }
            case State.open:
                updateOpenBag();
            break;
            
            case State.close:
                updateCloseBag();
            break;
        }
    }

    public void Init(Game game)
    {
        _eActualState = State.wait;
        _game = game;
        _confGame = _game.getGameProp();
        _conflevel = _game.getLevelProp();

        _tk2dSpriteBag = _goBag.GetComponent<tk2dSprite>();
        _animation = GetComponentInChildren<Animation>();

        // Sized from the level's column and row counts. PlayReshuffle recreates it, so each run
        // starts with no claimed cells.
        _iMap = new int[_conflevel._iTOTAL_COLS, _conflevel._iTOTAL_ROWS];
    }

    public void enableReshuffle()
    {
        if (_bEnable)
            return;

        _bEnable = true;
    }

    public void PlayReshuffle()
    {
        // Ignored while a reshuffle is running, so repeated calls don't restart it.
        if (_eActualState != State.wait)
            return;
        
        setSprite (0);

        // The Game's flag stays false until the second opening reaches its last frame.
        _game._bReshuffleIsEnd = false;
        _bEnd = false;
        _bAllisInBag = false;
        _bAllisOutBag = false;

        _iMap = new int[_conflevel._iTOTAL_COLS, _conflevel._iTOTAL_ROWS];

        openBag();
    }
    
    private void playMessage()
    {
        Hashtable _hashtableParamsRotation = new Hashtable();
        _hashtableParamsRotation.Add("from", -180f);
        _hashtableParamsRotation.Add("to", 0f);
        _hashtableParamsRotation.Add("time", 0.9f);
        _hashtableParamsRotation.Add("easetype", iTween.EaseType.spring);
        _hashtableParamsRotation.Add("looptype", iTween.LoopType.none);
        _hashtableParamsRotation.Add("onupdate", "OnUpdateRotation");
        
        iTween.ValueTo(_goMessage, _hashtableParamsRotation);

        Hashtable _hashtableParamsMove = new Hashtable();
        _hashtableParamsMove.Add("amount", new Vector3(0.0f,7.0f,0.0f));
        _hashtableParamsMove.Add("delay", 0.6f);
        _hashtableParamsMove.Add("time", 1.0f);
        _hashtableParamsMove.Add("easetype", iTween.EaseType.easeOutSine);
        _hashtableParamsMove.Add("looptype", iTween.LoopType.none);
        
        iTween.MoveBy(_goMessage, _hashtableParamsMove);

        Hashtable _hashtableParamsAlpha = new Hashtable();
        _hashtableParamsAlpha.Add("from",new Color(1.0f ,1.0f ,1.0f ,1.0f));
        _hashtableParamsAlpha.Add("to",new Color(1.0f ,1.0f ,1.0f ,0.0f));
        _hashtableParamsAlpha.Add("delay", 0.6f);
        _hashtableParamsAlpha.Add("time", 0.4f);
        _hashtableParamsAlpha.Add("easetype", iTween.EaseType.easeOutSine);
        _hashtableParamsAlpha.Add("looptype", iTween.LoopType.none);
        _hashtableParamsAlpha.Add("onupdate", "OnUpdateAlpha");
        
        iTween.ValueTo(_goMessage, _hashtableParamsAlpha);
    }

    void OnUpdateRotation(float updatedValue) 
    {
        _goMessage.transform.eulerAngles = new Vector3(0, 0, updatedValue);
    }

    void OnUpdateAlpha(Color updatedColor) 
    {
        _tk2dSpriteMessage.color = updatedColor;
    }

    private void showBag()
    {

    }

    private void hideBag()
    {

    }

    private void openBag()
    {
        // Starts at the first frame index; the scale-up animation plays before State.open steps
        // through any frames.
        _iActualBagFrame = _confGame._iStartValue;
        _animation.Play("chestScaleUP");
        _eActualState = State.scaleUp;
    }

    private void closeBag()
    {
        _eActualState = State.close;
        // Closing starts from the last frame index, the sequence length minus _iDefIntVal, and
        // updateCloseBag counts it down to 0.
        _iActualBagFrame = _confGame._iGameObjChestSequence.Length - _confGame._iDefIntVal;

        // Destinations are assigned once, when closing begins; updateCloseBag then holds the
        // frames until every jewel reports it is in the bag.
        prepareNewPositions();
    }

    private void shakeBag()
    {

    }

    private void updateOpenBag()
    {
        // Advances one frame per Update, from _iStartValue up to the sequence length minus
        // _iDefIntVal.
        if (_iActualBagFrame < _confGame._iGameObjChestSequence.Length - _confGame._iDefIntVal)
        {
            _iActualBagFrame++;
        }
        else
        {
            if (_bEnd)
            {
                _game._bReshuffleIsEnd = true;
                _eActualState = State.scaleDown;
                return;
            }

            // closeBag changes the state and the frame index, and the setSprite call below then
            // shows that last frame.
            closeBag();
        }

        setSprite (_confGame._iGameObjChestSequence[_iActualBagFrame]);
    }

    private void updateCloseBag()
    {
        if (!_bAllisInBag)
        {
            // Frames hold still until every movable jewel reports it is in the bag; the check is
            // skipped once it has passed.
            if(!isAllJewelOnBag())
                return;
            else
                _bAllisInBag = true;
        }

        if (_iActualBagFrame > 0)
        {
            _iActualBagFrame--;
        }
        else
        {
            // At frame 0 the chest shakes, and State.shake waits for that animation to end before
            // reopening.
            _animation.Play("chestShake");
            _eActualState = State.shake;
        }

        setSprite (_confGame._iGameObjChestSequence[_iActualBagFrame]);
    }
 
    private void setSprite(int _iFrame)
    {
        // Frame numbers map to sprite names, e.g. frame 3 selects "SPR_chest/3".
        _tk2dSpriteBag.SetSprite("SPR_chest/" + _iFrame);    
    }

    private void prepareNewPositions()
    {
        // Scans every cell from _iStartValue and leaves out cells that are unplayable or can't be
        // reshuffled. Special objects stay in place and only claim their own cell. setNewPosition
        // also refuses special cells, so no jewel lands on one.
        for (int i = _confGame._iStartValue; i < _conflevel._iTOTAL_COLS; i++) 
        {
            for (int j = _confGame._iStartValue; j < _conflevel._iTOTAL_ROWS; j++) 
            {
                if (!_game.isPossibleGamePosition(i ,j) || !_game.isPossibleToReshuffle(i ,j))
                    continue;

                if (_game.isSpecialObjectToReshuffle(i ,j))
                    _iMap[i, j] = 1;
                else
                    setNewPosition(i, j);
            }
        }
    }

    private void setNewPosition(int _iIdx ,int _iIdy)
    {
        // Random.Range with int bounds excludes the maximum, so every pick stays inside the column
        // and row counts.
        int _iNewX = UnityEngine.Random.Range (_confGame._iStartValue, _conflevel._iTOTAL_COLS);
        int _iNewY = UnityEngine.Random.Range (_confGame._iStartValue, _conflevel._iTOTAL_ROWS);

        // Redraws until the cell is unclaimed, can be reshuffled and holds no special object; the
        // loop ends only once such a free cell is drawn.
        while (_iMap[_iNewX, _iNewY] == 1 || !_game.isPossibleToReshuffle(_iNewX, _iNewY) || _game.isSpecialObjectToReshuffle(_iNewX, _iNewY))
        {
            _iNewX = UnityEngine.Random.Range (_confGame._iStartValue, _conflevel._iTOTAL_COLS);
            _iNewY = UnityEngine.Random.Range (_confGame._iStartValue, _conflevel._iTOTAL_ROWS);
        }

        // The destination is claimed even when no move starts below, so it is never handed out
        // twice.
        _iMap[_iNewX, _iNewY] = 1;

        // A move starts only when both cells hold a jewel. The jewel gets the bag target's x and y
        // at its own depth, the position of its new cell, and then its new grid coordinates.
        if (_game.getAllJewels()[_iIdx, _iIdy] != null && _game.getAllJewels()[_iNewX, _iNewY] != null)
        {
            _game.getAllJewels()[_iIdx, _iIdy].reshuffleProperty (new Vector3 (_goTarget.transform.position.x, _goTarget.transform.position.y, _game.getAllJewels()[_iIdx, _iIdy].transform.position.z), 
                                                                      _game.GetTargetPosition(_iNewX, _iNewY));
            _game.getAllJewels()[_iIdx, _iIdy].startReshuffle(_iNewX, _iNewY);
        }
    }

    private bool isAllJewelOnBag()
    {
        for (int i = _confGame._iStartValue; i < _conflevel._iTOTAL_COLS; i++) 
        {
            for (int j = _confGame._iStartValue; j < _conflevel._iTOTAL_ROWS; j++) 
            {
                // Uses the same filter as prepareNewPositions, so only the jewels that were sent
                // to the bag are checked.
                if (!_game.isPossibleGamePosition(i ,j) || !_game.isPossibleToReshuffle(i ,j) || _game.isSpecialObjectToReshuffle(i ,j))
                    continue;

                if (!_game.getAllJewels()[i, j].isJewelOnBag())
                    return false;

            }
        }

        return true;
    }

    private bool isAllJewelOutBag()
    {
        for (int i = _confGame._iStartValue; i < _conflevel._iTOTAL_COLS; i++) 
        {
            for (int j = _confGame._iStartValue; j < _conflevel._iTOTAL_ROWS; j++) 
            {
                if (!_game.isPossibleGamePosition(i ,j) || !_game.isPossibleToReshuffle(i ,j) || _game.isSpecialObjectToReshuffle(i ,j))
                    continue;
                
                if (_game.getAllJewels()[i, j].isJewelOnBag())
                    return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// True from PlayReshuffle until the scale-down animation is started, that is, in any state but
    /// wait.
    /// </summary>
    public bool isProgress()
    {
        return _eActualState != State.wait;
    }

    void OnEnable()
    {
        // Each enable collapses the chest to zero scale, so it stays invisible until an animation
        // rescales it.
        _goChest.transform.localScale = Vector3.zero;
    }
}
