/*
 * Spins a prize wheel on request, lands it on a segment drawn in advance with weighted odds, and
 * awards that segment's bonus. SpinWheel stores a target rotation and raises isButtonPressed.
 * Update then starts the SpinTheWheel coroutine, which sets spinning at once, eases the wheel
 * along a randomly picked curve while the sparks fade, and snaps to the target. Bonus reads the
 * resting angle, adds to a PlayerPrefs bonus counter and lights the matching selector. The
 * coroutine then updates the lucky-wheel keys and may schedule a reminder six hours ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LuckyWheelController : MonoBehaviour
{
    public GameObject _goLuckyWheel, _goSparks, _goKonfety;
    [Header("Audio Clips")]
    public AudioClip _acWheelEnter, _acWheelSpinning, _acWheelReward;
    public GameObject[] _goSelectors;
    AudioSource _audioSource;
    SceneLuckyWheel _scrLuckyWheel;
    ParticleSystem _psKonfety;
    ParticleSystem _psSparks;
    ParticleSystem.MinMaxCurve emissionRate;
    /// <summary>
    /// Total rotation in degrees for the next spin; it is negative, so z decreases during the spin.
    /// </summary>
    float maxRotation, angleBreak;
    int randomTime;
    /// <summary>
    /// isButtonPressed is the pending request from SpinWheel, and spinning marks a running
    /// coroutine; both are cleared together when the spin ends.
    /// </summary>
    bool spinning = false, isButtonPressed = false;
    /// <summary>
    /// typeWon is 0 for bonusDestroy, 1 for bonusMove and 2 for bonusRandom, as set in Bonus;
    /// countWon is the amount added.
    /// </summary>
    int countWon = 0, typeWon = 0;

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.playOnAwake = false;
        _audioSource.volume = 0.5f;
    }
    // Start is called before the first frame update
    void Start()
    {
        _scrLuckyWheel = _goLuckyWheel.GetComponent<SceneLuckyWheel>();
        _psSparks = _goSparks.GetComponent<ParticleSystem>();
        _psKonfety = _goKonfety.GetComponent<ParticleSystem>();
        // Sparks stay off until a spin starts.
        _psSparks.emissionRate = 0.0f;
        for (int i = 0; i < _goSelectors.Length; i++)
        {
            _goSelectors[i].SetActive(false);
        }
    }
    void OnEnable()
    {
        // Null on the first enable, since Unity calls OnEnable before Start caches the component.
        if(_psSparks)
        _psSparks.emissionRate = 0.0f;
        for (int i = 0; i < _goSelectors.Length; i++)
        {
            _goSelectors[i].SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(isButtonPressed && !spinning)
        {
            // StartCoroutine runs the coroutine up to its first yield at once, so spinning is
            // already true by the next frame and no second spin starts.
            StartCoroutine(SpinTheWheel(randomTime, maxRotation));
        }
    }
    public List<AnimationCurve> animationCurves;

    IEnumerator SpinTheWheel(float time, float maxAngle)
    {
        playAudio(_acWheelSpinning);
        spinning = true;
        float timer = 0.0f;
        float startAngle = transform.eulerAngles.z;
        _psSparks.emissionRate = 300;
        
        int animationCurveNumber = Random.Range(0, animationCurves.Count);

        while (timer < time)
        {
            // The curve maps normalized time timer/time to a fraction of maxAngle. The snap after
            // the loop makes the end position independent of the curve's last value.
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0, 0, angle + startAngle);
            timer += Time.deltaTime;
            // Emission falls from 300 to 0 by 1/1.3, about 77% of the spin. With time 8, the rate
            // at 4 s is 300 × (1 − 0.65) = 105, and it reaches 0 near 6.15 s.
            float rate = 300 * (1 - timer / time * 1.3f);
            if(rate < 0)
            {
                rate = 0;
            }
            _psSparks.emissionRate = rate;
            yield return 0;
        }

        transform.eulerAngles = new Vector3(0, 0, maxAngle + startAngle);

        // Must run after the snap, because it reads the wheel's resting angle.
        Bonus();
        spinning = false;
        isButtonPressed = false;
        playAudio(_acWheelReward);
        _psKonfety.Play();
        _scrLuckyWheel.SetTexts();
        PlayerPrefs.SetInt("luckyWheel", 2);
        // Moves the first-spin flag from 1 to 2, so the rigged odds in RandomBonus apply to one
        // spin only.
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1)
        {
            PlayerPrefs.SetInt("firstLuckyWheel", 2);
        }

        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 2 && PlayerPrefs.GetInt("luckyWheel", 0) == 2)
        {
            System.DateTime now = System.DateTime.Now;
            System.DateTime epoche = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            int UnixTime = (int)(now - epoche).TotalSeconds;

            // Runs only when the stored deadline has passed. It moves DailyTimer 21600 s (6 h)
            // ahead, resets luckyWheel to 0 and schedules notification 1 for the same delay.
            if (PlayerPrefs.GetInt("DailyTimer", 0) < UnixTime)
            {
                UnixTime += 21600;
                PlayerPrefs.SetInt("DailyTimer", UnixTime);
                PlayerPrefs.SetInt("luckyWheel", 0);
                string _sTitle = _scrLuckyWheel._appController.GetConfigTexts().getString(TextConfig._TEXT_LUCKY_WHEEL);
                string _sMessage = _scrLuckyWheel._appController.GetConfigTexts().getString(TextConfig._TEXT_NOTIFICATION);
                LocalNotification.SendNotification(1, 21600, _sTitle, _sMessage, new Color32(0xff, 0x44, 0x44, 255), true, true, true, "", LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
            }
        }
    }

    public void SpinWheel(GameObject wheel)
    {
        if (spinning == false && isButtonPressed == false)
        {
            // Adding the current z cancels the start angle, so the wheel rests at 360 minus the
            // bonus angle. Example: 8 of the 7 to 9 turns, bonus 100 and z 30 give −(2880 + 100 +
            // 30) = −3010. Then 30 − 3010 = −2980, which reads back as 260, inside the 247.5–292.5
            // segment.
            maxRotation = -(UnityEngine.Random.Range(7,10) * 360f + RandomBonus() + transform.rotation.eulerAngles.z);
            // Integer range, so the spin lasts 7 or 8 seconds.
            randomTime = UnityEngine.Random.Range(7, 9); 
            angleBreak = 0.0f;
            isButtonPressed = true;
        }
    }

    /// <summary>
    /// Returns an angle inside one of eight 45° bands. Because the wheel ends at 360 minus this
    /// angle, band k (counting from −22.5°) selects _goSelectors[k] in Bonus. For a roll of 1–100
    /// the bands get 15, 9, 13, 13, 17, 7, 17 and 9 percent.
    /// </summary>
    public float RandomBonus()
    {
        int randomBonus = UnityEngine.Random.Range(1, 101);
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1)
        {
            // While firstLuckyWheel is 1, every roll lands in the last band, which Bonus pays as 3
            // bonusMove.
            randomBonus = UnityEngine.Random.Range(92, 101);
        }
        if (randomBonus <= 15)
            return UnityEngine.Random.Range(-22.5f, 22.5f);
        else if (randomBonus <= 24)
            return UnityEngine.Random.Range(22.5f, 67.5f);
        else if (randomBonus <= 37)
            return UnityEngine.Random.Range(67.5f, 112.5f);
        else if (randomBonus <= 50)
            return UnityEngine.Random.Range(112.5f, 157.5f);
        else if (randomBonus <= 67)
            return UnityEngine.Random.Range(157.5f, 202.5f);
        else if (randomBonus <= 74)
            return UnityEngine.Random.Range(202.5f, 247.5f);
        else if (randomBonus <= 91)
            return UnityEngine.Random.Range(247.5f, 292.5f);
        else 
            return UnityEngine.Random.Range(292.5f, 337.5f);

    }

    public void Bonus()
    {
        // eulerAngles.z reads back in 0–360, so the first band wraps around 0. Each 45° band adds
        // a fixed amount to one PlayerPrefs counter and plays its selector's Animation.
        if (transform.rotation.eulerAngles.z < 22.5f || transform.rotation.eulerAngles.z >= 337.5f)
        {
            PlayerPrefs.SetInt("bonusRandom", PlayerPrefs.GetInt("bonusRandom") + 1);
            countWon = 1;
            typeWon = 2;
            _goSelectors[0].SetActive(true);
            _goSelectors[0].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 67.5f)
        {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 3);
            countWon = 3;
            typeWon = 1;
            _goSelectors[7].SetActive(true);
            _goSelectors[7].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 112.5f)
        {
            PlayerPrefs.SetInt("bonusDestroy", PlayerPrefs.GetInt("bonusDestroy") + 1);
            countWon = 1;
            typeWon = 0;
            _goSelectors[6].SetActive(true);
            _goSelectors[6].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 157.5f)
        {
            PlayerPrefs.SetInt("bonusRandom", PlayerPrefs.GetInt("bonusRandom") + 3);
            countWon = 3;
            typeWon = 2;
            _goSelectors[5].SetActive(true);
            _goSelectors[5].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 202.5f)
        {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 1);
            countWon = 1;
            typeWon = 1;
            _goSelectors[4].SetActive(true);
            _goSelectors[4].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 247.5f)
        {
            PlayerPrefs.SetInt("bonusDestroy", PlayerPrefs.GetInt("bonusDestroy") + 2);
            countWon = 2;
            typeWon = 0;
            _goSelectors[3].SetActive(true);
            _goSelectors[3].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 292.5f)
        {
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 2);
            countWon = 2;
            typeWon = 1;
            _goSelectors[2].SetActive(true);
            _goSelectors[2].GetComponent<Animation>().Play();
        }
        else if (transform.rotation.eulerAngles.z < 337.5f)
        {
            PlayerPrefs.SetInt("bonusDestroy", PlayerPrefs.GetInt("bonusDestroy") + 3);
            countWon = 3;
            typeWon = 0;
            _goSelectors[1].SetActive(true);
            _goSelectors[1].GetComponent<Animation>().Play();
        }
    }

    public int GetCountWon()
    {
        return countWon;
    }
    public int GetTypeWon()
    {
        return typeWon;
    }

    private void playAudio(AudioClip _clip)
    {
        // Audio plays only when "music" is 0, the value GetInt returns for a missing key.
        if (PlayerPrefs.GetInt("music") != 0)
            return;

        _audioSource.clip = _clip;
        _audioSource.Play();
    }

    public void PlayEnterSound()
    {
        playAudio(_acWheelEnter);
    }
}
