/*
 * Shows one praise or status text at a time with a spin, rise and fade, keeps a queue of pending
 * messages and plays their sounds. Callers raise a streak counter through updateCounter, and at
 * counts 3, 6 and 9 a matching message type is queued once; PlayMessage can also be called
 * directly. Each Update first runs the deactivation countdown that PlayMessage arms, then starts
 * the queue head whenever nothing is active. Init must be called first, because Update does
 * nothing until Init has added the AudioSource and cached the texts.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using TMPro;

public class MessageController : MonoBehaviour 
{
    
    public AppController _appController;
    public MessagesSound _sound;

    public GameObject _goNicelyDone;
    public GameObject _goExcellent;
    public GameObject _goPerfect;
    public GameObject _goMagicMoment;
    public GameObject _goNoMoreMoves;

    /// <summary>
    /// Message type ids, used both as queue entries and to pick the text object; M_GREAT shows
    /// _goNicelyDone and M_HAPPY_MOMENT shows _goMagicMoment.
    /// </summary>
    public static int M_EXCELLENT = 0;
    public static int M_GREAT = 1;
    public static int M_PERFECT = 2;
    public static int M_HAPPY_MOMENT = 3;
    public static int M_NO_MORE_MOVES = 4;

    private int _iType;


    public bool _bIsInited;
    public bool _bIsActive;

    /// <summary>
    /// When true, updateMessageCounter queues nothing. It is set after M_PERFECT is queued and
    /// cleared only by resetCounter.
    /// </summary>
    private bool _bEnableAdd;

    /// <summary>
    /// _bDelayDeactivate and _fDelay drive the countdown in updateDeactivate; PlayMessage arms it
    /// for 2.0 seconds.
    /// </summary>
    public bool _bDelayDeactivate;
    private float _fDelay;
    public int _iMessageConuter;
    private Color _cDefaultColor;

    private TextMeshPro _txtNicelyDone;
    private TextMeshPro _txtExcellent;
    private TextMeshPro _txtPerfect;
    private TextMeshPro _txtMagicMoment;
    private TextMeshPro _txtNoMoreMoves;

    private Transform _transform;
    private AudioSource _audio;

    /// <summary>
    /// Type currently shown, or -1 when nothing is; reset and Deactivate remove this value from the
    /// queue.
    /// </summary>
    public int     _iActualPlayingMess = -1;
    /// <summary>
    /// Queue of boxed int message types: new entries go to the end and the head at index 0 is
    /// played next. isMessageInList keeps each type in it at most once.
    /// </summary>
    private ArrayList    _alMessList = new ArrayList();

    private GameConfig _configGame;
    
    void Start()
    {

    }

    void Update () 
    {
        if (!_bIsInited)
            return;
        
        // The countdown runs before the queue check so that, when it expires, reset clears
        // _bIsActive and the next queued message can start in this same frame.
        if (_bDelayDeactivate)
        {
            updateDeactivate();
        }
        updateMessageBehaviour();
    }
        
    public void Init(GameConfig _config)
    {
        // Repeated calls are ignored, so only one AudioSource is ever added.
        if (_bIsInited)
            return;
        
        gameObject.AddComponent<AudioSource>();
        _audio = GetComponent<AudioSource>();
        _audio.volume = 0.7f; // from 0.0f(mute) to 1.0f(full)
        _audio.playOnAwake = false;
        
        _bIsInited = true;
        _transform = transform;
        // SetTexts must run before any PlayMessage, because reset and OnUpdateAlpha use the cached
        // TextMeshPro components.
        SetTexts();
        Deactivate();
    }

    public void updateCounter()
    {
        // Each call counts one step; updateMessageCounter turns the counts 3, 6 and 9 into queued
        // messages.
        _iMessageConuter++;
        updateMessageCounter();
    }

    public void resetCounter()
    {
        // Clears pending messages and allows queueing again; a message already on screen keeps
        // playing.
        _alMessList.Clear();
        _iMessageConuter = 0;
        _bEnableAdd = false;
    }

    public void PlayMessage(int _type)
    {
        _iType = _type;
        _iActualPlayingMess = _type;
        setSprite(_type);
        // Stopping the running tweens first lets a new message replace one mid-animation, so two
        // tweens don't drive rotation, position or color at once.
        iTween.Stop(gameObject);
        // reset also removes the type just stored in _iActualPlayingMess from the queue, so a
        // message taken from the head is dequeued here. It also puts the object back at the origin
        // with opaque white text.
        reset();
        _bIsActive = true;
        
        Hashtable _hashtableParamsRotation = new Hashtable();
        
        // An even draw from 0..99 spins the message in from -180 degrees and an odd one from +180,
        // each about half of the time.
        if (UnityEngine.Random.Range(0, 100)%2 == 0)
            _hashtableParamsRotation.Add("from", -180f);
        else
            _hashtableParamsRotation.Add("from", 180f);

        _hashtableParamsRotation.Add("to", 0f);
        _hashtableParamsRotation.Add("time", 0.9f);
        _hashtableParamsRotation.Add("easetype", iTween.EaseType.spring);
        _hashtableParamsRotation.Add("looptype", iTween.LoopType.none);
        _hashtableParamsRotation.Add("onupdate", "OnUpdateRotation");
        
        // ValueTo tweens a plain number and reports each value to OnUpdateRotation, which writes
        // it as the z rotation.
        iTween.ValueTo(gameObject, _hashtableParamsRotation);

        Hashtable _hashtableParamsMove = new Hashtable();
        // After a 0.6 s delay the object drifts 7 units up and 10 toward negative z. The move
        // takes 1.3 s for M_NO_MORE_MOVES and 2.0 s otherwise, and the fade below uses the same
        // timing.
        _hashtableParamsMove.Add("amount", new Vector3(0.0f,7.0f,-10.0f));
        _hashtableParamsMove.Add("delay", 0.6f);
        if (_iType == M_NO_MORE_MOVES)
            _hashtableParamsMove.Add("time", 1.3f);
        else
            _hashtableParamsMove.Add("time", 2.0f);
        _hashtableParamsMove.Add("easetype", iTween.EaseType.easeOutSine);
        _hashtableParamsMove.Add("looptype", iTween.LoopType.none);
        
        iTween.MoveBy(gameObject, _hashtableParamsMove);

        Hashtable _hashtableParamsAlpha = new Hashtable();
        _hashtableParamsAlpha.Add("from",new Color(1.0f ,1.0f ,1.0f ,1.0f));
        _hashtableParamsAlpha.Add("to",new Color(1.0f ,1.0f ,1.0f ,0.0f));
        _hashtableParamsAlpha.Add("delay", 0.6f);
        if (_iType == M_NO_MORE_MOVES)
            _hashtableParamsAlpha.Add("time", 1.3f);
        else
            _hashtableParamsAlpha.Add("time", 2.0f);
        _hashtableParamsAlpha.Add("easetype", iTween.EaseType.easeOutSine);
        _hashtableParamsAlpha.Add("looptype", iTween.LoopType.none);
        _hashtableParamsAlpha.Add("onupdate", "OnUpdateAlpha");
        
        iTween.ValueTo(gameObject, _hashtableParamsAlpha);
        
        // The countdown is 2.0 s for every type, counted from now and independent of the tween
        // timings above.
        DeactivateWithDelay (2.0f);
    }

    void OnUpdateRotation(float updatedValue) 
    {
        _transform.eulerAngles = new Vector3(0, 0, updatedValue);
    }

    void OnUpdateAlpha(Color updatedColor) 
    {
        // Only the text that setSprite left active is recolored; inactive ones keep the opaque
        // color that reset gave them.
        if (_goExcellent.activeInHierarchy)
            _txtExcellent.color = updatedColor;
        if (_goNicelyDone.activeInHierarchy)
            _txtNicelyDone.color = updatedColor;
        if (_goPerfect.activeInHierarchy)
            _txtPerfect.color = updatedColor;
        if (_goNoMoreMoves.activeInHierarchy)
            _txtNoMoreMoves.color = updatedColor;
        if (_goMagicMoment.activeInHierarchy)
            _txtMagicMoment.color = updatedColor;
    }
    
    private void reset()
    {
        _bDelayDeactivate    = false;
        _bIsActive           = false;

        // ArrayList.Remove compares boxed ints by value and removes only the first match; nothing
        // happens if the type is not queued, including -1.
        _alMessList.Remove(_iActualPlayingMess);

        _transform.position = Vector3.zero;
        _cDefaultColor.a            = Mathf.MoveTowards(0.0f, 1.0f, 1.0f);

        _txtExcellent.color = new Color(1.0f ,1.0f ,1.0f ,1.0f);
        _txtNicelyDone.color = new Color(1.0f ,1.0f ,1.0f ,1.0f);
        _txtPerfect.color = new Color(1.0f ,1.0f ,1.0f ,1.0f);
        _txtNoMoreMoves.color = new Color(1.0f ,1.0f ,1.0f ,1.0f);
        _txtMagicMoment.color = new Color(1.0f ,1.0f ,1.0f ,1.0f);
    }

    private void Activate()
    {

    }
    
    private void Deactivate()
    {
        // Drops the finished type from the queue and marks nothing as playing, then hides every
        // text object.
        _alMessList.Remove (_iActualPlayingMess);
        _iActualPlayingMess = -1;

        _goExcellent.SetActive(false);
        _goNicelyDone.SetActive(false);
        _goPerfect.SetActive(false);
        _goNoMoreMoves.SetActive(false);
        _goMagicMoment.SetActive(false);
    }

    private void DeactivateWithDelay(float _fDel)
    {
        _fDelay = _fDel;
        _bDelayDeactivate = true;
    }
    
    private void updateDeactivate()
    {
        // Counts down by frame time; e.g. 2.0 s at 60 frames per second ends after about 120
        // frames.
        if (_fDelay > 0)
        {
            _fDelay -= Time.deltaTime;
        }
        else
        {
            // reset clears _bDelayDeactivate, which stops the countdown, and _bIsActive, which
            // lets updateMessageBehaviour start the next queued type right after this.
            reset();
            // Texts are hidden only when nothing is left in the queue; otherwise the old text
            // stays up until the next PlayMessage calls setSprite.
            if (_alMessList.Count <= 0)
                Deactivate (); 
            else
            {

            }
        }
    }

    private void updateArray()
    {
        if (_alMessList.Count <= 0)
            return;

        int _iMess;
        Int32.TryParse (_alMessList[0].ToString(),out _iMess);
        reset();
        PlayMessage (_iMess);
    }
    
    private void updateMessageCounter()
    {
        if (_bEnableAdd)
            return;

        // Counts are checked from highest to lowest, and each maps to one type: 3 queues M_GREAT,
        // 6 queues M_EXCELLENT and 9 queues M_PERFECT. Only the 9 case blocks further queueing and
        // zeroes the counter, so counts 1 to 9 give at most one of each type.
        if (_iMessageConuter == 9)
        {
            if (!isMessageInList (M_PERFECT))
            {
                _alMessList.Add (M_PERFECT);
                _bEnableAdd = true;
                _iMessageConuter = 0;
            }
        }
        else if (_iMessageConuter == 6)
        {
            if (!isMessageInList (M_EXCELLENT))
            {
                _alMessList.Add (M_EXCELLENT);
            }
        }
        else if (_iMessageConuter == 3)
        {
            if (!isMessageInList (M_GREAT))
            {
                _alMessList.Add (M_GREAT);
            }
        }
    }

    private bool isMessageInList(int _type)
    {
        // Gives the same answer as a single Contains call: true if _type is queued, and false for
        // an empty list.
        for (int i = 0; i < _alMessList.Count; i++)
        {
            if (_alMessList.Contains (_type))
                return true;
        }

        return false;
    }
   
    private void updateMessageBehaviour()
    {
        if (_bIsActive)
            return;

        if (_alMessList.Count == 0)
            return;

        // Int32.TryParse would leave 0 (M_EXCELLENT) on a parse failure. Entries are only ever
        // added as int constants, so they parse.
        int _iMess;
        Int32.TryParse (_alMessList[0].ToString(), out _iMess);

        // Skips the head when it is the type already shown, so that message isn't restarted while
        // its entry is still queued.
        if (_iMess == _iActualPlayingMess)
            return;

        PlayMessage (_iMess);
    }
    
    private void setSprite(int _type)
    {
        _goExcellent.SetActive(false);
        _goNicelyDone.SetActive(false);
        _goPerfect.SetActive(false);
        _goNoMoreMoves.SetActive(false);
        _goMagicMoment.SetActive(false);

        // Only the text for _type is left active, and an unknown type leaves all of them hidden.
        // M_HAPPY_MOMENT is the only type that also plays its sound here.
        if (_type == M_EXCELLENT)
            _goExcellent.SetActive(true);
        else if (_type == M_GREAT)
            _goNicelyDone.SetActive(true);
        else if (_type == M_PERFECT)
            _goPerfect.SetActive(true);
        else if (_type == M_NO_MORE_MOVES)
            _goNoMoreMoves.SetActive(true);
        else if (_type == M_HAPPY_MOMENT)
        {
            _goMagicMoment.SetActive(true);
            playMessageSound (_sound._acMagicMoment);
        }
     }

    public void playMessageSound(AudioClip _clip)
    {
        // Plays only when the "music" preference is 0, which is also what GetInt returns when the
        // key has never been set.
        if (PlayerPrefs.GetInt("music") != 0)
            return;
        
        _audio.clip = _clip;
        _audio.Play();
    }

    public void playSound(int _type)
    {
        // M_NO_MORE_MOVES and unknown types play nothing.
        if (_type == M_EXCELLENT)
            playMessageSound (_sound._acExcellent);
        else if (_type == M_GREAT)
            playMessageSound (_sound._acGreat);
        else if (_type == M_PERFECT)
            playMessageSound (_sound._acPerfect);
        else if (_type == M_HAPPY_MOMENT)
            playMessageSound (_sound._acMagicMoment);
    }

    /// <summary>
    /// Caches the TextMeshPro of each text object, fills it with the localized string from the app
    /// controller's text config, then hides all of them.
    /// </summary>
    private void SetTexts()
    {
        _txtExcellent = _goExcellent.GetComponent<TextMeshPro>();
        _txtNicelyDone = _goNicelyDone.GetComponent<TextMeshPro>();
        _txtPerfect = _goPerfect.GetComponent<TextMeshPro>();
        _txtNoMoreMoves = _goNoMoreMoves.GetComponent<TextMeshPro>();
        _txtMagicMoment = _goMagicMoment.GetComponent<TextMeshPro>();

        _txtExcellent.text = _appController.GetConfigTexts().getString(Globals.TXT_EXCELLENT);
        _txtNicelyDone.text = _appController.GetConfigTexts().getString(Globals.TXT_GREAT);
        _txtPerfect.text = _appController.GetConfigTexts().getString(Globals.TXT_PERFECT);
        _txtNoMoreMoves.text = _appController.GetConfigTexts().getString(Globals.TXT_NO_MORE_MOVES);
        _txtMagicMoment.text = _appController.GetConfigTexts().getString(Globals.TXT_HAPPY_MOMENT);

        _goExcellent.SetActive(false);
        _goNicelyDone.SetActive(false);
        _goPerfect.SetActive(false);
        _goNoMoreMoves.SetActive(false);
        _goMagicMoment.SetActive(false);
    }
}
