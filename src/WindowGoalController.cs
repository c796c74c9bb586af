/*
 * Goal window that, when shown, fills in a title and a goal line for the level's mode, then plays
 * its show clip after a delay. Hide plays the hide clip, and Update turns the object off once that
 * clip ends. init must be called first to cache the AudioSource, collider, Animation and text
 * components.
 */
using UnityEngine;
using System.Collections;
using TMPro;


public class WindowGoalController : MonoBehaviour
{
    public GameObject _goTitle;
    public GameObject _goGoals;

    public GameObject _goIconBlock;
    public GameObject _goIconEscape;
    public GameObject _goIconDownfall;
    public GameObject _goIconTime;
    public GameObject _goIconMoves;

    public AnimationClip _show;
    public AnimationClip _hide;

    public AudioClip _acSwoosh;

    private AudioSource _audioSource;
    
    private Animation  _animation;
    private BoxCollider _collider;

    private TextMeshPro _fntGoalTitle;
    private TextMeshPro _fntGoalTxt;

    private LevelConfig _configLevel;

    /// <summary>
    /// Set by Hide and cleared by Show and Deactivate; while it is set, Update waits for the hide
    /// clip to finish.
    /// </summary>
    public bool        _bHided;
    
    void Update()
    {
        if (_bHided)
            if (!_animation.isPlaying)
                Deactivate();
    }
    
    public void init()
    {
        _audioSource = GetComponent<AudioSource>();
        _collider = GetComponent<BoxCollider>();
        _animation = GetComponent<Animation>();
        _fntGoalTitle = _goTitle.GetComponent<TextMeshPro>();
        _fntGoalTxt = _goGoals.GetComponent<TextMeshPro>();
    }
    
    public void Show(ConfigManager _config, LevelConfig _configLevel, bool restart, bool next)
    {
        // The object is activated before StartCoroutine, since Unity cannot start a coroutine on
        // an inactive GameObject.
        Activate();
        _bHided = false;
        // The collider is on only while the window is shown; Hide turns it off.
        _collider.enabled = true;
        prepareGoals (_configLevel, _config._confText);

        // Delay before the show clip: 1 s whenever next is set, with or without restart, 0.5 s for
        // restart alone, and 1.7 s for neither.
        if (restart && next)
            StartCoroutine(ShowGoalDelay(1f));
        else if (restart)
            StartCoroutine(ShowGoalDelay(0.5f));
        else if (next)
            StartCoroutine(ShowGoalDelay(1f));
        else
            StartCoroutine(ShowGoalDelay(1.7f));
    }

    private IEnumerator ShowGoalDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _animation.clip = _show;
        _animation.Play();
    }

    public void Hide()
    {
        _bHided = true;
        _collider.enabled = false;
        _animation.clip = _hide;
        _animation.Play();
    }

    private void prepareGoals(LevelConfig _level, TextConfig _texts)
    {
        // All icons are hidden first, so only the one for the chosen mode ends up on.
        _goIconBlock.SetActive (false);
        _goIconEscape.SetActive (false);
        _goIconDownfall.SetActive (false);
        _goIconMoves.SetActive (false);
        _goIconTime.SetActive (false);

        _fntGoalTitle.text = _texts.getString(Globals.TXT_GOAL);

        // Modes are checked in a fixed order and the first set flag wins. If none is set, the goal
        // text keeps whatever it held before.
        if (_level._bModeDownfall)
        {
            string _sDownfall = _texts.getString(Globals.TXT_DOWNFALL);
            // Builds label, count and suffix with a space on each side of the count; e.g. a count
            // of 12 gives the downfall label, then " 12 ", then the suffix text.
            _sDownfall = _sDownfall + " " + _level._iDownfallCount + " ";
            _sDownfall += _texts.getString(Globals.TXT_GOAL_DOWN);
            
            _fntGoalTxt.text = _sDownfall;
            _goIconDownfall.SetActive (true);
        }
        else if (_level._bModeEscape)
        {
            string _sEscape = _texts.getString(Globals.TXT_ESCAPING);
            _sEscape = _sEscape + " " + _level._iEscaperCount + " ";
            _sEscape += _texts.getString(Globals.TXT_ESCAPER);

            _fntGoalTxt.text = _sEscape;
            _goIconEscape.SetActive (true);
        }
        else if (_level._bModeBlocks)
        {
            string _sBlock = _texts.getString(Globals.TXT_GOAL_BLOCK);

            _fntGoalTxt.text = _sBlock;
            _goIconBlock.SetActive (true);
        }
        else if (_level._bModeTime)
        {
            // Time and moves modes use the same minimum-score text and differ only in the icon
            // shown.
            string _sTimer = _texts.getString(Globals.TXT_GOAL_SCORE);
            _sTimer = _sTimer + " " + _level._iScoreMinimum + " ";
            _sTimer += _texts.getString(Globals.TXT_POINTS);
            
            _fntGoalTxt.text = _sTimer;
            _goIconTime.SetActive (true);
        }
        else if (_level._bModeMoves)
        {
            string _sMoves = _texts.getString(Globals.TXT_GOAL_SCORE);
            _sMoves = _sMoves + " " + _level._iScoreMinimum + " ";
            _sMoves += _texts.getString(Globals.TXT_POINTS);
            
            _fntGoalTxt.text = _sMoves;
            _goIconMoves.SetActive (true);
        }

        // Turns the two-character sequence backslash-n from the text config into a real line break
        // for the platform.
        _fntGoalTxt.text = _fntGoalTxt.text.Replace("\\n", System.Environment.NewLine);
    }
    
    private void Activate()
    {
        gameObject.SetActive(true);
    }

    private void Deactivate()
    {
        _bHided = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs as an animation event: no code calls it.
    /// A non-zero "music" preference mutes it.
    /// </summary>
    private void PlaySwooshEvent()
    {
        if (PlayerPrefs.GetInt("music") != 0)
            return;
        
        _audioSource.clip = _acSwoosh;
        _audioSource.Play();
    }
}
