/*
 * Sets up the instructions screen. Init first looks up the back button, the centre container and
 * eleven text components. It then initialises the button and the container and registers both for
 * the shared show and hide animations. Last, it fills every text from the configured strings. Show
 * activates the scene before the base show and the element animations, and Hide runs the same
 * steps in reverse order.
 */
using UnityEngine;

/// <summary>
/// Serializable so Unity assigns these objects in the inspector; initComponents expects each one to
/// carry the component it reads.
/// </summary>
[System.Serializable]
public class InstructionComponents
{
    public GameObject _goBtnBack;
    public GameObject _goUnvCenter;
    public GameObject _goFntTitle;
    public GameObject _goFntAim;
    public GameObject _goFntAimDesc;
    public GameObject _goFntControls;
    public GameObject _goFntControlsDesc;
    public GameObject _goFntDestroy;
    public GameObject _goFntDestroyDesc;
    public GameObject _goFntRandom;
    public GameObject _goFntRandomDesc;
    public GameObject _goFntMove;
    public GameObject _goFntMoveDesc;
}

public class SceneInstruction : Scene
{
    public InstructionComponents _components;

    private ButtonFuncion _scrBtnBack;
    private UniversalAVComponents _scrUnvCenter;
    private TMPro.TextMeshPro _fntTitle;
    private TMPro.TextMeshPro _fntAim;
    private TMPro.TextMeshPro _fntAimDesc;
    private TMPro.TextMeshPro _fntControls;
    private TMPro.TextMeshPro _fntControlsDesc;
    private TMPro.TextMeshPro _fntDestroy;
    private TMPro.TextMeshPro _fntDestroyDesc;
    private TMPro.TextMeshPro _fntRandom;
    private TMPro.TextMeshPro _fntRandomDesc;
    private TMPro.TextMeshPro _fntMove;
    private TMPro.TextMeshPro _fntMoveDesc;

    // Use this for initialization
    public override void Init(AppController _controller)
    {
        // Order matters: setTexts writes to the text components that initComponents looks up, and
        // initscripts initialises the scripts found there.
        base.Init(_controller);
        
        initVars();
        initComponents();
        initscripts();
        setTexts();
    }

    void initVars()
    {
        SetReverseAnimation(false);
    }

    void initComponents()
    {
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _scrUnvCenter = _components._goUnvCenter.GetComponent<UniversalAVComponents>();
        _fntTitle = _components._goFntTitle.GetComponent<TMPro.TextMeshPro>();
        _fntAim = _components._goFntAim.GetComponent<TMPro.TextMeshPro>();
        _fntAimDesc = _components._goFntAimDesc.GetComponent<TMPro.TextMeshPro>();
        _fntControls = _components._goFntControls.GetComponent<TMPro.TextMeshPro>();
        _fntControlsDesc = _components._goFntControlsDesc.GetComponent<TMPro.TextMeshPro>();
        _fntDestroy = _components._goFntDestroy.GetComponent<TMPro.TextMeshPro>();
        _fntDestroyDesc = _components._goFntDestroyDesc.GetComponent<TMPro.TextMeshPro>();
        // The Move and Random pairs are looked up in a different order from the declarations, but
        // each field still reads from its matching GameObject.
        _fntMove = _components._goFntMove.GetComponent<TMPro.TextMeshPro>();
        _fntMoveDesc = _components._goFntMoveDesc.GetComponent<TMPro.TextMeshPro>();
        _fntRandom = _components._goFntRandom.GetComponent<TMPro.TextMeshPro>();
        _fntRandomDesc = _components._goFntRandomDesc.GetComponent<TMPro.TextMeshPro>();
    }

    void initscripts()
    {
        _scrBtnBack.Init();
        _scrUnvCenter.Init();

        // Only these two elements take part in the ShowAllElements and HideAllElements animations;
        // the text objects are not registered.
        RegisterAnimationElement(_scrUnvCenter);
        RegisterAnimationElement(_scrBtnBack);

        // These delay calls come after both registrations, and the hide delays follow the reverse
        // setting chosen in initVars.
        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    void setTexts()
    {
        // Each label reads one string from the text config, so the text appears in whatever
        // language that config holds.
        _fntTitle.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_INSTRUCTIONS);
        _fntAim.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_AIM);
        _fntAimDesc.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_AIM_DESC);
        _fntControls.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_CONTROLS);
        _fntControlsDesc.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_CONTROLS_DESC);
        _fntDestroy.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_DESTROY);
        _fntDestroyDesc.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_DESTROY_DESC);
        _fntMove.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_EXTRA_MOVE);
        _fntMoveDesc.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_EXTRA_MOVE_DESC);
        // The Random fields show the bug-invasion texts, the same strings the lucky-wheel reward
        // description uses for reward type 2.
        _fntRandom.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_BUG_INVASION);
        _fntRandomDesc.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_BUG_INVASION_DESC);
    }

    public override void Show()
    {
        // The scene is activated before the base show and the element animations start.
        Activate();
        base.Show();
        ShowAllElements();
    }

    public override void Hide()
    {
        // Elements are told to hide before the base hide runs, the reverse of the Show order.
        HideAllElements();
        base.Hide();
    }
}
