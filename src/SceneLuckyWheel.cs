/*
 * Runs the lucky-wheel popup. Init looks up the components, registers the window for the shared
 * animations, sets the fixed labels and caches the mask colour. OnEnable resets scales, flags and
 * the mask, and sizes the window by a stored PlayerPrefs value. SpinWheel starts the controller's
 * spin. SetTexts fills in the reward that the controller reports and starts CloseWheel. That
 * coroutine sets endWheel after one second and closeWheel after two. Other code polls
 * GetCloseWheel and calls SetCloseWheel to reset. Update fades the mask alpha the same way the
 * pause scene does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so Unity assigns these objects in the inspector; initComponents reads a component
/// from most of them.
/// </summary>
[System.Serializable]
public class LuckyWheelComponents
{
    public GameObject _goMainLabel;
    public GameObject _goBtnSpin;
    public GameObject _goBtnSpinLabel;
    public GameObject _goWheel;
    public GameObject _goWindow;
    public GameObject _goParticles;
    public GameObject _goMask;
    public GameObject _goWholeWheel;
    public GameObject _goWinWindow;
    public GameObject _goTopLabel;
    public GameObject _goCount;
    public GameObject _goBooster;
    public GameObject _goDesc;
    public GameObject _goWindowSprite;
    public GameObject _goFirstSpinText;
    public GameObject _goGlow;
}

public class SceneLuckyWheel : Scene
{
    public LuckyWheelComponents _components;

    private LuckyWheelController _scrLuckyWheelController;

    /// <summary>
    /// endWheel blocks further spins once the reward is shown, and closeWheel becomes true one
    /// second after that; OnEnable and SetCloseWheel reset both flags.
    /// </summary>
    private bool endWheel = false, closeWheel = false;

    private TMPro.TextMeshPro _txtMainLabel;
    private TMPro.TextMeshPro _txtBtnSpinLabel;
    private TMPro.TextMeshPro _txtTopLabel;
    private TMPro.TextMeshPro _txtCount;
    private TMPro.TextMeshPro _txtDesc;
    private TMPro.TextMeshPro _txtFirstSpin;
    private tk2dSprite _tk2dSprBooster;
    private tk2dSprite _sprMask;
    private tk2dSlicedSprite _tk2dSprWindow;

    private ParticleSystem _psParticles;

    private ButtonFuncion _scrBtnSpin;
    private UniversalAVComponents _scrUnvWindow;

    /// <summary>
    /// Fade state read by Update: timer runs from 0 to duration, maskShown picks fade-in or
    /// fade-out, and color is the cached mask colour whose alpha alone changes.
    /// </summary>
    private float duration = 0.5f;
    private bool maskShown;
    private float timer;
    private Color color;

    // Use this for initialization
    public override void Init(AppController _controller)
    {
        base.Init(_controller);

        initVars();
        initComponents();
        initScripts();

        // The labels are set after initComponents has found their text components.
        _txtMainLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_LUCKY_WHEEL);
        _txtBtnSpinLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_SPIN);
        _txtTopLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_REWARD);
        _txtFirstSpin.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_FIRST_SPIN);
        // Captured after the components are looked up, because _sprMask is assigned in
        // initComponents.
        color = _sprMask.color;
    }

    void initVars()
    {
        SetReverseAnimation(false);
    }

    void initComponents()
    {
        _scrLuckyWheelController = _components._goWheel.GetComponent<LuckyWheelController>();
        _scrBtnSpin = _components._goBtnSpin.GetComponent<ButtonFuncion>();
        _txtMainLabel = _components._goMainLabel.GetComponent<TMPro.TextMeshPro>();
        _txtBtnSpinLabel = _components._goBtnSpinLabel.GetComponent<TMPro.TextMeshPro>();
        _txtTopLabel = _components._goTopLabel.GetComponent<TMPro.TextMeshPro>();
        _txtCount = _components._goCount.GetComponent<TMPro.TextMeshPro>();
        _txtDesc = _components._goDesc.GetComponent<TMPro.TextMeshPro>();
        _txtFirstSpin = _components._goFirstSpinText.GetComponent<TMPro.TextMeshPro>();
        _tk2dSprBooster = _components._goBooster.GetComponent<tk2dSprite>();
        _tk2dSprWindow = _components._goWindowSprite.GetComponent<tk2dSlicedSprite>();
        _psParticles = _components._goParticles.GetComponent<ParticleSystem>();
        _sprMask = _components._goMask.GetComponent<tk2dSprite>();
        _scrUnvWindow = _components._goWindow.GetComponent<UniversalAVComponents>();
    }

    void initScripts()
    {
        _scrBtnSpin.Init();
        _scrUnvWindow.Init();

        RegisterAnimationElement(_scrUnvWindow);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    public override void Show()
    {
        Activate();
        base.Show();
        ShowAllElements();
    }

    public override void Hide()
    {
        HideAllElements();
        base.Hide();
    }

    void OnEnable() {
        // Each enable restores the start layout: the spin button at full scale, the wheel at 0.8,
        // and the window and glow collapsed to zero scale.
        _components._goBtnSpin.transform.localScale = Vector3.one;
        _components._goWholeWheel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        _components._goWindow.transform.localScale = new Vector3(0f, 0f, 1f);
        _components._goGlow.transform.localScale = new Vector3(0f, 0f, 1f);

        _components._goMask.SetActive(false);
        // OnEnable can run before Init, so the mask and its colour are looked up here if not set yet.
        if (!_sprMask)
        {
            _sprMask = _components._goMask.GetComponent<tk2dSprite>();
            color = _sprMask.color;
        }
        color.a = 0f;
        _sprMask.color = color;
        maskShown = false;
        endWheel = false;
        closeWheel = false;

        if (!_tk2dSprWindow)
        {
            _tk2dSprWindow = _components._goWindowSprite.GetComponent<tk2dSlicedSprite>();
        }

        // A stored value of 1 gives the taller 1400 window with the first-spin text shown. Any
        // other value, including the default 0 when the key is missing, gives 1150 with that text
        // hidden.
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1)
        {
            _tk2dSprWindow.dimensions = new Vector2(_tk2dSprWindow.dimensions.x, 1400);
            _components._goFirstSpinText.SetActive(true);
        }
        else
        {
            _tk2dSprWindow.dimensions = new Vector2(_tk2dSprWindow.dimensions.x, 1150);
            _components._goFirstSpinText.SetActive(false);
        }
    }

    public void SpinWheel() {
        // Once the reward has been reached, endWheel makes further calls do nothing. Otherwise the
        // mask is activated and faded in, the wheel spins and animates, and the spin button is
        // hidden.
        if (!endWheel) {
            _components._goMask.SetActive(true);
            timer = 0;
            maskShown = true;
            _scrLuckyWheelController.SpinWheel(_components._goWheel);
            _components._goWholeWheel.GetComponent<Animation>().Play();
            _scrBtnSpin.Hide();
        }
    }

    public void SetTexts() {
        // The count is shown with an "x" suffix, so a count of 3 appears as "3x".
        _txtCount.text = _scrLuckyWheelController.GetCountWon() + "x";

        // Reward types 0, 1 and 2 pick destroy, extra move and bug invasion, each with its own
        // "boost_active/N" sprite. Any other type leaves the description and sprite unchanged but
        // still starts CloseWheel.
        if (_scrLuckyWheelController.GetTypeWon() == 0)
        {
            // The opening tag is TextMeshPro rich text that colours only the reward name, up to
            // the closing color tag.
            _txtDesc.text = "<#994BB8>" + _appController.GetConfigTexts().getString(TextConfig._TEXT_DESTROY) + "</color> " + _appController.GetConfigTexts().getString(TextConfig._TEXT_DESTROY_DESC);
            _tk2dSprBooster.SetSprite("boost_active/0");
        }
        else if (_scrLuckyWheelController.GetTypeWon() == 1)
        {
            _txtDesc.text = "<#994BB8>" + _appController.GetConfigTexts().getString(TextConfig._TEXT_EXTRA_MOVE) + "</color> " + _appController.GetConfigTexts().getString(TextConfig._TEXT_EXTRA_MOVE_DESC);
            _tk2dSprBooster.SetSprite("boost_active/1");
        }
        else if (_scrLuckyWheelController.GetTypeWon() == 2)
        {
            _txtDesc.text = "<#994BB8>" + _appController.GetConfigTexts().getString(TextConfig._TEXT_BUG_INVASION) + "</color> " + _appController.GetConfigTexts().getString(TextConfig._TEXT_BUG_INVASION_DESC);
            _tk2dSprBooster.SetSprite("boost_active/2");
        }

        StartCoroutine(CloseWheel());
    }

    /// <summary>
    /// Timeline from SetTexts: endWheel turns true after 1 s and the reward window scales up, then
    /// closeWheel turns true 1 s later, 2 s in total.
    /// </summary>
    IEnumerator CloseWheel() {
        yield return new WaitForSeconds(1f);
        endWheel = true;
        _components._goWinWindow.GetComponent<Animation>().Play("wheelRewardScaleUp");
        yield return new WaitForSeconds(1f);
        closeWheel = true;
    }

    public bool GetCloseWheel() {
        return closeWheel;
    }

    public void PlayParticles() {
        _psParticles.Play();
    }

    /// <summary>
    /// Public coroutine, so the caller must start it with StartCoroutine; it waits delay seconds
    /// and then asks the controller to play the enter sound.
    /// </summary>
    public IEnumerator PlayEnterAudio(float delay)
    {
        yield return new WaitForSeconds(delay);
        _scrLuckyWheelController.PlayEnterSound();
    }

    public void SetCloseWheel(bool end) {
        // The mask object is deactivated at once. maskShown is set to false and the timer to 0, so
        // Update's next fade runs downward.
        _components._goMask.SetActive(false);
        maskShown = false;
        timer = 0;
        // Both flags take the same value: true keeps SpinWheel blocked, false allows a new spin.
        closeWheel = end;
        endWheel = end;
    }

    void Update()
    {
        if (timer < duration)
        {
            timer += Time.deltaTime;
            // The clamp ends the fade at exactly 0.6 or 0. For example, while hiding with timer at
            // 0.25, t = 0.5 and alpha is 0.3.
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
            }

        }
    }
}
