/*
 * Sets up the level preview screen. SetViewLevel writes the chosen level number and its resource
 * path into TmpData, rebuilds the title, loads that level's data through the config manager and
 * passes it to a QuickViewController on the same GameObject. Back, window and play are registered
 * for the shared show and hide animations.
 */
using UnityEngine;

[System.Serializable]
public class SceneLevelComponents
{
    public GameObject _goBtnBack;
    public GameObject _goBtnPlay;
    public GameObject _goFntTitle;
    public GameObject _goUnvWindow;
}

public class SceneLevel : Scene
{
    public SceneLevelComponents _components;

    private ButtonFuncion _scrBtnBack;
    private ButtonFuncion _scrBtnPlay;
    private TMPro.TextMeshPro _fntLevelTitle;
    private UniversalAVComponents _scrUnvWindow;

    private QuickViewController _scrQuickViewController;

    // Use this for initialization
    public override void Init(AppController _controller)
    {   
        base.Init(_controller);
        
        initVars();
        initComponents();
        initScripts();
    }

    void initVars()
    {
        SetReverseAnimation(false);
    }

    void initComponents()
    {
        // The QuickViewController is read from this scene's own GameObject, not from the
        // components group, and Init hands it this scene.
        _scrQuickViewController = GetComponent<QuickViewController>();
        _scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();
        _scrBtnPlay = _components._goBtnPlay.GetComponent<ButtonFuncion>();
        _fntLevelTitle = _components._goFntTitle.GetComponent<TMPro.TextMeshPro>();
        _scrUnvWindow = _components._goUnvWindow.GetComponent<UniversalAVComponents>();
    }

    void initScripts()
    {
        _scrBtnBack.Init();
        _scrBtnPlay.Init();
        _scrUnvWindow.Init();
        _scrQuickViewController.Init(this);

        RegisterAnimationElement(_scrBtnBack);
        RegisterAnimationElement(_scrUnvWindow);
        RegisterAnimationElement(_scrBtnPlay);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    public void SetViewLevel(int _iTmpLevel)
    {
        // For example, level 3 gives _iLevelId = 3 and the path "Stage_00/levels3"; the load call
        // below builds the same path again.
        TmpData._iLevelId = _iTmpLevel;
        TmpData._sLevelPath = "Stage_00/"+"levels"+_iTmpLevel;
        reloadTitle(_iTmpLevel);
        // The second argument of loadLevelWithPath is false in this call; the loaded level goes
        // straight into the quick view.
        _scrQuickViewController.Show(_appController.GetConfigManager().loadLevelWithPath("Stage_00/" + "levels" + _iTmpLevel, false));
    }

    void reloadTitle(int _iLevelNum)
    {                
        // The title is built from TmpData._iLevelId, which SetViewLevel has just set, so level 3
        // shows the level text followed by " 3".
        _fntLevelTitle.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_LEVEL) + " " + TmpData._iLevelId;         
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
}
