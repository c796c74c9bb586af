/*
 * Shows one cell of a level preview: a tinted tile sprite plus optional block, jewel, rope,
 * whirlpool and ice overlays, each a tk2d sprite whose MeshRenderer is switched on and off. Create
 * must run first, since it stores the controller and caches every sprite and renderer the other
 * methods use. Show and Hide toggle the cell, and Select flips between them. A TILE cell stays
 * drawn and only dims when hidden, while other types swap in a numbered sprite and disappear.
 * Overlays go off only together with the tile renderer in SetDisableRenderer.
 */
using UnityEngine;

/// <summary>
/// Inspector-filled bundle of the child sprite objects, the active and inactive tile tints, and the
/// base sprite name.
/// </summary>
[System.Serializable] public class QuickViewComponents
{
    public GameObject _goSprTile, _goSprBlock, _goSprJewel, _goSprRope1, _goSprRope2, _goSprWhirpool, _goSprWhirpool2, _goSprIce;

    public Color _cActive, _cInactive;

    /// <summary>
    /// Prefix that Show joins with the type number, so prefix "X" and type 3 give sprite "X3".
    /// </summary>
    public string _sSpriteName = string.Empty;
}

public class QuickViewComponent : MonoBehaviour
{
    public eType _eType;
    public QuickViewComponents _components;

    /// <summary>
    /// Set by Show and Create, cleared by Hide, and read by Select to choose which of the two to
    /// call.
    /// </summary>
    private bool _bIamActive;
    private int _iType, _iColors;
    private QuickViewController _scrQuickView;
    private tk2dSprite _tk2dSprTile;
    private tk2dSprite _tk2dSprJewel;
    private tk2dSprite _tk2dSprBlock;
    private tk2dSprite _tk2dSprRope1, _tk2dSprRope2;
    private tk2dSprite _tk2dSprWhirpool, _tk2dSprWhirpool2;
    private tk2dSprite _tk2dSprIce;
    private BoxCollider _collider;
    private MeshRenderer _meshTileRenderer;
    private MeshRenderer _meshJewelRenderer;
    private MeshRenderer _meshBlockRenderer;
    private MeshRenderer _meshRope1Renderer, _meshRope2Renderer;
    private MeshRenderer _meshWhirpoolRenderer, _meshWhirpool2Renderer;
    private MeshRenderer _meshIceRender;

    public virtual void Create(QuickViewController _view)
    {
        _scrQuickView = _view;
        _bIamActive = true;
        initComponents();
        SetColor(_components._cActive);
    }

