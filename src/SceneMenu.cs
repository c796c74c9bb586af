/*
 * Runs the main menu. Init looks up the buttons, the particle systems, the audio sources and the
 * quit mask. It also shows the lucky-wheel button only for one stored PlayerPrefs value, and
 * registers seven elements for the shared show and hide animations. ShowQuit and HideQuit open and
 * close the quit window and set the fade direction. Update fades the mask while the window and
 * mask are active, and deactivates both once a fade-out ends. Every frame Update also has a small
 * random chance of starting each button glint animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity assigns these references in the inspector; _goButtonGlints must hold at
/// least one entry, because GlintAnimation reads index 0.
/// </summary>
[System.Serializable]
public class MenuComponents
{
    public GameObject _goUnvLogo;
    public GameObject _goBtnPlay;
    public GameObject _goBtnMusic;
    public GameObject _goBtnInstructions;
    public GameObject _goBtnAbout;
    public GameObject _goBtnQuit;
    public GameObject _goBtnLuckyWheel;
    public GameObject _goBtnLuckyWheelLabel;
    public GameObject _goBtnLuckyWheelPS;
    public GameObject _goBtnLuckyWheelGlow;
    public GameObject _goLight;
    public GameObject _goLogo;
    public GameObject _goQuitWindow;
    public GameObject _goQuitMask;
    public GameObject _goBtnQuitYes;
    public GameObject _goBtnQuitNo;
    public GameObject _goQuitLabel;
    public GameObject[] _goButtonGlints;
}

public class SceneMenu : Scene
{
    public MenuComponents _components;

    private ButtonFuncion _scrBtnPlay;
    private ButtonFuncion _scrBtnMusic;
    private ButtonFuncion _scrBtnInstr;
    private ButtonFuncion _scrBtnAbout;
    private ButtonFuncion _scrBtnQuit;
    private ButtonFuncion _scrBtnQuitYes;
    private ButtonFuncion _scrBtnQuitNo;
    private ButtonFuncion _scrBtnLuckyWheel;
    private ParticleSystem _psLight;
    private ParticleSystem _psLogo;
    private AudioSource _asLogo;
    private AudioSource _asLight;
    private tk2dSprite _sprMask;

    private UniversalAVComponents _scrUnvLogo;

    /// <summary>
    /// Only ever set to false, by ShowFairy and by OnDisable.
    /// </summary>
    private bool bFairyAnim;

    private float duration = 0.5f;
    private bool maskShown;
    /// <summary>
    /// The timer starts equal to duration, so Update runs no fade until ShowQuit or HideQuit resets
    /// it to 0.
    /// </summary>
    private float timer = 0.5f;
    private Color color;

    // Use this for initialization
    public override void Init(AppController _controller)
    {   
        base.Init(_controller);
        
        initVars();
        initComponents();
        initscripts();
        _components._goQuitLabel.GetComponent<TMPro.TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_REALLY_QUIT);
    }

    void initVars()
    {
        SetReverseAnimation(false);
    }

    void initComponents()
    {
        _scrBtnPlay = _components._goBtnPlay.GetComponent<ButtonFuncion>();
        _scrBtnMusic = _components._goBtnMusic.GetComponent<ButtonFuncion>();
        _scrBtnInstr = _components._goBtnInstructions.GetComponent<ButtonFuncion>();
        _scrBtnAbout = _components._goBtnAbout.GetComponent<ButtonFuncion>();
        _scrBtnQuit = _components._goBtnQuit.GetComponent<ButtonFuncion>();
        _scrBtnQuitYes = _components._goBtnQuitYes.GetComponent<ButtonFuncion>();
        _scrBtnQuitNo = _components._goBtnQuitNo.GetComponent<ButtonFuncion>();
        _scrBtnLuckyWheel = _components._goBtnLuckyWheel.GetComponent<ButtonFuncion>();
        _psLight = _components._goLight.GetComponent<ParticleSystem>();
        _psLogo = _components._goLogo.GetComponent<ParticleSystem>();
        _asLight = _components._goLight.GetComponent<AudioSource>();
        _asLogo = _components._goLogo.GetComponent<AudioSource>();
        _sprMask = _components._goQuitMask.GetComponent<tk2dSprite>();
        // The colour is cached so Update changes only the alpha of the quit mask.
        color = _sprMask.color;

        // The lucky-wheel button, label and particles are shown only when the stored value is
        // exactly 2; the default of 0 for a missing key hides them.
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) != 2) {
            _components._goBtnLuckyWheel.SetActive(false);
            _components._goBtnLuckyWheelLabel.SetActive(false);
            _components._goBtnLuckyWheelPS.SetActive(false);
        } else {
            _components._goBtnLuckyWheel.SetActive(true);
            _components._goBtnLuckyWheelLabel.SetActive(true);
            _components._goBtnLuckyWheelPS.SetActive(true);
        }

        _scrUnvLogo = _components._goUnvLogo.GetComponent<UniversalAVComponents>();
    }

    void initscripts()
    {
        _scrBtnPlay.Init();
        _scrBtnMusic.Init();
        _scrBtnInstr.Init();
        _scrBtnAbout.Init();
        _scrBtnQuit.Init();
        _scrBtnQuitYes.Init();
        _scrBtnQuitNo.Init();
        _scrUnvLogo.Init();
        _scrBtnLuckyWheel.Init();

        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());

        // Seven elements take part in the shared animations; the quit yes/no buttons are
        // initialised but not registered.
        RegisterAnimationElement(_scrBtnPlay);
        RegisterAnimationElement(_scrBtnMusic);
        RegisterAnimationElement(_scrBtnInstr);
        RegisterAnimationElement(_scrBtnAbout);
        RegisterAnimationElement(_scrBtnQuit);
        RegisterAnimationElement(_scrUnvLogo);
        RegisterAnimationElement(_scrBtnLuckyWheel);    

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    void reloadSoundButtonGraphics()
    {
        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());
    }

    public override void ShowWithDelay(float _fDelay)
    {
        // The music sprite is refreshed before the base delayed show runs.
        reloadSoundButtonGraphics();

        base.ShowWithDelay(_fDelay);
    }

    public override void Show()
    {
		// The music sprite is refreshed first, then the scene is activated before the base show
		// and the element animations.
		reloadSoundButtonGraphics();

        Activate();
        base.Show();

        ShowAllElements();
    }

    public override void Hide()
    {
        HideAllElements();
		base.Hide();
    }
    public GameObject GetPlayButton()
    {
        return _components._goBtnPlay;
    }
    public void PlayMenuParticles()
    {
        _psLight.Play();
        _psLogo.Play();

        // GetInt returns 0 when "music" is missing, so sounds also play in that case. The logo
        // sound starts 2.5 s after the light sound, and only if the logo is active in the
        // hierarchy.
        if (PlayerPrefs.GetInt("music") == 0 && _components._goLogo.activeInHierarchy)
        {
            _asLight.Play();
            StartCoroutine(PlaySound(2.5f, _asLogo));
        }
    }

    private IEnumerator PlaySound(float delay, AudioSource audio)
    {
        yield return new WaitForSeconds(delay);
        audio.Play();
    }

    private IEnumerator ShowFairy()
    {
        // Waits the scene's show time plus one second before clearing the flag.
        yield return new WaitForSeconds(GetShowTime() + 1f);
        bFairyAnim = false;
    }

    private void OnDisable()
    {
        bFairyAnim = false;
    }

    public bool IsAnimationPlaying()
    {
        // Always returns false.
        return false;
    }

    public void StopAudio()
    {
        _asLight.Stop();
        _asLogo.Stop();
    }

    void Update()
    {
        // The fade runs only while both the quit window and its mask are active in the hierarchy.
        if (_components._goQuitWindow.activeInHierarchy && _components._goQuitMask.activeInHierarchy)
        {
            if (timer < duration)
            {
                timer += Time.deltaTime;
                if (timer > duration)
                    timer = duration;

                float t = timer / duration;

                if (maskShown)
                {
                    color.a = Mathf.Lerp(0f, 0.6f, t);
                    _sprMask.color = color;
                }
                else
                {
                    color.a = Mathf.Lerp(0.6f, 0f, t);
                    _sprMask.color = color;
                    // The clamp above sets timer to exactly duration, so this equality holds on
                    // the last fade-out frame and hides both objects 0.5 s after HideQuit.
                    if (timer == duration)
                    {
                        _components._goQuitMask.SetActive(false);
                        _components._goQuitWindow.SetActive(false);
                    }
                }
            }
        }

        GlintAnimation();
    }

    public void GlintAnimation() {
        // Random.Range with ints excludes the upper bound, so the first glint has a 1 in 500
        // chance each frame. At 60 fps that is about once every 8.3 s on average.
        if (Random.Range(0, 500) == 0)
            if (!_components._goButtonGlints[0].GetComponent<Animation>().isPlaying)
                _components._goButtonGlints[0].GetComponent<Animation>().Play();
        // Every other glint has a 1 in 1250 chance per frame, and one that is already playing is
        // not restarted.
        for (int i = 1; i < _components._goButtonGlints.Length; i++)
            if (Random.Range(0, 1250) == 0)
                if (!_components._goButtonGlints[i].GetComponent<Animation>().isPlaying)
                    _components._goButtonGlints[i].GetComponent<Animation>().Play();
    }

    public void ShowQuit()
    {
        // The mask and window are activated before the move-up animation plays, and the fade
        // restarts from 0 towards 0.6.
        _components._goQuitMask.SetActive(true);
        _components._goQuitWindow.SetActive(true);
        _components._goQuitWindow.GetComponent<Animation>().Play("quitMoveUpMenu");
        maskShown = true;
        timer = 0;
    }

    public void HideQuit()
    {
        // The window and mask stay active here; Update deactivates them when the fade-out
        // finishes.
        _components._goQuitWindow.GetComponent<Animation>().Play("quitMoveDownMenu");
        maskShown = false;
        timer = 0;
    }

    public bool IsQuitShown() {
        // True from ShowQuit until HideQuit.
        return maskShown;
    }

    void OnEnable() {
        // Refreshes the music sprite on every enable, so it matches a setting changed elsewhere.
        reloadSoundButtonGraphics();
    }
}
