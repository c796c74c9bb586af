/*
 * Drives a Spine-animated character and its speech bubble. Start loops "1_neutral".
 * AnimationRandom plays a one-shot reaction that falls back to the neutral loop, and
 * Animation(num) switches to a looping animation the caller picks. While the character is visible,
 * Update counts seconds and after 10 of them fires AnimationRandom and the idle sound.
 * Animation(num) sets blockIdle, which halts that timer until OnEnable clears it. The bubble is
 * hidden by zeroing its scale, and every sound plays only when the PlayerPrefs key "music" reads
 * 0.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Kuriatko : MonoBehaviour {

    public GameObject _goBubble;
    public GameObject _goInsideBubble;
    public AudioClip _acEnter;
    public AudioClip _acTap;
    public AudioClip _acIdle;
    private tk2dSprite _sprInsideBubble; 
    private Animation _animBubble;
    private AudioSource audioSource;
    /// <summary>
    /// Lets OnEnable skip the Spine call on the first enable, which Unity runs before Start has
    /// cached anything.
    /// </summary>
    private bool init = false;
    /// <summary>
    /// True while a one-shot reaction from AnimationRandom is running; the Complete handler clears
    /// it, and until then further calls do nothing.
    /// </summary>
    bool RandomAnimPlaying = false;
    /// <summary>
    /// Seconds of visible idle time; any animation call, OnEnable and going off screen reset it.
    /// </summary>
    private float idleCounter = 0.0f;
    private bool updateIdle = false;
    private bool blockIdle = false;

    void Start() {
        _sprInsideBubble = _goInsideBubble.GetComponent<tk2dSprite>();
        _animBubble = _goBubble.GetComponent<Animation>();
        audioSource = GetComponent<AudioSource>();
        _goBubble.transform.localScale = Vector3.zero;
        _goInsideBubble.transform.localScale = Vector3.zero;
        gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "1_neutral", true);
        init = true;
    }

    public void AnimationRandom()
    {
        if (RandomAnimPlaying == false)
        {
            idleCounter = 0;
            _goBubble.transform.localScale = Vector3.zero;
            _goInsideBubble.transform.localScale = Vector3.zero;
            _animBubble.Stop();
            // The integer overload excludes the upper bound, so rand is 0, 1 or 2, and each value
            // has its own reaction.
            int rand = UnityEngine.Random.Range(0, 3);
            string AnimName = string.Empty;
            switch (rand)
            {
                case 0:
                    AnimName = "4_spievanie";
                    _sprInsideBubble.SetSprite("kluc");
                    _animBubble.Play("BubbleNote");
                    break;
                case 1:
                    AnimName = "5_srdce";
                    _sprInsideBubble.SetSprite("srdce");
                    _animBubble.Play("BubbleHeart");
                    break;
                case 2:
                    AnimName = "6_usmev";
                    break;
                default: AnimName = "1_neutral";
                    break;
            }
            if (!AnimName.Equals(string.Empty))
            {
                RandomAnimPlaying = true;
                SoundTap();
                // The handler goes on this animation's entry, so it runs once, when that animation ends.
                gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, AnimName, false).Complete += delegate (Spine.TrackEntry entry)
                {
                    _animBubble.Stop();
                    _goBubble.transform.localScale = Vector3.zero;
                    _goInsideBubble.transform.localScale = Vector3.zero;
                    RandomAnimPlaying = false;
                };
                // Queued behind the one-shot on track 0, so the character returns to the neutral
                // loop once the reaction ends.
                gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.AddAnimation(0, "1_neutral", true, 0);
            }
        }

    }
    /// <summary>
    /// Values 1 to 6 pick a looping animation. Any other value draws 1 to 6 and recurses once, so 0
    /// may become 3 and loop "3_vyhra". The outer call then leaves AnimName empty, so only the
    /// inner call sets the animation.
    /// </summary>
    public void Animation(int num)
    {
        _goBubble.transform.localScale = Vector3.zero;
        _goInsideBubble.transform.localScale = Vector3.zero;
        _animBubble.Stop();
        // Stops Update from firing idle reactions over the chosen animation until OnEnable clears
        // the flag.
        blockIdle = true;
        idleCounter = 0;
        string AnimName = string.Empty;
        switch (num)
        {
            case 1:
                AnimName = "1_neutral";
                break;
            case 2:
                AnimName = "2_prehra";
                break;
            case 3:
                AnimName = "3_vyhra";
                break;
            case 4:
                AnimName = "4_spievanie";
                _sprInsideBubble.SetSprite("kluc");
                _animBubble.Play("BubbleNote");
                break;
            case 5:
                AnimName = "5_srdce";
                _sprInsideBubble.SetSprite("srdce");
                _animBubble.Play("BubbleHeart");
                break;
            case 6:
                AnimName = "6_usmev";
                break;
            default:
                num = UnityEngine.Random.Range(1, 7);
                Animation(num);
                break;
        }
        if (!AnimName.Equals(string.Empty))
        {
            gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, AnimName, true);
        }
    }

    void OnEnable()
    {
        if (init == true)
        {
            gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "1_neutral", true);
        }

        // On the first enable Start has not yet run, so _animBubble is still null.
        if(_animBubble)
        _animBubble.Stop();
        blockIdle = false;
        idleCounter = 0;
        _goBubble.transform.localScale = Vector3.zero;
        _goInsideBubble.transform.localScale = Vector3.zero;
    }
    public void SoundEnter()
    {
        // GetInt returns 0 for a missing key, so sound is on by default.
        if (PlayerPrefs.GetInt("music") != 0)
            return;
        audioSource.clip = _acEnter;
        audioSource.Play();
    }
    public void SoundTap()
    {
        if (PlayerPrefs.GetInt("music") != 0)
            return;
        audioSource.clip = _acTap;
        audioSource.Play();
    }
    public void SoundIdle()
    {
        if (PlayerPrefs.GetInt("music") != 0)
            return;
        audioSource.clip = _acIdle;
        audioSource.Play();
    }

    void OnBecameVisible()
    {
        updateIdle = true;
    }
    void OnBecameInvisible()
    {
        updateIdle = false;
        // Restarts the count so that time spent off screen never adds toward the 10-second idle
        // trigger.
        idleCounter = 0;
    }
    void Update() {
        if (updateIdle && !blockIdle)
        {
            idleCounter += Time.deltaTime;
            // Summing Time.deltaTime measures real seconds whatever the frame rate. The counter is
            // reset to 0, so any overshoot is dropped.
            if (idleCounter >= 10.0f)
            {
                idleCounter = 0;
                AnimationRandom();
                // Runs after AnimationRandom has played the tap clip. Swapping the clip and
                // calling Play again means the idle clip is the one heard. If a reaction is still
                // running, AnimationRandom does nothing and only this sound plays.
                SoundIdle();
            }
        }
    }
}
