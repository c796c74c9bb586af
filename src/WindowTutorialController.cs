/*
 * Rules window that sets a title and a mode-specific rules text, with font sizes from the text
 * config, and plays named show and hide animations. init caches the components, starts with the
 * collider off and hides the object. After that, Show and Hide toggle the collider, and Update
 * deactivates the object once the hide animation ends.
 */
using UnityEngine;



public class WindowTutorialController : MonoBehaviour
{
    public GameObject _goRulesTitle;
    public GameObject _goRulesTxt;

    public AnimationClip _show;
    public AnimationClip _hide;
    
    private Animation  _animation;
    private BoxCollider _collider;

    private EasyFontTextMesh _fntRulesTitle;
    private EasyFontTextMesh _fntRulesTxt;
    
    public bool        _bHided;
    
    void Start()
    {
        
    }
    
    void Update()
    {
        // After Hide, the object stays active until windowHide stops playing.
        if (_bHided)
            if (!_animation.isPlaying)
                Deactivate();
    }
    
    public void init()
    {
        _collider = GetComponent<BoxCollider>();
        _animation = GetComponent<Animation>();
        // The collider stays off until Show, and Hide turns it off again.
        _collider.enabled = false;
        _fntRulesTitle = _goRulesTitle.GetComponent<EasyFontTextMesh>();
        _fntRulesTxt = _goRulesTxt.GetComponent<EasyFontTextMesh>();

        Deactivate();
    }
    
    public void Show(ConfigManager _config, LevelConfig _configLevel)
    {
        Activate();
        _bHided = false;
        _collider.enabled = true;
        prepareRules (_configLevel, _config._confText);
        // Plays the clip by name, straight away, with no delay.
        _animation.Play("windowShow");
    }

    public void Hide()
    {
        _bHided = true;
        _collider.enabled = false;
        _animation.Play("windowHide");
    }

    private void prepareRules(LevelConfig _level, TextConfig _texts)
    {
        // Each text takes its size and its string from the same text key, so the size matches that
        // entry.
        _fntRulesTitle.Size = _texts.getTextHeight(TextConfig._TEXT_RULES);
        _fntRulesTitle.Text = _texts.getString(TextConfig._TEXT_RULES);
        
        // Modes are checked in the same order as in the goal window. If no mode flag is set, the
        // rules text keeps its previous content.
        if (_level._bModeDownfall)
        {
            _fntRulesTxt.Size = _texts.getTextHeight (Globals.TXT_GOAL_DOWNFALL_LONG);
            _fntRulesTxt.Text = _texts.getString(Globals.TXT_GOAL_DOWNFALL_LONG);
        }
        else if (_level._bModeEscape)
        {
            _fntRulesTxt.Size = _texts.getTextHeight (Globals.TXT_GOAL_ESCAPING_LONG);
            _fntRulesTxt.Text = _texts.getString(Globals.TXT_GOAL_ESCAPING_LONG);
        }
        else if (_level._bModeBlocks)
        {
            _fntRulesTxt.Size = _texts.getTextHeight (TextConfig._TEXT_RULES_BLOCK);
            _fntRulesTxt.Text = _texts.getString(TextConfig._TEXT_RULES_BLOCK);
        }
        else if (_level._bModeTime)
        {
            _fntRulesTxt.Size = _texts.getTextHeight (Globals.TXT_GOAL_TIME_LIMIT);
            _fntRulesTxt.Text = _texts.getString(Globals.TXT_GOAL_TIME_LIMIT);
        }
        else if (_level._bModeMoves)
        {
            _fntRulesTxt.Size = _texts.getTextHeight (Globals.TXT_GOAL_SCORE_MOVES);
            _fntRulesTxt.Text = _texts.getString(Globals.TXT_GOAL_SCORE_MOVES);
        }
    }
    
    private void Activate()
    {
        gameObject.SetActive(true);
    }

    private void Deactivate()
    {
        _bHided = false;
        gameObject.SetActive(false);
    }
}
