/*
 * Runs one breakable board block that has up to three layers. createBlock caches the sprite,
 * renderer, particle and audio components. activeBlock then places the block and sets its layer
 * count. Each successful destroyBlock call peels one layer, plays the matching explosion and
 * sound, and briefly registers a running explosion with the Game controller. When the last layer
 * goes, the game is told once, and Update deactivates the block after the first explosion stops
 * playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Block : MonoBehaviour {

	//position x/y
	public int 				_iX;
	public int 				_iY;

	//remaining layers of this block
	public int 				_iType;
	public int				_iBonus { get; set; }
	public int				_iExtra { get; set; }
	
	public bool 			_enable;
	public bool 			_bIsActive;
	public bool				_bDestroy;
	private bool			_bIsInited { get; set; }

    public bool				_bWillDeactived;
    /// <summary>
    /// Set when the last layer is removed and cleared by Activate and Deactivate; while set, Update
    /// deactivates the block and further hits do not count it as destroyed again.
    /// </summary>
    bool                    _bCallDeactivate;

	public GameObject 		_goExplosion1;
	public GameObject 		_goExplosion2;
	public GameObject 		_goExplosion3;

	/// <summary>
	/// Indexed by the layers left after a hit (0 to 2), so at least three clips are needed.
	/// </summary>
	public AudioClip[]		_acBlockBreak;

	private Transform 		_transform;
	//block sprite
	private tk2dSprite 		_tk2dBlockSprite;
	//game controller reference
	private Game 			_gameController;

	public GameObject 		_goSpr;
	
	//block renderer
	private MeshRenderer 	_renderer;
	//particle components
	private ParticleSystem 	_psBlockExplosion1;
	private ParticleSystem 	_psBlockExplosion2;
	private ParticleSystem 	_psBlockExplosion3;
	
    private AudioSource audioSource;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update () {
        // Polled every frame so deactivation waits until the final explosion has finished.
        if(_bCallDeactivate)
        {
            if(!_psBlockExplosion1.isPlaying)
            {
                this.Deactivate();
            }
        }

	}

	//set components
	public void createBlock (Game _game) {
		Activate();
		_gameController = _game;
		_tk2dBlockSprite  = _goSpr.GetComponent<tk2dSprite>();
		_renderer            = _goSpr.GetComponent<MeshRenderer>();

		_psBlockExplosion1 = _goExplosion1.GetComponent<ParticleSystem>();
		_psBlockExplosion2 = _goExplosion2.GetComponent<ParticleSystem>();
		_psBlockExplosion3 = _goExplosion3.GetComponent<ParticleSystem>();

        audioSource = GetComponent<AudioSource>();

		_goExplosion1.SetActive(false);
		_goExplosion2.SetActive(false);
		_goExplosion3.SetActive(false);

        // Leaves the block flagged inactive until activeBlock gives it a position and type; the
        // GameObject itself stays enabled.
        Deactivate();
        DeactivateExplosion();
    }

	//set properties
	public void activeBlock(int _ix, int _iy, int _itype) {

		Activate();
		_renderer.enabled = true;
        DeactivateExplosion();

		_iX = _ix;
		_iY = _iy;
        
		_iType = _itype;

		setSprite(_iType);
        
	}

	//start the fadeout animation
	public bool destroyBlock() {

        if(!_bIsActive)
        {
            return false;
        }

		// The layer count is decremented before the explosion is chosen, so a block with 3 layers
		// plays explosion 3 and clip 2, and one with 1 layer plays explosion 1 and clip 0.
		_iType--;
        playBlockExplosion(_iType);
		// Every accepted hit counts as a running explosion for 0.5 seconds, released by
		// DelayDecrease.
		_gameController.AddRunningExplosion();
		StartCoroutine(DelayDecrease());

		if(_iType > 0)
		{
			setSprite(_iType);
		}
		else
		{
            if (!_bCallDeactivate)
            {
                setSprite(_iType);
                _gameController.incAllBlockDestroy();
                _bCallDeactivate = true;
            }
		}
        return true;

	}

    private void playBlockExplosion(int layer)
    {
        if (layer == 2)
        {
            _goExplosion3.SetActive(true);
            // Stopping first restarts the system from the beginning if an earlier hit left it
            // still playing.
            _psBlockExplosion3.Stop();
            _psBlockExplosion3.Play();
            playAudio(_acBlockBreak[2]);

            StartCoroutine(DeactivatePS(_goExplosion3, _psBlockExplosion3));
        }
        else if(layer == 1)
        {
            _goExplosion2.SetActive(true);
            _psBlockExplosion2.Stop();
            _psBlockExplosion2.Play();
            playAudio(_acBlockBreak[1]);

            StartCoroutine(DeactivatePS(_goExplosion2, _psBlockExplosion2));
        }
        else if(layer == 0)
        {
            _goExplosion1.SetActive(true);
            _psBlockExplosion1.Stop();
            _psBlockExplosion1.Play();
            playAudio(_acBlockBreak[0]);

            StartCoroutine(DeactivatePS(_goExplosion1, _psBlockExplosion1));
        }
    }

	//set sprite base on type
	private void setSprite(int _itype) {

        if (_itype - 1 >= 0)
        {
            // Sprite number is 3 minus the layer count: 3 layers gives "SPR_blocks/0" and 1 layer
            // gives "SPR_blocks/2"; at 0 layers the name is left unchanged.
            _tk2dBlockSprite.SetSprite("SPR_blocks/" + (2 - (_itype - 1)));
        }

        // Checks the field rather than the argument, so the renderer is hidden whenever the block
        // has no layers left.
        if (_iType < 1)
        {
            _renderer.enabled = false;
        }
        else if(!_renderer.enabled)
        {
            _renderer.enabled = true;
        }
		
	}

	//set object active
	public void Activate() {
		_bIsActive = true;
        _bCallDeactivate = false;
		gameObject.SetActive(true);
	}
	
	//deactive it
	public void Deactivate() {

        _bIsActive = false;
        _bCallDeactivate = false;
	}

	private void ActivateExplosion() {
	}

	private void DeactivateExplosion() {
    }

    //release the running explosion after delay
	private IEnumerator DelayDecrease() {
		yield return new WaitForSeconds(0.5f);
		_gameController.RemoveRunningExplosion();
	}


    public void playAudio(AudioClip _clip)
    {
        // Sound plays only when the stored "music" value is 0, which is also what PlayerPrefs
        // returns for a missing key.
        if (PlayerPrefs.GetInt("music") != 0) return;

        audioSource.clip = _clip;
        audioSource.Play();
    }

    /// <summary>
    /// Waits for the particle system to stop, then hides its holder so the next hit can re-enable
    /// it.
    /// </summary>
    private IEnumerator DeactivatePS(GameObject go, ParticleSystem ps)
    {
        yield return new WaitWhile(() => ps.isPlaying);
        go.SetActive(false);
    }
}
