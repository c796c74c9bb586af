/*
 * Editor component that, once Init is called, picks touch or mouse handling from the runtime
 * platform, polls input every frame, and exports a level name as encrypted JSON. Init creates the
 * AppConfig and GameConfig objects that ExportLevelJSON reads, so it must run before any export.
 */
using UnityEngine;
using SimpleJSON;
using System;

[System.Serializable]
public class EditorComponents
{
    public EditorComponents()
    {
    }
}

public class GameEditor : MonoBehaviour 
{
    public EditorComponents _components;
    public eObjectInputState    _eInputState;
    
    private bool                            _bControlsTouch;
    private AppConfig                       _configApp;
    private LevelConfig                     _configLevel;
    private GameConfig                      _configGame;
    
    
    public void Init()
    {
        initVars();
        initInputType();
        
        createDefaultEditorLayout();
    }
    
    void Update()
    {
        updateControls();
    }
    
    void initVars()
    {
        _configApp = new AppConfig();
        _configGame = new GameConfig();
    }
    
    void initInputType()
    {
        // _bControlsTouch is first true on Windows, macOS, Linux, editor and WebGL platforms and
        // is then negated below, so touch mode is on only for every other platform, such as mobile
        // players.
        _bControlsTouch = Application.platform == RuntimePlatform.WindowsPlayer
            || Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.OSXEditor
        || Application.platform == RuntimePlatform.OSXPlayer
            || Application.platform == RuntimePlatform.LinuxPlayer
                || Application.platform == RuntimePlatform.WebGLPlayer;
    
        _bControlsTouch = !_bControlsTouch;
    }

    void updateControls() 
    {
        updateKeyboard();
    
        // The keyboard is polled first in either mode. In touch mode the mouse is polled only when
        // updateTouch reports no handled touch; on other platforms the mouse is the only pointer
        // source.
        if (_bControlsTouch)
        {
            if (!updateTouch()) updateMouse();
        }
        else updateMouse();
    }
    
    bool updateTouch() 
    {    
        foreach (Touch _v3touchPos in Input.touches)
        {
        
        }
        
        return (false);
    }
    
    bool updateMouse() 
    {
        // True only on the frame the Fire1 button goes down, not while it is held.
        if (Input.GetButtonDown("Fire1")) 
            return (true);
        
        return (false);
    }
    
    void updateKeyboard()    
    {
    }

    void ProcessInput(Vector3 _v3InputPos)
    {
      
    }

    private void createDefaultEditorLayout()
    {
        
    }
    
    public void Free()
    {
        
    }
    
    public void SetInput(eObjectInputState _newState)
    {
        _eInputState = _newState;
    }
    
    public string ExportLevelJSON(string _sLevelName)
    {
        string sJSONVal = string.Empty;
        
        // An empty name falls back to "level" plus the seconds since startup, e.g. "level12.5", so
        // an unnamed export still gets a name.
        if (_sLevelName.Equals(string.Empty)) _sLevelName = "level" + Time.time;
        
        JSONClass _mainNode = new JSONClass();
        // The JSON holds a single key, _sLevelName, and is then encrypted with values taken from
        // the app and game configs.
        _mainNode["_sLevelName"] = (_sLevelName);
        sJSONVal = _mainNode.ToString();
        
        return(Data.Encrypt(sJSONVal, _configApp._sSecurity, _configApp._sSecurityVector, _configApp._iSecurity, _configGame._iStartValue));
    }
}
/// <summary>
/// Serializable holder pairing a sprite GameObject with its sprite name, which defaults to empty
/// rather than null.
/// </summary>
[System.Serializable]
public class ComponentComponents
{
    public GameObject _goSprite;
    public string    _sSpriteName            = string.Empty;
    
    public ComponentComponents() 
    {
    }
}
