/*
 * Flies one pooled fireball from a start to an end point and then reports its board cell back to
 * the FireballController. init runs once: it caches components and hides the object. Each Play
 * shows the object, picks a random sprite and matching particle colour, and enters the moving
 * state. Update advances the flight until normalized time passes 1, then plays the hide clip and
 * fireworks. On the next frame it hands the cell to the controller and removes the in-flight count
 * that Play added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static Data;

/// <summary>
/// Clips for one fireball; only _show and _hide are played.
/// </summary>
[System.Serializable]
public class AnimFireballInfo
{
    public AudioClip[] _auxFlame;
    public AnimationClip _show;
    public AnimationClip _hide;
}

public class Fireball : MonoBehaviour
{
    public GameObject _goFireworks;
    public GameObject _goSprite;
    public ParticlesColor _colors;
    Animation _animation;
    tk2dSprite _sprite;
    public AnimFireballInfo _animations;

    bool _bEnable = false; //Fireball status

    enum State { sleep, moving, ending };
    private State _eActualState;
    bool _bLeft; //Fireball is on left side?
    bool _bHappy;
    float _fJourneyTime = 0.7f; //Travel time
    float _fSpeed = 3f; //Travel speed
    float _fJourneyLength; //Distance value
    float _fStartTime; //Start time
    int _iX;
    int _iY;
    int _iBonus;
    ParticleSystem _psFireworks;

    //Informations about current Vector3 Position
    Vector3 _v3PosCenter;
    Vector3 _v3PosStart;
    Vector3 _v3PosEnd;
    Vector3 _v3Increase;
    Vector3 _v3RiseCenter;
    Vector3 _v3SelCenter;

    FireballController _scrController;
    AudioSource _audioSource;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (_bEnable == false)
            return;

        switch (_eActualState)
        {
            case State.moving:
                updateMove();
                break;
            case State.ending:
                updateEnding();
                break;
            default:
                break;
        }
    }

    public void init(FireballController _controller)
    {
        _bEnable = true;
        _scrController = _controller;
        _eActualState = State.sleep;
        _animation = GetComponent<Animation>();
        _audioSource = GetComponent<AudioSource>();

        _psFireworks = _goFireworks.GetComponent<ParticleSystem>();
        _sprite = _goSprite.GetComponent<tk2dSprite>();

        _v3Increase = new Vector3(0.001f, 0.001f, 0f);

        _fJourneyTime = 0.7f;

        Deactivate();
    }

    /// <summary>
    /// Needs init first, since it uses the cached sprite, particle system, animation and
    /// controller. Each call adds one in-flight fireball on the controller, and updateEnding takes
    /// it off again.
    /// </summary>
    public void Play(int _ix, int _iy, int _ibonus, Vector3 _v3Start, Vector3 _v3End, bool _bhappyM = false)
    {
        Activate();

        // The integer Random.Range excludes its upper bound, so the index is 0 to 6. The same
        // index picks both the sprite and the particle colour.
        int rand = Random.Range(0, 7);
        _sprite.SetSprite("gulicky/" + rand);
        _psFireworks.startColor = _colors.getParticlesColor(rand);
        _bLeft = Random.Range(0, 100) % 2 == 0;
        _bHappy = _bhappyM;
        _scrController.updateFireballsCount(1);

        _iX = _ix;
        _iY = _iy;
        _iBonus = _ibonus;

        transform.localPosition = _v3Start;
        _v3PosStart = _v3Start;
        _v3PosEnd = new Vector3(_v3End.x, _v3End.y, _v3Start.z);
        _fJourneyLength = Vector3.Distance(_v3PosStart, _v3PosEnd);
        _fStartTime = Time.time;
        _eActualState = State.moving;
        playAnimation(_animations._show);
    }

    void updateMove()
    {
        // Normalized progress is elapsed seconds over journey time, e.g. 0.35 s into a 0.7 s
        // flight gives 0.5.
        float distCovered = (Time.time - _fStartTime) / _fJourneyTime;
        _v3PosCenter = _v3PosStart + _v3PosEnd;

        if (_bLeft)
            _v3PosCenter += _v3Increase;
        else
            _v3PosCenter -= _v3Increase;

        _v3RiseCenter = _v3PosStart - _v3PosCenter;
        _v3SelCenter = _v3PosEnd - _v3PosCenter;

        // The centre terms cancel: Lerp(S−C, E−C, t) + C equals S + t(E−S), so the path is a
        // straight line from start to end whichever side was chosen. Lerp clamps t, so the
        // overshooting last frame lands exactly on the end point.
        transform.localPosition = Vector3.Lerp(_v3RiseCenter, _v3SelCenter, distCovered);
        transform.localPosition += _v3PosCenter;

        // Crossing 1 starts the hide clip and fireworks; the controller is only called one Update
        // later, in updateEnding.
        if (distCovered > 1.0)
        {
            playAnimation(_animations._hide);
            _psFireworks.Play();
            _eActualState = State.ending;
        }
    }

    private void updateEnding()
    {
        // Switching to sleep first makes this run once per flight. A happy fireball takes the
        // happy-moment callback instead of queuing its jewel for destruction.
        _eActualState = State.sleep;
        if (!_bHappy)
            _scrController.prepareToDestroy(_iX, _iY, _iBonus);
        else
            _scrController.prepareToHappyMoment(_iX, _iY, _iBonus);
        _scrController.updateFireballsCount(-1);
        StartCoroutine(DeactivateCoroutine());
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator DeactivateCoroutine()
    {
        // Keeps the object active until the fireworks stop, because deactivating it earlier would
        // cut them short.
        yield return new WaitWhile(() => _psFireworks.isPlaying);
        gameObject.SetActive(false);
    }

    public bool isAlive()
    {
        return false;
    }

    public void playAnimation(AnimationClip _clip)
    {
        _animation.clip = _clip;
        _animation.Play();
    }

    public void playAudio(AudioClip _clip)
    {
        if (LoadMusicSettings() == false)
            return;

        _audioSource.clip = _clip;
    }

    public void SetJourneyTime(float time)
    {
        _fJourneyTime = time;
    }
}
