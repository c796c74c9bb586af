/*
 * Plays the per-cell explosion: coloured star particles, an optional floating score and a clip
 * chosen by explosion type, then hides itself once all of them finish. playExplosion activates the
 * object and registers it with Game. Update counts frames and fades the score, then resetExplosion
 * unregisters the object and sets a flag. updateDeactiveSeq polls that flag until the particles,
 * score animation and main animation have stopped. Without Init, playExplosion returns at once.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class AnimExplInfo
{
    public AnimationClip _ExplosionCross;
    public AnimationClip _ExplosionCross2x;
    public AnimationClip _ExplosionVertical;
    public AnimationClip _ExplosionHorizontal;
    public AnimationClip _ExplosionVerticalHuge;
    public AnimationClip _ExplosionHorizontalHuge;
}

[System.Serializable]
public class ParticlesColor
{
    public Color _defaultColor;
    public Color[] _particleColor;

    /// <summary>
    /// Maps a jewel type to its colour, falling back to _defaultColor past the end of the array;
    /// e.g. with four colours, type 5 gets the default.
    /// </summary>
    public Color getParticlesColor(int _iType)
    {
        if (_iType > _particleColor.Length - 1)
            return _defaultColor;

        return _particleColor[_iType];
    }
}

public class JewelExplosion : MonoBehaviour
{
    public enum ExplosionType 
    { 
        classic, 
        cross, 
        around, 
        doubleAround, 
        vertical, 
        horizontal, 
        spectrum,
        escaper,
        downfall,
        cross_classic,
        cross_cross,
        multiHorizontal,
        multiVertical
    };
    public AnimExplInfo _animations;
    public ParticlesColor _colors;

    public bool _bIsInited;
    public bool _bEnable = false;

    /// <summary>
    /// Set by resetExplosion. While it is set, updateAnimation does nothing and updateDeactiveSeq
    /// waits for the effects to end before deactivating.
    /// </summary>
    bool _bDeactivateWasCalled = false;

    float _fAlpha;
    float _fDiff;

    public int _iActualFrame;

    public GameObject _GameObject;
    public GameObject _goStars;
    public GameObject _goScore;
    public GameObject _goRow;
    public GameObject _goCol;
    private Animation _animation;
    private Animation _animationScore;
    private TextMeshPro _fntScore;
    private ParticleSystem _psStars;

    private Game _scrGame;
    private GameConfig _confGame;

    Color _cNewColor;
    Color _cOldColor;
    Color _cNewScoreColor;

    bool _bRepaint { get; set; }

    // Update is called once per frame
    void Update()
    {
        // Runs before the enable check because resetExplosion has already cleared _bEnable by the
        // time the wait for effects starts.
        updateDeactiveSeq();

        if (_bEnable == false)
            return;

        updateAnimation();
    }
    
    public void updateDeactiveSeq()
    {
        if (_bDeactivateWasCalled)
        {
            if (_psStars.isPlaying)
                return;
            if (_animationScore.isPlaying)
                return;
            if (_animation.isPlaying)
                return;

            _bDeactivateWasCalled = false;
            Deactive();
        }
    }
    
    public void Init(Game _game, GameConfig _configGame)
    {
        _scrGame = _game;
        _confGame = _configGame;

        initComponents();
        initVars();
        Deactive();
    }

    void initComponents()
    {
        _animation = GetComponent<Animation>();
        _animationScore = _goScore.GetComponent<Animation>();
        _fntScore = _goScore.GetComponent<TextMeshPro>();
        _psStars = _goStars.GetComponent<ParticleSystem>();
    }

    void initVars()
    {
        _fAlpha = _confGame._iDefIntVal;
        _fDiff = _confGame._iStartValue;
        _iActualFrame = _confGame._iStartValue;
        _bIsInited = true;
        _GameObject = transform.gameObject;
    }

    public void playExplosion(ExplosionType _eType, int _iType, bool _bPlayScore = true, int _iScore = 80, bool _bDown = false, bool normalExpl = true)
    {
        if (_bIsInited == false) 
            return;
        // A running explosion ignores new requests, so it is registered with Game once until
        // resetExplosion removes it.
        if (_bEnable == true)
            return;

        _bDeactivateWasCalled = false;

        Active();
        _scrGame.AddRunningExplosion();

        _iActualFrame = _confGame._iStartValue;
        _bEnable = true;

        // With normalExpl false no stars are played, so updateDeactiveSeq waits only on the two
        // animations.
        if (normalExpl)
        {
            _psStars.startColor = _colors.getParticlesColor(_iType);
            _psStars.Play();
        }

        if (_bPlayScore == true && _iScore > 0)
            playScore(_iType, _iScore, _bDown);

        // around, doubleAround and spectrum return without touching the Animation component.
        // classic, escaper, downfall and cross_cross fall to the last branch and disable it. cross
        // and cross_classic share one clip.
        if (_eType == ExplosionType.around)
            return;
        else if (_eType == ExplosionType.doubleAround)
            return;
        else if (_eType == ExplosionType.vertical)
            playAnimationClip(_animations._ExplosionVertical);
        else if (_eType == ExplosionType.multiVertical)
            playAnimationClip(_animations._ExplosionVerticalHuge);
        else if (_eType == ExplosionType.horizontal)
            playAnimationClip(_animations._ExplosionHorizontal);
        else if (_eType == ExplosionType.multiHorizontal)
            playAnimationClip(_animations._ExplosionHorizontalHuge);
        else if (_eType == ExplosionType.cross_classic)
            playAnimationClip(_animations._ExplosionCross);
        else if (_eType == ExplosionType.cross)
            playAnimationClip(_animations._ExplosionCross);
        else if (_eType == ExplosionType.spectrum)
            return;
        else
            clearAnimationClip();
    }

    public void resetExplosion()
    {
        _scrGame.RemoveRunningExplosion();

        _iActualFrame = _confGame._iStartValue;
        _fDiff = _confGame._iStartValue;
        _bEnable = false;

        _bDeactivateWasCalled = false;

        _bDeactivateWasCalled = true;

        // Row and column objects are collapsed to zero scale in x and y so they stay invisible
        // until used again.
        _goRow.transform.localScale = new Vector3(0f, 0f, 1.0f);
        _goCol.transform.localScale = new Vector3(0f, 0f, 1.0f);
    }

    void updateAnimation()
    {
        if (_bDeactivateWasCalled)
            return;

        // The counter starts at _iStartValue and grows by _iDefIntVal per Update; with 0 and 1,
        // the reset happens on the seventh Update after playExplosion.
        if (_iActualFrame >= 6)
        {
            resetExplosion();
            return;
        }

        _fDiff += 0.0325f;

        // MoveTowards steps from _iStartValue toward _iDefIntVal by at most _fAlpha − _fDiff. With
        // 0 and 1, the first Update gives alpha 1 − 0.0325 = 0.9675, and alpha drops by 0.0325
        // each Update after that.
        _cNewScoreColor.a = Mathf.MoveTowards(_confGame._iStartValue, _confGame._iDefIntVal, _fAlpha - _fDiff);

        _fntScore.color = _cNewScoreColor;

        _iActualFrame += _confGame._iDefIntVal;
    }

    void setSprite(int _iIdx)
    {
    }

    public void Active()
    {
        _GameObject.SetActive(true);
    }

    public void Deactive()
    {
        clearAnimationClip();
        _GameObject.SetActive(false);
    }

    void playScore(int _iType, int _iValue, bool _bDown)
    {
        _cNewScoreColor = _colors.getParticlesColor(_iType);

        _fntScore.text = string.Empty + _iValue;
         
        _fntScore.color = _cNewScoreColor;

        // Stopping first makes the score clip restart from its beginning when a new explosion
        // reuses this object.
        _animationScore.Stop();

        if (_bDown)
            _animationScore.Play("explosionScore");
        else
            _animationScore.Play("explosionScore");
    }

    void playAnimationClip(AnimationClip _clip)
    {
        _animation.enabled = true;
        _animation.clip = _clip;
        _animation.Play();
    }

    void clearAnimationClip()
    {
        _animation.enabled = false;
    }
}
