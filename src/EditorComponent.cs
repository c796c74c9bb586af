/*
 * Wraps an editor object. Create stores the GameEditor and caches the BoxCollider on this object,
 * plus the tk2dSprite and MeshRenderer on the child sprite object, so the setters and getters act
 * on those cached references. Select switches between Show and Hide based on an active flag that
 * Create sets to true. Create must run before any sprite, collider or renderer call, because those
 * references stay unset until then.
 */
using UnityEngine;
using TMPro;

public class EditorComponent : MonoBehaviour
{
    #region Variable
    public
        eEditorType _eType;
    public
        ComponentComponents _components;

    private
        bool _bIamActive;
        int _iType;
        GameEditor _scrEditor;

        tk2dSprite _tk2dSpr;
        BoxCollider _collider;
        MeshRenderer _meshRenderer;
    #endregion
    public virtual void        Create (GameEditor _editor) {
        _scrEditor              = _editor;
        _bIamActive             = true;

        initComponents();
    }

    void                        initComponents () {
        _collider             = GetComponent<BoxCollider>();
        // Reads from _components._goSprite, so that object must be assigned before Create runs.
        _tk2dSpr              = _components._goSprite.GetComponent<tk2dSprite>();
        _meshRenderer           = _components._goSprite.GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// _etype is ignored and only the flag decides. Example: right after Create, Select(t, 3) calls
    /// Hide; the next Select(t, 3) calls Show(3) and stores 3 as the element type.
    /// </summary>
    public void                 Select (eType _etype, int _itype) {
        if (_bIamActive) Hide();
        else Show(_itype);
    }

    /// <summary>
    /// Overrides should call base so the active flag that Select toggles on stays correct.
    /// </summary>
    public virtual bool         Show (int _itype, bool _bOffRenderer = false) {
        _bIamActive             = true;
        // GetElementType returns this value, which is 0 until Show first runs.
        _iType                  = _itype;

        return true;
    }

    public virtual void         Hide (bool _bOffRenderer = false) {
        _bIamActive             = false;
    }

    public void                 SetPosition (Vector3 _v3NewPosition) {
        transform.position = _v3NewPosition;
    }

    public void                 SetSpriteByName (string _sName) {
        _tk2dSpr.SetSprite(_sName);
    }

    public void                 SetSpriteById (int _iID) {
        _tk2dSpr.SetSprite(_iID);
    }

    public void                 SetColor (Color _cNewColor) {
        _tk2dSpr.color = _cNewColor;
    }

    public BoxCollider             GetCollider () {
        return _collider;
    }

    public void                 SetEnableCollider () {
        // The property is written only when it would change, while SetCollider writes it
        // unconditionally.
        if (GetCollider().enabled) return;
        GetCollider().enabled = true;
    }

    public void                 SetDisableCollider () {
        if (!GetCollider().enabled) return;
        GetCollider().enabled = false;
    }

    public void                 SetCollider (bool _bEnable) {
        GetCollider().enabled = _bEnable;
    }

    public void                 SetEnableRenderer () {
        if (GetRenderer().enabled) return;
        GetRenderer().enabled = true;
    }

    public void                 SetDisableRenderer () {
        if (!GetRenderer().enabled) return;
        GetRenderer().enabled = false;
    }

    public void                 SetRenderer (bool _bEnable) {
        GetRenderer().enabled = _bEnable;
    }

    public MeshRenderer         GetRenderer () {
        return _meshRenderer;
    }

    public GameEditor           GetEditor () {
        return _scrEditor;
    }

    /// <summary>
    /// This is the GameObject's name, not the sprite name that GetSpriteName reads from
    /// _components.
    /// </summary>
    public string               GetObjectName () {
        return this.name;
    }

    public string               GetSpriteName () {
        return _components._sSpriteName;
    }

    public int                  GetElementType () {
        return _iType;
    }
}