    private void initComponents()
    {
        _tk2dSprTile = _components._goSprTile.GetComponent<tk2dSprite>();
        _tk2dSprJewel = _components._goSprJewel.GetComponent<tk2dSprite>();
        _tk2dSprBlock = _components._goSprBlock.GetComponent<tk2dSprite>();
        _tk2dSprRope1 = _components._goSprRope1.GetComponent<tk2dSprite>();
        _tk2dSprRope2 = _components._goSprRope2.GetComponent<tk2dSprite>();
        _tk2dSprWhirpool = _components._goSprWhirpool.GetComponent<tk2dSprite>();
        _tk2dSprWhirpool2 = _components._goSprWhirpool2.GetComponent<tk2dSprite>();
        _tk2dSprIce = _components._goSprIce.GetComponent<tk2dSprite>();
        _meshTileRenderer = _components._goSprTile.GetComponent<MeshRenderer>();
        _meshJewelRenderer = _components._goSprJewel.GetComponent<MeshRenderer>();
        _meshBlockRenderer = _components._goSprBlock.GetComponent<MeshRenderer>();
        _meshRope1Renderer = _components._goSprRope1.GetComponent<MeshRenderer>();
        _meshRope2Renderer = _components._goSprRope2.GetComponent<MeshRenderer>();
        _meshWhirpoolRenderer = _components._goSprWhirpool.GetComponent<MeshRenderer>();
        _meshWhirpool2Renderer = _components._goSprWhirpool2.GetComponent<MeshRenderer>();
        _meshIceRender = _components._goSprIce.GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// Hides an active cell and shows an inactive one; only _itype is passed on.
    /// </summary>
    public void Select(eType _etype, int _itype)
    {
        if (_bIamActive)
            Hide();
        else
            Show(_itype);
    }

    /// <summary>
    /// A TILE cell only turns its renderer back on and restores the active tint. Other types first
    /// switch to the sprite named by the prefix plus _itype.
    /// </summary>
    public virtual bool Show(int _itype, bool _bOffRenderer = false)
    {
        _bIamActive = true;

        if (_eType == eType.TILE)
        {
            SetEnableCollider();
            SetEnableRenderer();
            SetColor(_components._cActive);
        }
        else
        {
            SetEnableCollider();
            SetSpriteByName(GetSpriteName() + _itype);
            SetEnableRenderer();
        }

        return true;
    }

    /// <summary>
    /// Types 1, 2 and 3 pick sprites 2, 1 and 0 in reverse order. Any other value keeps the current
    /// sprite yet still shows it.
    /// </summary>
    public void ShowBlock(int _iType)
    {
        if(_iType == 1)
        {
            _tk2dSprBlock.SetSprite("SPR_blocks/2");
        }
        else if(_iType == 2)
        {
            _tk2dSprBlock.SetSprite("SPR_blocks/1");
        }
        else if (_iType == 3)
        {
            _tk2dSprBlock.SetSprite("SPR_blocks/0");
        }
        _meshBlockRenderer.enabled = true;
    }
    public void ShowWhirpool()
    {
        _meshWhirpool2Renderer.enabled = true;
        _meshWhirpoolRenderer.enabled = true;
    }
    /// <summary>
    /// Extra 1 to 3 adds the ropes, and ShowRope shows them the same way for each type. Coloured
    /// jewels pick a random index from 0 to _iColors − 1, because the integer Random.Range excludes
    /// its upper bound. Bonuses 3, 10, 11 and 12 share one sprite, and unknown values get a plain
    /// character.
    /// </summary>
    public void ShowJewel(int _iBonus, int _iExtra)
    {
        _iColors = _scrQuickView.GetNumOfColors();

        if (_iExtra == 1)
            ShowRope(1);
        else if (_iExtra == 2)
            ShowRope(2);
        else if (_iExtra == 3)
            ShowRope(3);

        if (_iBonus == 4)
            _tk2dSprJewel.SetSprite("IMG_pearl");
        else if (_iBonus == 5)
            _tk2dSprJewel.SetSprite("SPR_flacons/" + Random.Range(0, _iColors));
        else if (_iBonus == 1)
            _tk2dSprJewel.SetSprite("SPR_bombsaround/" + Random.Range(0, _iColors));
        else if(_iBonus == 7)
            _tk2dSprJewel.SetSprite("SPR_bombsvertical/" + Random.Range(0, _iColors));
        else if(_iBonus == 2)
            _tk2dSprJewel.SetSprite("SPR_bombshorizontal/" + Random.Range(0, _iColors));
        else if(_iBonus == 3)
            _tk2dSprJewel.SetSprite("IMG_bombsSpectrum");
        else if (_iBonus == 10)
            _tk2dSprJewel.SetSprite("IMG_bombsSpectrum");
        else if (_iBonus == 11)
            _tk2dSprJewel.SetSprite("IMG_bombsSpectrum");
        else if (_iBonus == 12)
            _tk2dSprJewel.SetSprite("IMG_bombsSpectrum");
        else
            _tk2dSprJewel.SetSprite("SPR_characters/" + Random.Range(0, _iColors));

        _meshJewelRenderer.enabled = true;
    }
    /// <summary>
    /// Types 1 to 3 map to ice sprites 0 to 2; other values keep the current sprite.
    /// </summary>
    public void ShowIce(int _iType)
    {
        if (_iType == 1)
            _tk2dSprIce.SetSprite("SPR_iceblocks/0");
        else if (_iType == 2)
            _tk2dSprIce.SetSprite("SPR_iceblocks/1");
        else if (_iType == 3)
            _tk2dSprIce.SetSprite("SPR_iceblocks/2");
        _meshIceRender.enabled = true;
    }
    public void ShowRope(int _iType)
    {
        _meshRope1Renderer.enabled = true;
        _meshRope2Renderer.enabled = true;
    }

    /// <summary>
    /// A TILE cell stays visible in the inactive tint unless _bOffRenderer is set. Other types
    /// always lose their renderer and collider.
    /// </summary>
    public virtual void Hide(bool _bOffRenderer = false)
    {
        _bIamActive = false;

        if (_eType == eType.TILE)
        {
            SetColor(_components._cInactive);

            if (_bOffRenderer)
            {
                SetDisableRenderer();
                SetDisableCollider();
            }
        }
        else
        {
            SetDisableRenderer();
            SetDisableCollider();
        }
    }

    public void SetPosition(Vector3 _v3NewPosition)
    {
        this.transform.position = _v3NewPosition;
    }

    public void SetSpriteByName(string _sName)
    {
        _tk2dSprTile.SetSprite(_sName);
    }

    public void SetSpriteById(int _iID)
    {
        _tk2dSprTile.SetSprite(_iID);
    }

    public void SetColor(Color _cNewColor)
    {
        _tk2dSprTile.color = _cNewColor;
    }

    public BoxCollider GetCollider()
    {
        return _collider;
    }

    public void SetEnableCollider()
    {
    }

    public void SetDisableCollider()
    {
    }

    public void SetCollider(bool _bEnable)
    {
    }

    /// <summary>
    /// Only the tile renderer comes back; each overlay needs its own Show* call.
    /// </summary>
    public void SetEnableRenderer()
    {
        if (GetRenderer().enabled == true)
            return;

        GetRenderer().enabled = true;
    }

    public void SetDisableRenderer()
    {
        // If the tile renderer is already off, the overlays are left as they are, so an overlay
        // switched on after that stays visible.
        if (GetRenderer().enabled == false)
            return;

        GetRenderer().enabled = false;
        _meshBlockRenderer.enabled = false;
        _meshJewelRenderer.enabled = false;
        _meshIceRender.enabled = false;
        _meshRope1Renderer.enabled = false;
        _meshRope2Renderer.enabled = false;
        _meshWhirpool2Renderer.enabled = false;
        _meshWhirpoolRenderer.enabled = false;
    }

    public void SetRenderer(bool _bEnable)
    {
        GetRenderer().enabled = _bEnable;
    }

    public MeshRenderer GetRenderer()
    {
        return _meshTileRenderer;
    }

    public string GetObjectName()
    {
        return this.name;
    }

    public string GetSpriteName()
    {
        return _components._sSpriteName;
    }

    public int GetElementType()
    {
        return _iType;
    }
}
