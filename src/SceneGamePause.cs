/*
 * Drives the pause screen: it shows a dimming mask that fades in and out, plus a yes/no
 * confirmation window whose message depends on a restart flag. Init runs three steps in a fixed
 * order. First it sets up variables. Then it looks up the button scripts, the label, the mask
 * sprite and the mask's starting colour from the inspector-assigned objects. Last, it initialises
 * the scripts, which need those lookups. Show, ShowWithDelay, Hide and SetMaskShown only choose a
 * fade direction and reset the timer. Update then moves the mask alpha between 0 and 0.6 over half
 * a second.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Serializable so Unity fills these references from the inspector; initComponents reads a
/// component from each one, so any of them left empty fails at Init.
/// </summary>
[System.Serializable]
public class SceneGamePauseComponents
{
    public GameObject _goUnvLogo;
    public GameObject _goBtnRestart;
    public GameObject _goBtnMusic;
    public GameObject _goBtnInstructions;
    public GameObject _goBtnAbout;
    public GameObject _goBtnBack;
    public GameObject _goLabel;
    public GameObject _goContent;
    public GameObject _goMask;

    public GameObject _goConfirmWindow;
    public GameObject _goBtnConfirmYes;
    public GameObject _goBtnConfirmNo;
    public GameObject _goConfirmLabel;
}

public class SceneGamePause : Scene
{
    public SceneGamePauseComponents _components;

    private ButtonFuncion _scrBtnRestart;
    private ButtonFuncion _scrBtnMusic;
    private ButtonFuncion _scrBtnInstr;
    private ButtonFuncion _scrBtnAbout;
    private ButtonFuncion _scrBtnBack;
    private ButtonFuncion _scrBtnConfirmYes;
    private ButtonFuncion _scrBtnConfirmNo;
    private TMPro.TextMeshPro _txtLabel;
    private tk2dSprite _sprMask;

    /// <summary>
    /// Chooses which message ShowConfirmationWindow puts on the confirm label; it must be set
    /// through SetRestart before the window is opened.
    /// </summary>
    private bool restart;
    
    private UniversalAVComponents _scrUnvLogo;

    /// <summary>
    /// Fade state shared with Update: timer counts from 0 up to duration, maskShown picks the
    /// direction, and color is a cached copy of the mask colour whose alpha alone is changed.
    /// </summary>
    private float duration = 0.5f;
    private bool maskShown;
    private float timer;
    private Color color;

    public override void Init(AppController _controller)
    {   
        base.Init(_controller);
        
        initVars();
        initComponents();
        initscripts();
    }

    void initVars()
    {
        SetReverseAnimation(false);
    }

    void initComponents()
    {
        _scrBtnRestart = _components._goBtnRestart.GetComponent<ButtonFuncion>();
        _scrBtnMusic = _components._goBtnMusic.GetComponent<ButtonFuncion>();
        _scrBtnInstr = _components._goBtnInstructions.GetComponent<ButtonFuncion>();
        _scrBtnAbout = _components._goBtnAbout.GetComponent<ButtonFuncion>();
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _scrBtnConfirmYes = _components._goBtnConfirmYes.GetComponent<ButtonFuncion>();
        _scrBtnConfirmNo = _components._goBtnConfirmNo.GetComponent<ButtonFuncion>();
        _txtLabel = _components._goLabel.GetComponent<TMPro.TextMeshPro>();
        _sprMask = _components._goMask.GetComponent<tk2dSprite>();
        // The colour is cached once so Update can write a new alpha while keeping the mask's
        // original RGB.
        color = _sprMask.color;
        _scrUnvLogo = _components._goContent.GetComponent<UniversalAVComponents>();
    }

    void initscripts()
    {
        _txtLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_PAUSE);
        _scrBtnRestart.Init();
        _scrBtnMusic.Init();
        _scrBtnInstr.Init();
        _scrBtnAbout.Init();
        _scrBtnBack.Init();
        _scrBtnConfirmYes.Init();
        _scrBtnConfirmNo.Init();
        _scrUnvLogo.Init();

        // Makes the music button sprite match the current music setting at start-up;
        // reloadSoundButtonGraphics repeats this on each show.
        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());

        // Only the logo container is registered here, before the two delay calls.
        RegisterAnimationElement(_scrUnvLogo);
        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    void reloadSoundButtonGraphics()
    {
        _scrBtnMusic.ChangeButtonMusicSprite(_appController.GetMusicController().IsEnableMusic());
    }

    public override void ShowWithDelay(float _fDelay)
    {
        // Resetting the timer to 0 restarts the fade in Update, this time towards the shown alpha
        // of 0.6.
        maskShown = true;
        timer = 0;

        reloadSoundButtonGraphics();
        base.ShowWithDelay(_fDelay);
    }

    public override void Show()
    {
        maskShown = true;
        timer = 0;

        reloadSoundButtonGraphics();
        Activate();
        base.Show();
        ShowAllElements();
    }

    public override void Hide()
    {
        // Reversing maskShown and zeroing the timer makes Update fade the mask from 0.6 back to 0
        // over duration.
        maskShown = false;
        timer = 0;

        HideAllElements();
        base.Hide();
    }

    public void SetRestart(bool restart)
    {
        this.restart = restart;
    }

    public bool IsRestart()
    {
        return restart;
    }

    void Update()
    {
        // Once timer reaches duration this block is skipped, so the mask keeps its last alpha
        // until something resets timer to 0.
        if (timer < duration)
        {
            timer += Time.deltaTime;
            // The clamp makes t end at exactly 1, so the final alpha is exactly 0.6 or 0. For
            // example, with timer at 0.2 after a 0.2 s frame, t = 0.4 and a fade-in gives alpha
            // 0.24.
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
    
    public void ShowConfirmationWindow()
    {
        // A restart request shows the restart text; otherwise the back-to-menu text is shown.
        if (restart) {
            _components._goConfirmLabel.GetComponent<TMPro.TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_RESTART);
        }else {
            _components._goConfirmLabel.GetComponent<TMPro.TextMeshPro>().text = _appController.GetConfigTexts().getString(TextConfig._TEXT_BACKTOMENU);
        }
        _components._goConfirmWindow.SetActive(true);
        _components._goConfirmWindow.GetComponent<Animation>().Play("quitMoveUp");
    }

    public void HideConfirmationWindow()
    {
        _components._goConfirmWindow.GetComponent<Animation>().Play("quitMoveDown");
        // The window is left active until its move-down animation finishes; the coroutine then
        // deactivates it.
        StartCoroutine(HideConfirmMask());
    }

    private IEnumerator HideConfirmMask()
    {
        // Polls every frame until the Animation stops playing; deactivating earlier would cut the
        // animation off.
        yield return new WaitWhile(() => _components._goConfirmWindow.GetComponent<Animation>().isPlaying == true);
        _components._goConfirmWindow.SetActive(false);
    }

    public bool IsQuitShown()
    {
        // Reports the mask direction flag, not whether the confirmation window is open.
        return maskShown;
    }

    public void SetMaskShown(bool isShown) {
        maskShown = isShown;
        timer = 0;
    }

    void OnEnable() {
        // On each enable the mask starts fully transparent and fades in, and the confirmation
        // window is hidden and put back at its fixed start position.
        maskShown = true;
        timer = 0;
        color.a = 0f;
        _sprMask.color = color;

        _components._goConfirmWindow.SetActive(false);
        _components._goConfirmWindow.transform.localPosition = new Vector3(0f, -20f, -5f);
   }
}
