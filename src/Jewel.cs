/*
 * Runs one board jewel as a state machine ticked from Update. After checking the shared Game
 * controller's global modes, it moves the jewel along its current swap, fall, respawn, rise,
 * reshuffle or downfall path and changes state on arrival. Callers first set the endpoints with a
 * ...Property method, then call the matching start... method, which stamps the start time and the
 * state. Each move adds one to the controller's _iTotalMovingJewels and takes one away on arrival.
 * A destroyed jewel is hidden and flagged for respawn, and Update later flies it into a free top
 * cell.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a BoxCollider, an Animation and an AudioSource whenever this
/// script is attached, so the GetComponent calls in init find them.
/// </summary>
[RequireComponent(typeof(BoxCollider), typeof(Animation), typeof(AudioSource))]
public class Jewel: MonoBehaviour
{
    public JewelComponents _components;                 // Hold all components for the jewels
    public ParticlesColor _colors;                      // Hold all the different colors for jewels

	public bool			_bFall;				            // Says the jewel down fall
	public bool			_bEnable;	        	        // Is the jewel enable?
    public bool         _bBlocked;                      // If is true the jewel can't move
    private bool        _bWasIncrement;                 // Check for the desperado mode
    private bool        _bGlowAnim;                     // Check if glow anim is active
    public bool         _bIsProtected;                  // Is the jewel protected from game events
    public bool         _bRespawn;                      // Says the jewel wait for respawn
	/// <summary>
	/// Set by startFall and cleared by updateFallJewel on arrival. While it is true, the fall state
	/// moves the jewel and updateJewelBehaviour skips looking for a new fall.
	/// </summary>
	public bool			_bLocalFallChecker;			    // Says the jewel the behaviour jewel is not active	    
    /// <summary>
    /// Set the first time a jewel fails a straight fall while side falls are enabled, so the
    /// controller's _iTotalJewelSideCheck counts each jewel at most once until reset clears it.
    /// </summary>
    private bool        _bLocalSideChecker;             // Activate the side swipe
	/// <summary>
	/// Result of the last straight-fall search in fallDownIsEnable, returned by fallDown(); the
	/// side-fall path leaves it false.
	/// </summary>
	private bool		_bFallDown;		                // Says the jewel down fall is enable
    /// <summary>
    /// Set when a side fall starts. updateFallJewel then uses four fifths of _fSpeed instead of
    /// five quarters, and clears the flag on arrival.
    /// </summary>
    private bool        _bMoreSpeed;                    // Check that the jewel have to swap more
    private bool        _bPlayAnimationAfterSwipe;      // Play touchdown animation after swiping the jewel
    /// <summary>
    /// Picks the side of the straight path that the reshuffle and downfall arcs bulge to: true adds
    /// _v3Increase to the arc centre and false subtracts it.
    /// </summary>
    private bool        _bLeft;                         // For the shuffle position
    public bool         _bReadyToDownfallGain;          // We are ready to destroy the jewel for downfall
    private bool        _bRotationSpeed;                // We have to rotate the jewel with a new speed for classic bomb
    /// <summary>
    /// updateJewelBehaviour clears this when it plays the touchdown clip in the wait state; falls,
    /// respawns and reset set it again.
    /// </summary>
    private bool        _bPlay = true;                  // Need that the touchdown animation will only playd once
    /// <summary>
    /// Seconds taken by a reshuffle or downfall arc. startReshuffle redraws it between 0.4 and 0.7,
    /// and startDownfallReceive sets 0.7.
    /// </summary>
    private float       _fJourneyTime = 0.6f;           // Time for the journey   

    /// <summary>
    /// _iX and _iY are the jewel's cell in the controller's jewel grid, where a higher y is higher
    /// on the board, since falls search lower rows and spawns use the top row. _iNewX and _iNewY
    /// hold the reshuffle destination until the jewel leaves the bag.
    /// </summary>
    public int          _iX, _iNewX, _iY, _iNewY;       // Store the jewel position
    /// <summary>
    /// Colour index appended to sprite names. Spectrum bombs, downfall objects and boxes replace it
    /// with a random value from 100 to 999.
    /// </summary>
    public int          _iType;                         // Store the color of the jewels
    /// <summary>
    /// Codes handled in this class: 1 classic bomb, 2 horizontal bomb, 3 spectrum bomb, 4 downfall
    /// object, 5 escaper, 7 vertical bomb, and 10 to 12 the box levels; 0 is a plain jewel.
    /// </summary>
    public int          _iBonus;                        // Store the bonus information, other objects like shatter glace
    /// <summary>
    /// Cage levels 1 to 3. Each destroyJewel call peels one level instead of destroying the jewel,
    /// and any level stops the jewel from falling.
    /// </summary>
    public int          _iExtra;                        // Store the extra information, other objects like shatter glace
    /// <summary>
    /// Multiplies the bomb scores in setBombByBonus; createJewel, destroyJewel and DestroyBox set
    /// it back to 1.
    /// </summary>
    private int         _iScoreMultiplicator;           // The current point multiplacator
    public int          _iActualAnimationFrame;         // Used for spectrum bomb animation
    /// <summary>
    /// Path speed in world units per second, copied from GameConfig in createJewel; the fall and
    /// respawn steps scale it up or down.
    /// </summary>
    public float        _fSpeed;

    // The current jewel State
    public enum JewelState
    {
        /// <summary>
        /// Only swap, fall, respawn, escaperRise, the three reshuffle states and downfallTravel
        /// have their own movement step in updateBehaviour; escaperScaleDown and escaperScaleUp are
        /// advanced by updateEscaperCreateAnim.
        /// </summary>
        activate=0,
        wait,                         
        swap,
        swap_back,
        hint,
        fall,                           
        respawn,
        reshuffle_go_to_bag,
        reshuffle_wait_in_bag,
        reshuffle_go_to_board,
        downfallTravel,
        escaperScaleDown,
        escaperScaleUp,
        escaperRise
    };
    /// <summary>
    /// Written by the start... methods and read by callers through isPossibleStateToRise,
    /// isJewelOnBag and isJewelOutBag.
    /// </summary>
    public JewelState   _eActualState;                  // Store the current active state


    public AnimInfo     _animations;                    // Hold all animation clips
    public JewelSounds  _sounds;                        // Hold all audio files

    public  GameObject  _goGlow;                        // Hold the glow shatter glace

    private tk2dSprite  _sprJewel;
    private tk2dSprite  _sprRopeGlow;
    public  Animation   _animation;                     // Jewel animation component
    /// <summary>
    /// Animation on the sprite child, started by WaitForFloating after a random delay.
    /// </summary>
    private Animation   _animFloating;
    private AudioSource _audioSource;                   // Handle audio files
    private MeshRenderer _renderer;                     // Handle the quad information visibility an update
    private BoxCollider _collider;                      // Jewels can be tapped after ther click
    private TrailRenderer _trailRenderer;               // Used for the trail effect
    private ParticleSystem _psCage1a;
    private ParticleSystem _psCage1b;
    private ParticleSystem _psCage2;
    private ParticleSystem _psCage3;
    private ParticleSystem _psBox1;
    private ParticleSystem _psBox2;
    private ParticleSystem _psBox3;
    private ParticleSystem _psGlow;

    /// <summary>
    /// Set in createJewel. Almost every method reads board state through it, so createJewel must
    /// run before the jewel is activated or updated.
    /// </summary>
    private Game        _gameController;                // The reference to the game controller
    private GameConfig  _confGame;                      // The configuration file for string handling

    private Color   _spectrumAlpha;             // The current color for the alpha effect
    /// <summary>
    /// Clip saved by CheckLastAnimationClip and replayed by PlayLastAnimationClip; _bIsAnimated
    /// tells whether a clip was ever saved.
    /// </summary>
    private AnimationClip _animLastClip;            // For the hint animation
    private bool _bIsAnimated;                  // For the hint animation with ps effect
    /// <summary>
    /// Blocked jewels neither fall nor respawn, because fallDownIsEnable and the respawn check in
    /// Update both test this.
    /// </summary>
    public bool IsBlocked() { return _bBlocked; }

    void Start()
    {

    }

    // Initialize the jewel 
	void init()
	{
        // Runs once per jewel from createJewel, guarded by _bIsInited. It caches components from
        // the _components children, sets non-autoplaying audio at volume 0.3, hides every cage,
        // box and rope overlay, and finally hides the jewel itself. The GetComponent calls below
        // return the first AudioSource on the object.
        gameObject.AddComponent<AudioSource>();

        // Two Animation components are used: the one on this object plays the state clips, and the
        // one on the sprite child plays the floating motion.
        _animation = GetComponent<Animation>();
        _animFloating = _components._goSprJewel.GetComponent<Animation>();

        _audioSource = GetComponent<AudioSource>();
        _audioSource.playOnAwake = false;
        _audioSource.volume = 0.3f;

        _collider = GetComponent<BoxCollider>();

        _sprJewel = _components._goSprJewel.GetComponent<tk2dSprite>();
        _sprRopeGlow = _components._goRopeGlow.GetComponent<tk2dSprite>();

        _renderer = _components._goSprJewel.GetComponent<MeshRenderer>();
        _psCage1a = _components._goCage1a.GetComponent<ParticleSystem>();
        _psCage1b = _components._goCage1b.GetComponent<ParticleSystem>();
        _psCage2 = _components._goCage2.GetComponent<ParticleSystem>();
        _psCage3 = _components._goCage3.GetComponent<ParticleSystem>();
        _psBox1 = _components._goBox1.GetComponent<ParticleSystem>();
        _psBox2 = _components._goBox2.GetComponent<ParticleSystem>();
        _psBox3 = _components._goBox3.GetComponent<ParticleSystem>();

        _psGlow = _components._goPsGlow.GetComponent<ParticleSystem>();

        _components._goRopeLevel1.SetActive(false);
        _components._goRopeLevel2.SetActive(false);
        _components._goRopeLevel3.SetActive(false);
        _components._goRopeGlow.SetActive(false);

        _components._goBoxLevel1.SetActive(false);
        _components._goBoxLevel2.SetActive(false);
        _components._goBoxLevel3.SetActive(false);

        _components._goCage1a.SetActive(false);
        _components._goCage1b.SetActive(false);
        _components._goCage2.SetActive(false);
        _components._goCage3.SetActive(false);

        _components._goBox1.SetActive(false);
        _components._goBox2.SetActive(false);
        _components._goBox3.SetActive(false);

        _components._goSprGlass.SetActive(false);

        // The booster overlay's scale is restored before it is hidden, so it starts at full size
        // when it is shown again.
        _components._goRandomBooster.transform.localScale = Vector3.one;
        _components._goRandomBooster.SetActive(false);

        // Initial state of the jewel
        setEnable(false);

        // Set last, so if one of the lookups above throws, the flag stays false and the next
        // createJewel call runs init again.
        _bIsInited = true;
	}

    private bool _bIsInited 
    { 
        get; 
        set;
    }

    // Start time of the current movement
    private float _fStartTime
    {
        get;
        set;
    }

    // Length of the current movement
    private float _fJourneyLength
    {
        get;
        set;
    }

    public Vector3 _v3LocalPosition
    {
        get;
        set;
    }

    public Vector3 _v3Position
    {
        get;
        set;
    }

    public Vector3 _v3LocalScale
    {
        get;
        set;
    }

    // Target of the escaper rise up
    public Vector3 _v3RiseUpVector
    {
        get;
        set;
    }

    // Position where a respawned jewel appears
    private Vector3 _v3PositionActivate
    {
        get;
        set;
    }

    // Start position of the current movement
    private Vector3 _v3PositionStart
    {
        get;
        set;
    }

    // End position of the current movement
    private Vector3 _v3PositionEnd
    {
        get;
        set;
    }

    // Center of the flying path
    private Vector3 _v3PosCenter
    {
        get;
        set;
    }

    // Offset of the flying path center
    private Vector3 _v3Increase
    {
        get;
        set;
    }

    /// <summary>
    /// _v3RiseCenter and _v3SelCenter hold the arc's start and end as offsets from _v3PosCenter;
    /// these are the two vectors Vector3.Slerp turns between.
    /// </summary>
    private Vector3 _v3RiseCenter
    {
        get;
        set;
    }

    private Vector3 _v3SelCenter
    {
        get;
        set;
    }

    // Target position after the reshuffle
    private Vector3 _v3ReshuffleTarget
    {
        get;
        set;
    }

    // Create jewel before first use
    public void createJewel(Game _controller, GameConfig _configGame)
    {
        // May be called again on a jewel that already exists: init runs only the first time, while
        // the controller, config, speed, hidden state and a multiplier of 1 are refreshed on every
        // call.
        _confGame = _configGame;

        _fSpeed = _configGame._fSpeed;

        if (!_bIsInited)
        {
            init();
        }

        _gameController = _controller;

        setEnable(false);

        _iScoreMultiplicator = 1;
    }

    // Activate the jewel with needed information's and animations
    public void activateJewel(int _ix, int _iy, int _itype, int _ibonus, int _iextras)
    {
        // Places the jewel at a grid cell with its colour, bonus and cage data, and resets
        // rotation, scale and the sprite's z of -2. It shows the plain colour sprite and hides
        // every overlay; it does not move the transform, which the respawn flight does.
        _iX = _ix;
        _iY = _iy;
        _iType = _itype;
        _iBonus = _ibonus;
        _iExtra = _iextras;

        transform.eulerAngles = Vector3.zero;
        _components._goSprGlass.transform.localScale = Vector3.one;
        _sprJewel.transform.localScale = Vector3.one;
        _sprJewel.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

        setSprite(_confGame._sGameObjectName, _iType);
        setEnable(true);
        _components._goSprJewel.SetActive(true);

        _components._goRopeLevel1.SetActive(false);
        _components._goRopeLevel2.SetActive(false);
        _components._goRopeLevel3.SetActive(false);
        _components._goRopeGlow.SetActive(false);

        _components._goBoxLevel1.SetActive(false);
        _components._goBoxLevel2.SetActive(false);
        _components._goBoxLevel3.SetActive(false);

        _components._goCage1a.SetActive(false);
        _components._goCage1b.SetActive(false);
        _components._goCage2.SetActive(false);
        _components._goCage3.SetActive(false);

        _components._goBox1.SetActive(false);
        _components._goBox2.SetActive(false);
        _components._goBox3.SetActive(false);

        // Downfall
        if(_iBonus == 4)      
        {
            // Passing true lets setDownfallObject override the non-zero _iBonus. The controller's
            // downfall adding is then switched off, so the next refill gets a plain bonus again.
            setDownfallObject(4, true);
            _gameController.setEnableDownfall(false);
        }
    }

    // Used to reset the parameters of the jewel form the last level
    public void reset()
    {
        // Returns the jewel to the wait state between levels with every per-move flag and overlay
        // cleared. It leaves _iX, _iY, type, bonus, extra, the multiplier and the enabled flag as
        // they were.
        _eActualState = JewelState.wait;    
        _bBlocked = false;               
        _bWasIncrement = false;          
        _bGlowAnim = false;              
        _bIsProtected = false;           
        _bRespawn = false;               
        _bLocalFallChecker = false;      
        _bLocalSideChecker = false;      
        _bFallDown = false;              
        _bMoreSpeed = false;             
        _bPlayAnimationAfterSwipe = false;
        _bLeft = false;                  
        _bPlay = true;                   
        _bRotationSpeed = false;         
        _bReadyToDownfallGain = false;   
        _iActualAnimationFrame = 0;

        _components._goRopeLevel1.SetActive(false);
        _components._goRopeLevel2.SetActive(false);
        _components._goRopeLevel3.SetActive(false);
        _components._goRopeGlow.SetActive(false);

        _components._goBoxLevel1.SetActive(false);
        _components._goBoxLevel2.SetActive(false);
        _components._goBoxLevel3.SetActive(false);

        _components._goCage1a.SetActive(false);
        _components._goCage1b.SetActive(false);
        _components._goCage2.SetActive(false);
        _components._goCage3.SetActive(false);

        _components._goBox1.SetActive(false);
        _components._goBox2.SetActive(false);
        _components._goBox3.SetActive(false);

        _components._goSprGlass.SetActive(false);
        _components._goSprGlass.transform.localScale = Vector3.one;

        _components._goRandomBooster.transform.localScale = Vector3.one;
        _components._goRandomBooster.SetActive(false);

        // GlowRotation's x and y scaling and its spin are what the bomb setters switch on, so all
        // three are switched off here along with the sprite transform.
        _sprJewel.GetComponent<GlowRotation>().SetScaleX(false);
        _sprJewel.GetComponent<GlowRotation>().SetScaleY(false);
        _sprJewel.GetComponent<GlowRotation>().SetSpeed(0.0f);

        _sprJewel.transform.eulerAngles = Vector3.zero;
        _sprJewel.transform.localScale = Vector3.one;
        _sprJewel.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

        // The glint is stopped and squashed to zero x and y scale, so no half-played glint stays
        // visible.
        _components._goGlint.GetComponent<Animation>().Stop();
        _components._goGlint.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        // stopAutohint also plays the touchdown clip and clears the glow particles.
        stopAutohint();
    }

    // Used from jewel respawn process
    private void startFloating()
    {
        StartCoroutine(WaitForFloating());
    }

    IEnumerator WaitForFloating()
    {
        // Random.Range with floats includes both ends, so each jewel starts floating after 0.1 to
        // 1.19 seconds, which keeps neighbouring jewels out of step.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1.19f));
        _animFloating.Play();
    }

    // Jewel respawn action
    public void respawnJewel()
    {
        // Called each frame from Update while the jewel waits for respawn. It does nothing until
        // the controller allows refills, then tries to claim a free cell and starts the fly-in on
        // success. If no cell is found, _bRespawn stays true and the next frame tries again.
        if ( !_gameController.isRefillAllowed() )
        {
            return;
        }

        // Check for the wrap around event
        if ( _gameController.enableWrap() )
        {
            // The wrap search looks only at the top row; the non-wrap search also looks under
            // off-board gaps.
            if ( prepareNewPositionWithWrap() )
            {
                startRespawn();
            }
        }

        // We have no wrap around event
        else
        {
            if ( prepareNewPositionWithoutWrap() )
            {
                startRespawn();
            }
        }
    }

    // Jewel Update function
    void Update()
    {
        // No update if jewel is not active
        if ( !isEnable() && !_bRespawn)
        {
            // Hidden jewels that are not waiting for respawn skip the frame. Hidden jewels with
            // _bRespawn set keep ticking, so the respawn check at the end can run.
            return;
        }

        // Is game state active? No update here 
        if ( _gameController.isAnimated() )
        {
            return;
        }

        // Do not update the jewel logic for the classic bomb
        if (_gameController.IsClassicBombAnim())
        {
            // While the classic bomb plays, only the bomb spin advances; no movement, fall or
            // respawn logic runs in that frame.
            updateClassicBomb();
            return;
        }


        // No update if we trigger a bonus like rainbow or colorwheel 
        if ( _gameController.IsRandomBonusActive() )
        {
            return;
        }

        // Update jewel behaviour
        updateBehaviour();

        // Update the jewel protection state
        disableProtection();

        // Update the respawn behaviour
        if ( !isEnable() && _bRespawn && !IsBlocked() && !_psBox1.isPlaying)
        {
            // Respawn waits until the jewel is hidden and unblocked and the final box-break burst
            // from DestroyBox has stopped playing.
            respawnJewel();
        }
    }

    // Jewel step behaviour
    private void updateBehaviour()
    {
        // The bonus and fall checks run first, then one movement step for the current state. A
        // fall that updateJewelBehaviour finds in this frame is therefore moved in the same frame
        // by the fall case.
        updateJewelBonusAnimation();
    
        // Update for the jewel behaviour
        updateJewelBehaviour();

        // Update state
        switch (_eActualState )
        {
            // Bonus for bag-bag-bag shuffle
            case JewelState.reshuffle_wait_in_bag:
                // All jewels hiding in bag? go on...
                if (!_gameController._bReshuffleIsEnd)
                {
                    // Every jewel waits in the bag until the controller sets _bReshuffleIsEnd;
                    // then all of them fly from the bag to their new cells.
                    break;
                }

                    // Setup animations for next step
                    _eActualState = JewelState.reshuffle_go_to_board;

                    // Init jewel rise-up
                    startReshuffleShowJewel();

                    break;

            // Only Downfall manipulator
            case JewelState.downfallTravel:
                updateReceiveDownfallJewel();
                break;               

            // Bonus for bag-bag-bag shuffle
            case JewelState.reshuffle_go_to_bag:
                updateReshuffleJewel();
                break;

            case JewelState.escaperRise:
                updateRiseJewel();
                break;

            // Bonus for bag-bag-bag shuffle 
            case JewelState.reshuffle_go_to_board:
                updateReshuffleJewel();
                break;  
           
            // Default swap behaviour
            case JewelState.swap:              
                updateSwapJewel();
                break;

            // Default create new jewel behaviour
            case JewelState.respawn:
                updateRespawnJewel();
                break;

            // Jewel fall behaviour
            case JewelState.fall:
                if ( _bLocalFallChecker)
                {
                    // The fall step runs only while a fall started by startFall is in flight.
                    // After landing, the jewel keeps the fall state until updateJewelBehaviour
                    // finds no further fall and turns it into wait.
                    updateFallJewel();
                }
                break;

            // Random glint random bonus behaviour
            case JewelState.wait:
                // Int Random.Range excludes its top value, so an idle jewel plays its glint with a
                // chance of 1 in 5000 per frame, about once every 83 seconds at 60 frames per
                // second.
                if ( UnityEngine.Random.Range(0, 5000) == 0)
                {
                    _components._goGlint.GetComponent<Animation>().Play();
                }
                break;

            // States without their own step (activate, swap_back, hint and the escaper scale
            // states) run the bonus and fall checks a second time in this frame.
            default:
                updateJewelBonusAnimation();
                updateJewelBehaviour();
                break;
        }
    }

    // Update all for the swap jewel
    private void updateSwapJewel()
    {
        // Progress is the distance travelled divided by the path length. With _fSpeed 10 and a
        // 2-unit path, 0.1 s after the start dist is 1 and frac is 0.5. Vector3.Lerp clamps frac
        // to 1, so a late frame lands exactly on the end point.
        float dist = (Time.time - _fStartTime) * _fSpeed ;
        float journeyLength = _fJourneyLength;
        float frac = dist / journeyLength;
       
        transform.position = Vector3.Lerp(_v3PositionStart, _v3PositionEnd, frac);

        // We have reach the target position
        if (frac > _confGame._iDefIntVal)
        {
            // The move ends once frac passes the configured _iDefIntVal, and the moving counter
            // drops by the one that startSwap added.
            _gameController._iTotalMovingJewels--;                  
            _eActualState = JewelState.wait;            

            // For multiple swaps the last action is needed
            if (_bPlayAnimationAfterSwipe)
            {
                // The flag is cleared so the touchdown plays only once per swap back.
                _bPlayAnimationAfterSwipe = !_bPlayAnimationAfterSwipe;
                this.playAnimation(_animations._Touchdown); 
            }
        }
    }

    // Update all for the rise jewel
    private void updateRiseJewel()
    {
        // Same timing as a swap, but every escaper rise ends with a touchdown clip. Both jewels of
        // a rise run this step, and each removes the count its own startRise added.
        float dist = (Time.time - _fStartTime) * _fSpeed ;
        float journeyLength = _fJourneyLength;
        float frac = dist / journeyLength;

        transform.position = Vector3.Lerp(_v3PositionStart, _v3PositionEnd, frac);
                
        // We have reach the target position
        if (frac > _confGame._iDefIntVal)
        {
            _gameController._iTotalMovingJewels--;
            _eActualState = JewelState.wait;

            // We are touchdown with the animation
            this.playAnimation(_animations._Touchdown);
        }
    }

    // Update all for the fall jewel
    private void updateFallJewel()
    {
        float dist;
        // Check if we have to swap more
        if (_bMoreSpeed)
        {
            // A side fall (_bMoreSpeed) runs at four fifths of _fSpeed and a straight fall at five
            // quarters. With _fSpeed 10, that is 8 and 12.5 units per second.
            dist = (Time.time - _fStartTime) * (_fSpeed - (_fSpeed / 5));
        }

        // Normal swipe speed
        else
        {
            dist = (Time.time - _fStartTime) * (_fSpeed + (_fSpeed / 4));
        }

        float journeyLength = _fJourneyLength;
        float frac = dist / journeyLength;
      
        transform.position = Vector3.Lerp(_v3PositionStart, _v3PositionEnd, frac);
               
        // We have reach the target position
        if (frac > _confGame._iDefIntVal)
        {
            _gameController._iTotalMovingJewels--;
            // Clearing the checker lets updateJewelBehaviour resume its fall checks next frame.
            // The fallDownIsEnable call below may already start the next drop, which chains falls
            // without a pause.
            _bLocalFallChecker = false;

            // We have to reset the additional speed
            if (_bMoreSpeed)
            {
                _bMoreSpeed = false;
            }
            
            fallDownIsEnable(); 
        }    
    }

    // Update all for the respawn jewel
    private void updateRespawnJewel()
    {
        // Respawns fly at _fSpeed plus half its integer part. A speed of 10 gives 15, while 7.9
        // gives 7.9 + 3 = 10.9, because the shift works on the truncated int.
        float dist = (Time.time - _fStartTime) * (_fSpeed + (((int)_fSpeed) >>1));
        float journeyLength = _fJourneyLength;
        float frac = dist / journeyLength;
      
        transform.position = Vector3.Lerp(_v3PositionStart, _v3PositionEnd, frac);
                
        // We have reach the target position
        if (frac > _confGame._iDefIntVal)
        {
            // Clearing _bRespawn ends the respawn cycle begun in destroyJewel; until then Update
            // keeps ticking the jewel.
            _bRespawn = false;
            _gameController._iTotalMovingJewels--;
            _eActualState = JewelState.wait;
        }
    }

    // Update the reshuffle behaviour
    private void updateReshuffleJewel()
    {
        // Bonus mechanic
        float frac = (Time.time - _fStartTime)/ _fJourneyTime ;

        // Progress here is time-based: frac is elapsed time over _fJourneyTime, so with a 0.5 s
        // journey, 0.25 s gives 0.5 whatever the distance. The arc centre is start plus end (a
        // sum, not the midpoint), pushed by _v3Increase to the side chosen by _bLeft.
        _v3PosCenter = _v3PositionStart + _v3PositionEnd;
        if (_bLeft)
        {
            _v3PosCenter += _v3Increase;            
        }

        else
        {
            _v3PosCenter -= _v3Increase;
        }

        _v3RiseCenter = _v3PositionStart - _v3PosCenter;
        _v3SelCenter = _v3PositionEnd - _v3PosCenter;

        // Slerp turns the start offset into the end offset, blending direction and length, and
        // adding the centre back yields a curved flight. Slerp clamps frac to [0,1], so the last
        // frame lands on the end offset.
        transform.position = Vector3.Slerp(_v3RiseCenter, _v3SelCenter, frac);
        transform.position += _v3PosCenter;

        // We have reach the target position
        if (frac > 1.0f)
        {            
            // We are work on out phase
            if (_eActualState == JewelState.reshuffle_go_to_bag)
            {
                // Reaching the bag plays Hide and keeps the count that startReshuffle added, so
                // this jewel still counts as moving while it waits.
                _eActualState = JewelState.reshuffle_wait_in_bag;

                playAnimation(_animations._Hide);
            }

            // We are work on in phase
            else
            {
                // Both increments are released here: one from startReshuffle and one from
                // startReshuffleShowJewel.
                _gameController._iTotalMovingJewels--;
                _gameController._iTotalMovingJewels--;
                _eActualState = JewelState.wait;

                // We are touchdown with the animation
                this.playAnimation(_animations._Touchdown);
            }         
        }
    }

    // Update all for the downfall jewel
    private void updateReceiveDownfallJewel()
    {
        // Downfall mechanic
        float frac = (Time.time - _fStartTime) / _fJourneyTime;

        // Same arc as the reshuffle, except that the interpolated point's z is forced to -4 before
        // the centre is added, which overrides the z blend.
        _v3PosCenter = _v3PositionStart + _v3PositionEnd;
        if (_bLeft)
        {
            _v3PosCenter += _v3Increase;
        }

        else
        {
            _v3PosCenter -= _v3Increase;
        }

        _v3RiseCenter = _v3PositionStart - _v3PosCenter;
        _v3SelCenter = _v3PositionEnd - _v3PosCenter;

        transform.position = Vector3.Slerp(_v3RiseCenter, _v3SelCenter, frac);
        transform.position = new Vector3(transform.position.x, transform.position.y, -4.0f);
        transform.position += _v3PosCenter;

        // We have reach the target position
        if (frac > 1.0f)
        {
            // On arrival the jewel counts as a collected downfall and is destroyed. Protection is
            // dropped first because destroyJewel ignores protected jewels.
            playAnimation(_animations._Hide);

            _gameController.incDownfalls();
            _eActualState = JewelState.wait;
            _gameController._iTotalMovingJewels--;
            _iBonus = 0;
            _bIsProtected = false;
            
            destroyJewel();          
        }
    }

    // Update the decoration bonus behaviour if needed
    private void updateJewelBonusAnimation()
    {
        // The escaper animation steps apply only to visible jewels.
        if (!isEnable())
        {
            return;
        }

        updateEscaperCreateAnim();
    }

    // Update the jewel behaviour
    private void updateJewelBehaviour()
    {
        // Jewels can't fall for booster
        if (!_gameController.EnableFall())
        {
            // Boosters can freeze gravity for every jewel through the controller.
            return;
        }


        // No fall behaviour if we have an active behaviour
        if (_bLocalFallChecker)
        {
            // A fall in flight or a pending respawn leaves the grid position to the movement code,
            // so no new fall search runs.
            return;
        }

        // No Fall-Logic if we wait for respawn
        if(_bRespawn)
        {
            return;
        }

        // Play touchdown animation
        if (_eActualState == JewelState.wait &&
            _bPlay)
        {
            // _bPlay makes the resting touchdown play once per rest instead of every frame the
            // jewel waits.
            _bPlay = false;
            playAnimation(_animations._Touchdown);
        }

        // Check the fall down state
        if (fallDownIsEnable())
        {
            // A true result means a new fall has just started and owns the jewel for this frame.
            return;
        }

        // Only single fall down event
        if (_eActualState == JewelState.fall)
        {
            // A jewel still in the fall state with nowhere left to go has landed: it goes to wait
            // and plays its touchdown, and plain jewels also reload their colour sprite.
            _eActualState = JewelState.wait;
            playAnimation(_animations._Touchdown);

            // Change sprite
            if (_iBonus == 0 && _iExtra == 0)
            {
                setSprite(_confGame._sGameObjectName, _iType);
            }
        }

        // Respawn event
        if (_eActualState == JewelState.respawn)
        {
            // We have a new created jewel
            playAnimation(_animations._Touchdown);

            // Change sprite
            if (_iBonus == 0 && _iExtra == 0)
            {
                setSprite(_confGame._sGameObjectName, _iType);
            }
        }
    }

    // This function control the basic additional jewel fall behaviour
    private bool fallDownIsEnable()
    {
        // Caged jewels (_iExtra 1 to 3) and boxes (_iBonus 10 to 12) never fall, and blocked
        // jewels don't either.
        if (_iExtra == 1 ||
            _iExtra == 2 ||
            _iExtra == 3 ||
            _iBonus == 10 ||
            _iBonus == 11 ||
            _iBonus == 12)
        {
            return false;
        }

        // Check for shatter glace elements by each process
        if (IsBlocked())
        {
            return false;
        }

        // Check below layers for the first valid change
        int _iTmpX = _iX;
        // Scans straight down from the cell below to row _iStartValue and acts on the first cell
        // that decides the case. Off-board coordinates and non-game or null cells are skipped, an
        // enabled jewel ends the search with false, and a hidden jewel is an empty slot to drop
        // into. With wrap around on, any non-empty outcome ends the scan at once, so the side-fall
        // code below gets a chance.
        int _iTmpY = _iY - _confGame._iDefIntVal;

        for (int i = _iTmpY; i >= _confGame._iStartValue; i--)
        {
            // Check is x position out of the game board?
            if (!_gameController.isPossiblePosX(_iTmpX))
            {
                continue;
            }

            // Check is y position out of the game board?
            if (!_gameController.isPossiblePosY(i))
            {
                continue;
            }

            // Is new invalid game board position?
            if (!_gameController.isPossibleGamePosition(_iTmpX, i))
            {
                // Fresh jewels can be mouted on off the board
                if (_gameController.enableWrap())
                {
                    break;
                }

                continue;
            }

            // Position is invalid?
            if (_gameController.getAllJewels()[_iTmpX, i] == null)
            {
                // Fresh jewels can be mouted on off the board
                if (_gameController.enableWrap())
                {
                    break;
                }

                continue;
            }

            // Is the jewel enable?
            if (_gameController.getAllJewels()[_iTmpX, i].isEnable())
            {
                // Fresh jewels can be mouted on off the board
                if (_gameController.enableWrap())
                {
                    break;
                }

                return false;
            }

            // First layer is remove, down fall is possible
            _gameController.ChangeSwapMatrix(_iX, _iY, _iTmpX, i);          
           
            // Set properties for the swap movement
            fallProperty(_gameController.GetTargetPosition(_iTmpX, i));

            // Start the down fall 
            startFall();

            // _bPlay lets the touchdown play again when this jewel next comes to rest.
            _bPlay = true;
            _bFallDown = true;

            return true;
        }

        // We have not found a direct position
        _bFallDown = false;

        // Support for special jewels, but only once
        // Do not check the jewel sides if we have a special jewel
        if ( !_bLocalSideChecker && _gameController.EnableSideFall() )
        {
            // Each jewel adds itself to the controller's side-check count only once;
            // _bLocalSideChecker stays set until reset clears it.
            _gameController._iTotalJewelSideCheck++;
            _bLocalSideChecker = true;
        }

        // The side swap should accept the wrap around option
        if (_gameController.enableWrap())
        {
            // Side falls are tried only with wrap around on. The row below is tested one column to
            // the left first, then one to the right, each by fallDownSideIsEnable. Either choice
            // sets _bMoreSpeed, which selects the slower fall speed.
            _iTmpX = _iX;
            _iTmpY = _iY - _confGame._iDefIntVal;
            
            // Put gravity aside
            // The additional side have to be free
            // The layer below must be block this
            if (fallDownSideIsEnable(_iTmpX - _confGame._iDefIntVal, _iTmpY))
            {
                _iTmpX -= _confGame._iDefIntVal;
                _bMoreSpeed = true;
            }

            else if (fallDownSideIsEnable(_iTmpX + _confGame._iDefIntVal, _iTmpY))
            {
                _iTmpX += _confGame._iDefIntVal;
                _bMoreSpeed = true;
            }

            // No valid jewel position found
            else
            {
                return false;
            }

            // We have direct position for down fall            
            _gameController.ChangeSwapMatrix(_iX, _iY, _iTmpX, _iTmpY);

            // Set properties for the swap movement
            fallProperty(_gameController.GetTargetPosition(_iTmpX, _iTmpY));
        
            // Start the down fall 
            startFall();

            return true;
        }

        // Without wrap around, a jewel with no empty slot below stays where it is.
        return false;
    }

    // Check the below jewels only
    private bool fallDownSideIsEnable(int _ix, int _iy)
    {
        // Is x position out of the game board?
        if (!_gameController.isPossiblePosX(_ix))
        {
            // The target must be a real, on-board game cell that holds a hidden jewel; any failure
            // here rules the side fall out.
            return false;
        }

        // Is y position out of the game board?
        if (!_gameController.isPossiblePosY(_iy))
        {
            return false;
        }

        // Is in the game board?
        if (!_gameController.isPossibleGamePosition(_ix, _iy))
        {
            return false;
        }

        // Is the real position null?
        if (_gameController.getAllJewels()[_ix, _iy] == null)
        {
            return false;
        }

        // Is the jewel enabled?
        if (_gameController.getAllJewels()[_ix, _iy].isEnable())
        {
            return false;
        }

        // Check all blocked properties

        // Special jewels must not block
        if (_gameController.isPossiblePosX(_ix) &&
            _gameController.isPossiblePosY(_iy + 1) &&
            _gameController.getAllJewels()[_ix, _iy + 1] != null && !_gameController.getAllJewels()[_ix, _iY].IsBlocked() && _gameController.IsBonusOrExtra(_ix, _iY) && _gameController.getAllJewels()[_ix, _iY].isEnable())
        {
            // We have a blocked layer and a special jewel
            return true;
        }

        // Is top layer valid?
        if (_gameController.isPossiblePosY(_iy + 1) &&
            _gameController.getAllJewels()[_ix, _iy + 1] != null && !_gameController.getAllJewels()[_ix, _iY].IsBlocked())
        {
            // Otherwise, a jewel above the target together with an unblocked jewel at column _ix,
            // row _iY refuses the side fall.
            return false;
        }

        // Is the below jewel blocked?
        if (_gameController.isPossiblePosX(_ix) &&
            _gameController.getAllJewels()[_ix, _iY] != null && !_gameController.getAllJewels()[_ix, _iY].IsBlocked() && _gameController.getAllJewels()[_ix, _iY].isEnable())
        {
            // An enabled, unblocked jewel at column _ix, row _iY refuses it as well; only blocked,
            // hidden or missing jewels there reach the final true.
            return false;
        }

        // Is the below jewel not blocked?
        if (_gameController.isPossiblePosX(_ix) &&
            _gameController.getAllJewels()[_ix, _iY] != null && !_gameController.getAllJewels()[_ix, _iY].IsBlocked() && _gameController.getAllJewels()[_ix, _iY].isEnable())
        {
            return false;
        }

        // We have a valid position
        return true;
    }

    // This works only for the fall up from escaper
    public bool swapEscaperUp()
    {
        // Only escapers (bonus 5) rise. Candidates are tried straight above first, then
        // above-right, then above-left; the first accepted one is exchanged and the rest are not
        // tried.
        if (_iBonus != 5)
        {
            return false;
        }

        int x = _iX;
        int y = _iY + 1;

        if (checkEscaperUp(x, y))
        {
            return true;
        }

        if (checkEscaperUp(x + 1, y))
        {
            return true;
        }

        if (checkEscaperUp(x - 1, y))
        {
            return true;
        }

        return false;
    }

    // Check the up jewel
    private bool checkEscaperUp( int _iTmpX, int _iTmpY)
    {
        // Not for happy mode
        if (!_gameController.isEnableHappyMoment())
        {
            // Is x position in game board
            if (_gameController.isPossiblePosX(_iTmpX))
            {
                // Is y position in game board
                if (_gameController.isPossiblePosY(_iTmpY))
                {
                    // Is new position in game board
                    if (_gameController.isPossibleGamePosition(_iTmpX, _iTmpY))
                    {
                        // Is not null
                        if (_gameController.getAllJewels()[_iTmpX, _iTmpY] != null)
                        {
                            // Is jewel active
                            if (_gameController.getAllJewels()[_iTmpX, _iTmpY].isEnable())
                            {
                                // And is not escaper jewel and not Bonus / Extra
                                if( _gameController.getAllJewels()[_iTmpX, _iTmpY]._iBonus != 5 && !_gameController.IsBonusOrExtra(_iTmpX, _iTmpY))
                                {
                                    // Let the position once a valid position or the result is invalid
                                    this.riseProperty(_gameController.GetTargetPosition(_iTmpX, _iTmpY));
                                    // Each jewel gets the other's world position as its rise
                                    // target, so the two pass each other and trade places. The
                                    // grid is updated after both rises start.
                                    _gameController.getAllJewels()[_iTmpX, _iTmpY].riseProperty(_gameController.GetTargetPosition(_iX, _iY));

                                    // Run the rise up for the escaper jewel
                                    startRise();
                                    // Run the rise up for normal jewel
                                    _gameController.getAllJewels()[_iTmpX, _iTmpY].startRise();

                                    // Change the jewel
                                    _gameController.ChangeSwapMatrix( _iX, _iY, _iTmpX, _iTmpY );

                                    return true;
                                }
                            }
                        }
                    }
                }

                else if (_iTmpY >= _gameController.getLevelProp()._iTOTAL_ROWS)
                {
                    // A candidate row at or beyond _iTOTAL_ROWS means the escaper already sits in
                    // the top row, and the controller's game over is called. Nothing in this
                    // method runs during the happy moment.
                    _gameController.callGameOver();
                }
            }
        } 

        return false;
    }

    // Do not trigger a escaper if the jewel is swapping
    public bool isPossibleStateToRise()
    {
        // Escapers may only rise from rest, so a jewel in the middle of a move or an animation
        // state is passed over.
        if (_eActualState == JewelState.wait)
        {
            return true;
        }

        if (_eActualState == JewelState.activate)
        {
            return true;
        }

        return false;
    }

    // Called to start the respawn function 
    private void startRespawn()
    {
        // Do not respawn again before I am respawned
        if (_eActualState == JewelState.respawn)
        {
            // The re-entry guard keeps a jewel that is already flying in from adding to the
            // counters twice.
            return;
        }

        // Start respawn animation
        playAnimation(_animations._Create);
      
        _gameController._iTotalMovingJewels++;

        // The prepare methods store the target cell in _v3PositionStart and the spawn point in
        // _v3PositionActivate; these two lines turn them into a flight from the spawn point to the
        // cell.
        _v3PositionEnd = _v3PositionStart;
        _v3PositionStart = _v3PositionActivate;

        _fJourneyLength = Vector3.Distance(_v3PositionStart, _v3PositionEnd);
        _fStartTime = Time.time;

        // Balances the increment that destroyJewel or DestroyBox made when the jewel was hidden.
        _gameController._iTotalJewelWaitingToRespawn--;
     
        _eActualState = JewelState.respawn;

        _gameController.setCheckCombo(true);

        // Any bomb look left from the jewel's previous life is cleared: the glass, the glow spin
        // and scale, the booster, the glint and the glow particles.
        _components._goSprGlass.SetActive(false);
        _sprJewel.GetComponent<GlowRotation>().SetScaleX(false);
        _sprJewel.GetComponent<GlowRotation>().SetScaleY(false);
        _sprJewel.GetComponent<GlowRotation>().SetSpeed(0.0f);
        _sprJewel.transform.eulerAngles = Vector3.zero;
        _bRotationSpeed = false;

        _components._goRandomBooster.transform.localScale = Vector3.one;
        _components._goRandomBooster.SetActive(false);

        _components._goGlint.GetComponent<Animation>().Stop();
        _components._goGlint.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        _psGlow.Stop();
        _psGlow.Clear();

        _bPlay = true;
    }

    // Called if we hit the jewel to destroy it
    public void destroyJewel()
    {
        // Protected from glowworm or other bonuses
        if (_bIsProtected)
        {
            // Protected jewels ignore every hit until disableProtection, run from Update, clears
            // the flag once the controller's global protection ends.
            return;
        }

        // Adjust for the shatter glace elements
        if ( _iExtra > 0 )
        {
            // A caged jewel loses one cage level per hit and survives. A jewel with one cage needs
            // two hits: the first drops it to 0 and plays the final cage burst, and the second
            // destroys it.
            _iExtra--;

            UpdateRopeObject();
        }

        // We can destroy the jewel
        else
        {                   
            _bRotationSpeed = false;           

            // A random clip from _destroyJewel is chosen; int Random.Range excludes the length, so
            // every index is valid. playAudio drops the clip if another sound is still playing.
            playAudio(_sounds._destroyJewel[UnityEngine.Random.Range(0, _sounds._destroyJewel.Length)]);           

            stopAutohint();

            setEnable(false);

            _iScoreMultiplicator = 1;
            _iBonus = 0;
            _iExtra = 0;

            _bMoreSpeed = false;
      
            // The jewel counts as waiting until startRespawn takes it back off.
            _gameController._iTotalJewelWaitingToRespawn++;

            _components._goSprGlass.SetActive(false);
            _components._goSprGlass.transform.localScale = Vector3.one;
            _sprJewel.GetComponent<GlowRotation>().SetScaleX(false);
            _sprJewel.GetComponent<GlowRotation>().SetScaleY(false);
            _sprJewel.GetComponent<GlowRotation>().SetSpeed(0.0f);
            _sprJewel.transform.eulerAngles = Vector3.zero;
            _sprJewel.transform.localScale = Vector3.one;
            _sprJewel.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

            _components._goRandomBooster.transform.localScale = Vector3.one;
            _components._goRandomBooster.SetActive(false);

            // Update now keeps ticking this hidden jewel and calls respawnJewel until a free cell
            // is found.
            _bRespawn = true;
        }        
    }

    // Destroy a shatter glass for downfall manipulator
    public void DestroyBox()
    {
        // Protected from glowworm or other bonuses
        if (_bIsProtected)
        {
            return;
        }

        // The level drops before the checks, so each branch shows what is left. 12 becomes 11 and
        // shows box level 2 with the box3 burst, 11 becomes 10 and shows level 1 with the box2
        // burst, and 10 becomes 9, which reaches the final branch and removes the box.
        _iBonus--;

        _components._goSprJewel.SetActive(false);

        if (_iBonus == 10)
        {
            _components._goBoxLevel1.SetActive(true);
            _components._goBoxLevel2.SetActive(false);
            _components._goBoxLevel3.SetActive(false);

            _components._goBox2.SetActive(true);
        
            _psBox2.Play();
            // DeactivatePS hides the burst object once its particles stop.
            StartCoroutine(DeactivatePS(_components._goBox2, _psBox2));

            playAnimation(_animations._ShatterShake);

            playAudio(_sounds._boxAudio[0]);
        }

        else if (_iBonus == 11)
        {
            _components._goBoxLevel1.SetActive(false);
            _components._goBoxLevel2.SetActive(true);
            _components._goBoxLevel3.SetActive(false);

            _components._goBox3.SetActive(true);
   
            _psBox3.Play();
            StartCoroutine(DeactivatePS(_components._goBox3, _psBox3));

            playAnimation(_animations._ShatterShake);

            playAudio(_sounds._boxAudio[0]);
        }            

        else if (_iBonus == 12)
        {
            _components._goBoxLevel1.SetActive(false);
            _components._goBoxLevel2.SetActive(false);
            _components._goBoxLevel3.SetActive(true);
        }      

        // Level 0
        else
        {
            _components._goBoxLevel1.SetActive(false);
            _components._goBoxLevel2.SetActive(false);
            _components._goBoxLevel3.SetActive(false);

            // This is the burst that Update waits on before the emptied cell may respawn.
            _components._goBox1.SetActive(true);

            _psBox1.Play();
            StartCoroutine(DeactivatePS(_components._goBox1, _psBox1));

            playAudio(_sounds._boxAudio[1]);

            transform.eulerAngles = Vector3.zero;
            setEnable(false);

            _iScoreMultiplicator = 1;
            _iBonus = 0;
            _iExtra = 0;

            _bMoreSpeed = false;
            _bRotationSpeed = false;
        
            _gameController._iTotalJewelWaitingToRespawn++;

            _components._goSprGlass.SetActive(false);
            _components._goSprGlass.transform.localScale = Vector3.one;
            _sprJewel.GetComponent<GlowRotation>().SetScaleX(false);
            _sprJewel.GetComponent<GlowRotation>().SetScaleY(false);
            _sprJewel.GetComponent<GlowRotation>().SetSpeed(0.0f);
            _sprJewel.transform.eulerAngles = Vector3.zero;
            _sprJewel.transform.localScale = Vector3.one;
            _sprJewel.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

            _components._goRandomBooster.transform.localScale = Vector3.one;
            _components._goRandomBooster.SetActive(false);

            _bRespawn = true;
        }
 }

    // Used for respawn
    public bool prepareNewPositionWithoutWrap()
    {
        // Find valid target position
        int _iTmpY = _gameController.getLevelProp()._iTOTAL_ROWS -1;

        // Free upper jewel found?
        for ( int _iTmpX=_confGame._iStartValue; _iTmpX<_gameController.getLevelProp()._iTOTAL_COLS; _iTmpX++)
        {
            // Is null?
            if ( _gameController.getAllJewels()[_iTmpX,_iTmpY] == null)
            {
                // The top row is scanned left to right for a cell whose grid entry exists but is
                // hidden; the first such cell becomes the respawn target.
                continue;
            }

            // Is still enable?
            if ( _gameController.getAllJewels()[_iTmpX,_iTmpY].isEnable() )
            {
                continue;
            }

            // Set new jewel properties       
            if (_gameController.isEnableHappyMoment())
            {
                // Not enough jewels per color enable
                if(_gameController.getLevelProp()._iTotalColors < 7)
                {
                    // Int Random.Range excludes its top value. With 5 colours a normal jewel gets
                    // a type from _iStartValue to 4, while the happy moment adds type 5 on levels
                    // with fewer than 7 colours.
                    _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors + 1);
                }

                // Enough jewels per color we use normal color
                else 
                {
                    _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors);
                }
            }

            // Use the normal mode
            else
            {
                _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors);
            }
    
            // Downfall active
            if (_gameController.isEnableAddDownfall())
            {
                // While the controller allows adding downfalls, the respawned jewel becomes a
                // downfall object; activateJewel then switches that mode off.
                _iBonus = 4;
            }

            // Use normal jewel
            else
            {
                _iBonus = 0;
            }

            // Valid position we will create a jewel
            if ( _gameController.getAllJewels()[_iTmpX,_iTmpY].isEnable() )
            {
                continue;
            }

            // Change the new position in the matrix
            _gameController.ChangeSwapMatrix(_iX, _iY, _iTmpX, _iTmpY);

            // Set the start position
            _v3PositionActivate = _gameController.getActivatePosition(_iTmpX, _gameController.getLevelProp()._iTOTAL_ROWS );
            // The spawn point comes from getActivatePosition at row _iTOTAL_ROWS, one above the
            // top row; startRespawn later flies from there to this cell.
            _v3PositionStart = _gameController.GetTargetPosition(_iTmpX, _iTmpY);

            // Activation jewel with new properties
            activateJewel(_iTmpX, _iTmpY, _iType, _iBonus, _iExtra);

            // Stop with the fist found position
            return true;
        }

        // Upper jewel is busy? 
        _iTmpY =  _gameController.getLevelProp()._iTOTAL_ROWS - 1;

        // Second pass, used when the top row has no free cell. Each column is walked down from the
        // second-highest row while the cell above is not a playable position, and the first hidden
        // jewel found is taken, so jewels can enter below holes in the board's upper edge.
        for ( int _iTmpX=_confGame._iStartValue; _iTmpX<_gameController.getLevelProp()._iTOTAL_COLS; _iTmpX++)
        {
            for ( int _iTmpY2=_gameController.getLevelProp()._iTOTAL_ROWS-2; _iTmpY2>=0; _iTmpY2--)
            {
                if ( !_gameController.isPossiblePosY(_iTmpY2+1) )
                {
                    continue;
                }
                    
                if ( _gameController.isPossibleGamePosition(_iTmpX,_iTmpY2+1) )
                {
                    break;
                }

                if ( _gameController.isPossibleGamePosition(_iX,_iTmpY2+1) )
                {
                    if ( _gameController.getAllJewels()[_iTmpX,_iTmpY2+1] != null &&
                         _gameController.getAllJewels()[_iTmpX,_iTmpY2+1].isEnable() )
                    {
                        break;
                    }

                    continue;
                }

                if ( _gameController.getAllJewels()[_iTmpX,_iTmpY2] == null )
                {
                    continue;
                }

                if ( _gameController.getAllJewels()[_iTmpX,_iTmpY2].isEnable() )
                {
                    break;
                }

                // Set new jewel properties       
                if (_gameController.isEnableHappyMoment())
                {
                    // Not enough jewels per color enable
                    if (_gameController.getLevelProp()._iTotalColors < 7)
                    {
                        _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors + 1);
                    }

                    // Enough jewels per color we use normal color
                    else
                    {
                        _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors);
                    }
                }

                // Use the normal mode
                else
                {
                    _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors);
                }
                
                // Downfall active
                if (_gameController.isEnableAddDownfall())
                {
                    _iBonus = 4;
                }

                // Use normal jewel
                else
                {
                    _iBonus = 0;
                }

                // Valid position we will create a jewel
                if ( _gameController.getAllJewels()[_iTmpX,_iTmpY2].isEnable() )
                {
                    continue;
                }

                // Change the new position in the matrix
                _gameController.ChangeSwapMatrix(_iX, _iY, _iTmpX, _iTmpY2);

                // Set the start position
                _v3PositionActivate = _gameController.getActivatePosition(_iTmpX, _iTmpY2 + 2);
                // Here the spawn point is at row _iTmpY2 + 2, two rows above the found cell,
                // rather than above the whole board.
                _v3PositionStart = _gameController.GetTargetPosition(_iTmpX, _iTmpY2);

                // Activation jewel with new properties
                activateJewel(_iTmpX, _iTmpY2, _iType, _iBonus, _iExtra );

                // Stop with the fist found position
                return true;
            }
        }

        // A false result leaves _bRespawn set, so Update retries on the next frame.
        return false;
    }

    // Used for respawn process with wrap around event. Called if the matrix hold no valid target position
    public bool prepareNewPositionWithWrap()
    {
        // Find valid target position
        int _iTmpY = _gameController.getLevelProp()._iTOTAL_ROWS -1;

        // Free upper jewel found?
        for ( int _iTmpX=_confGame._iStartValue; _iTmpX<_gameController.getLevelProp()._iTOTAL_COLS; _iTmpX++)
        {
            // Is null?
            if ( _gameController.getAllJewels()[_iTmpX,_iTmpY] == null)
            {
                // With wrap around, only the top row is searched; the steps match the first pass
                // of the non-wrap search.
                continue;
            }

            // Is still enable?
            if ( _gameController.getAllJewels()[_iTmpX,_iTmpY].isEnable() )
            {
                continue;
            }

            // Set new jewel properties       
            if (_gameController.isEnableHappyMoment())
            {
                // Not enough jewels per color enable
                if(_gameController.getLevelProp()._iTotalColors < 7)
                {
                    _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors + 1);
                }

                // Enough jewels per color we use normal color
                else 
                {
                    _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors);
                }
            }

            // Use the normal mode
            else
            {
                _iType = UnityEngine.Random.Range(_confGame._iStartValue, _gameController.getLevelProp()._iTotalColors);
            }
    
            // Downfall active
            if (_gameController.isEnableAddDownfall())
            {
                _iBonus = 4;
            }

            // Use normal jewel
            else
            {
                _iBonus = 0;
            }

            // Valid position we will create a jewel
            if ( _gameController.getAllJewels()[_iTmpX,_iTmpY].isEnable() )
            {
                continue;
            }

            // Change the new position in the matrix
            _gameController.ChangeSwapMatrix(_iX, _iY, _iTmpX, _iTmpY);

            // Set the start position
            _v3PositionActivate = _gameController.getActivatePosition(_iTmpX, _gameController.getLevelProp()._iTOTAL_ROWS );
            _v3PositionStart = _gameController.GetTargetPosition(_iTmpX, _iTmpY);

            // Activation jewel with new properties
            activateJewel(_iTmpX, _iTmpY, _iType, _iBonus, _iExtra);

            // Stop with the fist found position
            return true;
        }
   
        return false;
    }

    /// <summary>
    /// Plays a downfall-type explosion at this cell that shows the points, adds the points to the
    /// score and turns the jewel into the matching bomb. Classic (1) scores 160, vertical (7) and
    /// horizontal (2) 120, and spectrum (3) 240, each times the multiplier; with multiplier 3, a
    /// classic bomb scores 480. Other codes do nothing.
    /// </summary>
    public void setBombByBonus(int _ibonus, bool _bHappy = false)
    {
        switch(_ibonus)
        {
            case 1: _gameController.getAllExplosions()[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.downfall,
                                                                               _gameController.getAllJewels()[_iX, _iY]._iType,
                                                                               true, getMultiplicator() * 160, (_iX%2) == 0, true);
                    _gameController.GetSceneGame().incScore(getMultiplicator() * 160);
                    setClassicBomb(1, _bHappy);
                    break;
    
            case 7: _gameController.getAllExplosions()[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.downfall,
                                                                               _gameController.getAllJewels()[_iX, _iY]._iType,
                                                                               true, getMultiplicator() * 120, (_iX % 2) == 0, true);
                    _gameController.GetSceneGame().incScore(getMultiplicator() * 120);
                    setVerticalBomb(7, _bHappy);
                    break;

            case 2: _gameController.getAllExplosions()[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.downfall,
                                                                               _gameController.getAllJewels()[_iX, _iY]._iType,
                                                                               true, getMultiplicator() * 120, (_iX % 2) == 0, true);
                    _gameController.GetSceneGame().incScore(getMultiplicator() * 120);
                    setHorizontalBomb(2, _bHappy);
                    break;

            case 3: _gameController.getAllExplosions()[_iX, _iY].playExplosion(JewelExplosion.ExplosionType.downfall, 
                                                                               _gameController.getAllJewels()[_iX, _iY]._iType, 
                                                                               true, getMultiplicator() * 240, (_iX % 2) == 0, true);
                    _gameController.GetSceneGame().incScore(getMultiplicator() * 240);
                    setSpectrumBomb(3);
                    break;

            default:
                break;
        }
    }

    /// <summary>
    /// Same bomb conversion as setBombByBonus, without the explosion or the score.
    /// </summary>
    public void setBombBonusSpecialSpektrum(int _ibonus, bool _bHappy = false)
    {
        switch (_ibonus)
        {
            case 1: setClassicBomb(1, _bHappy); break;
            case 7: setVerticalBomb(7, _bHappy); break;
            case 2: setHorizontalBomb(2, _bHappy); break;
            case 3: setSpectrumBomb(3); break;
            default:
                break;
        }
    }

    /// <summary>
    /// The sprite, the glass and GlowRotation's y scaling change on every call. _iBonus, the frame
    /// counter and the creation sound change only for a plain jewel or when _bHappy forces it, so a
    /// jewel that already holds another bonus keeps its code while looking like a vertical bomb.
    /// </summary>
    public void setVerticalBomb(int _ibonus, bool _bHappy = false)
    {
        setBombSprite(_confGame._sGameObjectVerticalBomb, _iType, _iActualAnimationFrame);
        _components._goSprGlass.transform.localScale = Vector3.one;
        _components._goSprGlass.SetActive(true);
        _sprJewel.GetComponent<GlowRotation>().SetScaleY(true);

        if (!_bHappy && _iBonus != 0)
        {
            return;
        }

        _iBonus = _ibonus;
        _iActualAnimationFrame = 0;

        playAudio(_sounds._createBomb[UnityEngine.Random.Range(0, _sounds._createBomb.Length)]);
    }

    /// <summary>
    /// Mirror of setVerticalBomb that scales along x instead of y.
    /// </summary>
    public void setHorizontalBomb(int _ibonus, bool _bHappy = false)
    {
        setBombSprite(_confGame._sGameObjectHorizontalBomb, _iType, _iActualAnimationFrame);
        _components._goSprGlass.transform.localScale = Vector3.one;
        _components._goSprGlass.SetActive(true);
        _sprJewel.GetComponent<GlowRotation>().SetScaleX(true);

        if (!_bHappy && _iBonus != 0)
        {
            return;
        }

        _iBonus = _ibonus;
        _iActualAnimationFrame = 0;

        playAudio(_sounds._createBomb[UnityEngine.Random.Range(0, _sounds._createBomb.Length)]);
    }    

    /// <summary>
    /// The glow spins at speed -1; unlike the line bombs, the animation frame is left as it is.
    /// </summary>
    public void setClassicBomb(int _ibonus, bool _bHappy = false)
    {
        setBombSprite(_confGame._sGameObjectClassicBomb, _iType, _iActualAnimationFrame);
        _components._goSprGlass.transform.localScale = Vector3.one;
        _components._goSprGlass.SetActive(true);
        _sprJewel.GetComponent<GlowRotation>().SetSpeed(-1.0f);

        if (!_bHappy && _iBonus != 0)
        {
            return;
        }

        _iBonus = _ibonus;

        playAudio(_sounds._createBomb[UnityEngine.Random.Range(0, _sounds._createBomb.Length)]);
    }

    /// <summary>
    /// The spectrum bomb clears all glow motion and uses one shared sprite name. Only a plain jewel
    /// gets bonus 3 and a random type from 100 to 999, since int Random.Range excludes 1000.
    /// </summary>
    public void setSpectrumBomb(int _ibonus)
    {
        setSprite(_confGame._sGameObjectSpectrumBomb);
        _sprJewel.GetComponent<GlowRotation>().SetScaleX(false);
        _sprJewel.GetComponent<GlowRotation>().SetScaleY(false);
        _sprJewel.GetComponent<GlowRotation>().SetSpeed(0.0f);

        if (_iBonus != 0)
        {
            return;
        }
       
        _iType = UnityEngine.Random.Range(100, 1000);
        _iBonus = _ibonus;

        playAudio(_sounds._createBomb[UnityEngine.Random.Range(0, _sounds._createBomb.Length)]);        
    }

    // Escaper once destroyed will swap up
    public void setEscapeObject(int _ibonus)
    {
        // Jewel has bonus already? quit...
        if (_iBonus != 0)
        {
            // Starts a two-step change: the first clip plays now, and updateEscaperCreateAnim
            // switches to the escaper sprite when it ends.
            return;
        }

        _eActualState = JewelState.escaperScaleDown;
        playAnimation(_animations._EscapeStep1 );
        _iBonus = _ibonus;
    }

    private void updateEscaperCreateAnim()
    {
        // Each step waits for the jewel's Animation to finish. The jewel counts in
        // _iTotalMovingJewels from the sprite switch until the second clip ends.
        if (_eActualState == JewelState.escaperScaleDown)
        {
            // Scale down
            if (_animation.isPlaying)
            {
                return;
            }

            _gameController._iTotalMovingJewels++;

            _eActualState = JewelState.escaperScaleUp;

            // Change the sprite
            setSprite(_confGame._sGameObjectEscape, _iType);

            playAnimation(_animations._EscapeStep2);
        }


        else if (_eActualState == JewelState.escaperScaleUp)
        {
            // Scale up
            if (_animation.isPlaying)
            {
                return;
            }

            _gameController._iTotalMovingJewels--;

            _eActualState = JewelState.wait;         
        }
    }

    // Downfall one tip to a special box
    public void setDownfallObject(int _ibonus, bool _bLocalCall = false)
    {
        // Refused for a jewel that already has a bonus, unless it is called with _bLocalCall as
        // activateJewel does.
        if (!_bLocalCall && _iBonus != 0)
        {
            return;
        }

        _iType = UnityEngine.Random.Range(100, 1000);
        _iBonus = _ibonus;

        setSprite(_confGame._sGameObjectDownfall);
    }

    // Set Box downfall finish object
    public void SetBoxObject(int _ibonus, bool _bLocalCall = false)
    {
        if (!_bLocalCall && _iBonus != 0)
        {
            return;
        }

        // Box codes 10, 11 and 12 show box levels 1, 2 and 3 in place of the jewel sprite; other
        // codes only hide the sprite.
        _iType = UnityEngine.Random.Range(100, 1000);
        _iBonus = _ibonus;

        _components._goSprJewel.SetActive(false);

        if (_iBonus == 10)
        {
            _components._goBoxLevel1.SetActive(true);
            _components._goBoxLevel2.SetActive(false);
            _components._goBoxLevel3.SetActive(false);
        }

        else if (_iBonus == 11)
        {
            _components._goBoxLevel1.SetActive(false);
            _components._goBoxLevel2.SetActive(true);
            _components._goBoxLevel3.SetActive(false);
        }

        else if (_iBonus == 12)
        {
            _components._goBoxLevel1.SetActive(false);
            _components._goBoxLevel2.SetActive(false);
            _components._goBoxLevel3.SetActive(true);
        }
    }

    // Set the shatter glace for downfall
    public void SetRopeObject(int extra, bool _bLocalCall = false )
    {
        // Sets the starting cage level without the particle bursts that UpdateRopeObject plays on
        // a hit; a jewel with a non-zero extra refuses unless _bLocalCall is set.
        if ( !_bLocalCall && _iExtra != 0 )
        {
            return;
        }

        _iExtra = extra;

        // The jewel have special extra to destroy
        if ( _iExtra > 0 )
        {
            // Make a shatter glace tip with a cage
            // One cage tip
            if (_iExtra == 1)
            {
                _components._goRopeLevel1.SetActive(true);
                _components._goRopeLevel2.SetActive(false);
                _components._goRopeLevel3.SetActive(false);
            }

            // Two cage tip
            else if (_iExtra == 2)
            {
                _components._goRopeLevel1.SetActive(false);
                _components._goRopeLevel2.SetActive(true);
                _components._goRopeLevel3.SetActive(false);
            }
            // Three cage tip
            else if ( _iExtra == 3)
            {
                _components._goRopeLevel1.SetActive(false);
                _components._goRopeLevel2.SetActive(false);
                _components._goRopeLevel3.SetActive(true);
            }

            // No shatter glace on special jewel
            if (_iBonus != 3 && _iBonus != 4 && _iBonus != 5)           
            {
                // The glow takes the particle colour of the jewel's type; spectrum (3), downfall
                // (4) and escaper (5) jewels get no glow.
                _sprRopeGlow.color = _colors.getParticlesColor(_iType);
                _components._goRopeGlow.SetActive(true);
            }          
        }

        // Otherwise reset the shatter glace...
        else
        {
            // Make a shatter glace tip with a cage
            _components._goRopeLevel1.SetActive(false);
            _components._goRopeLevel2.SetActive(false);
            _components._goRopeLevel3.SetActive(false);
            _components._goRopeGlow.SetActive(false);

            _sprRopeGlow.color = _colors.getParticlesColor(_iType);
        }
    }

    /// <summary>
    /// Redraws the cage after destroyJewel has removed a level. Level 2 plays the cage3 burst,
    /// level 1 the cage2 burst, and level 0 clears all ropes and plays both cage1 bursts; level 3
    /// is redrawn without a burst. The cage sound plays on every unprotected call.
    /// </summary>
    public void UpdateRopeObject()
    {
        // Protected from glowworm or other bonuses
        if (_bIsProtected)
        {
            return;
        }

        // The jewel have special extra to destroy
        if (_iExtra > 0)
        {
            // Make a shatter glace tip with a cage
            // One cage tip
            if (_iExtra == 1)
            {
                _components._goRopeLevel1.SetActive(true);
                _components._goRopeLevel2.SetActive(false);
                _components._goRopeLevel3.SetActive(false);

                _components._goCage2.SetActive(true);
                _psCage2.Play();
                StartCoroutine(DeactivatePS(_components._goCage2, _psCage2));

                playAnimation(_animations._ShatterShake);
            }

            // Two cage tip
            else if (_iExtra == 2)
            {
                _components._goRopeLevel1.SetActive(false);
                _components._goRopeLevel2.SetActive(true);
                _components._goRopeLevel3.SetActive(false);

                _components._goCage3.SetActive(true);
                _psCage3.Play();
                StartCoroutine(DeactivatePS(_components._goCage3, _psCage3));

                playAnimation(_animations._ShatterShake);
            }
            // Three cage tip
            else if ( _iExtra == 3)
            {
                _components._goRopeLevel1.SetActive(false);
                _components._goRopeLevel2.SetActive(false);
                _components._goRopeLevel3.SetActive(true);
            }

            // No shatter glace on special jewel
            if (_iBonus != 3 && _iBonus != 4 && _iBonus != 5)
            {
                if (_sprRopeGlow.color != _colors.getParticlesColor(_iType))
                {
                    _sprRopeGlow.color = _colors.getParticlesColor(_iType);
                }

                _components._goRopeGlow.SetActive(true);
            }           

        }

        // Otherwise reset the shatter glace...
        else
        {
            // Make a shatter glace tip with a cage
            _components._goRopeGlow.SetActive(false);
            _components._goRopeLevel1.SetActive(false);
            _components._goRopeLevel2.SetActive(false);
            _components._goRopeLevel3.SetActive(false);

            _components._goCage1a.SetActive(true);
            _components._goCage1b.SetActive(true);

            _psCage1a.Play();
            _psCage1b.Play();

            StartCoroutine(DeactivatePS(_components._goCage1a, _psCage1a));
            StartCoroutine(DeactivatePS(_components._goCage1b, _psCage1b));

            playAnimation(_animations._ShatterShake);
        }

        playAudio(_sounds._cageAudio);               
    }

    // Get a special classic bomb scale down animation
    public void ClassicBombScale(bool doubleBomb)
    {
        // Starts the single or double classic bomb shrink clip. While _bRotationSpeed is set,
        // updateClassicBomb ties the spin to the shrinking scale.
        _bRotationSpeed = true;
        transform.localScale = Vector3.one;

        if (doubleBomb)
        {
            playAnimation(_animations._ClassicBomb2x);
        }

        // One tip
        else 
        {
            playAnimation(_animations._ClassicBomb);
        }
    }

    public void updateClassicBomb()
    {
        if (_bRotationSpeed)
        {
            // The spin speed follows the sprite's x scale: at scale 0.6 the speed is -3. When the
            // clip has shrunk the scale to 0, the spin stops and the jewel returns to wait.
            _sprJewel.GetComponent<GlowRotation>().SetSpeed(-_sprJewel.transform.localScale.x * 5.0f);

            if (_sprJewel.transform.localScale.x <= 0.0f)
            {
                _sprJewel.GetComponent<GlowRotation>().SetSpeed(0);
                _sprJewel.transform.eulerAngles = Vector3.zero;
                _bRotationSpeed = false;
                _eActualState = JewelState.wait;
            }
        }
    }

    // Called to start the swipe process
    public void startSwap( bool _bSwapBack = false )
    {
        // Play animation after swiping
        _bPlayAnimationAfterSwipe = _bSwapBack;

        // swapProperty must have set the path first; startSwap only stamps the time, the state and
        // the counter. A swap back requests a touchdown on arrival.
        _gameController._iTotalMovingJewels++;

        _fStartTime = Time.time;

        _eActualState = JewelState.swap;
    }

    // Called before startSwap 
    public void swapProperty(Vector3 _v3EndPos)
    {
        // The path starts at the current transform position, so a call during a move begins the
        // new path from where the jewel is now.
        _v3PositionStart = transform.position;
        _v3PositionEnd = _v3EndPos;

        _fJourneyLength = Vector3.Distance(_v3PositionStart, _v3PositionEnd);
    }

    // Start for the escaper rise up behaviour
    public void startRise()
    {
        // We can have more then one strart/stop process, so check it before
        if (_eActualState != JewelState.escaperRise)
        {
            // A rising jewel may be started again; the counter is added only on the first start,
            // so the single decrement in updateRiseJewel balances it.
            _gameController._iTotalMovingJewels++;
        }

        _fStartTime = Time.time;

        _eActualState = JewelState.escaperRise;
    }

    // Called before startRise 
    public void riseProperty(Vector3 _v3EndPos)
    {
        _v3PositionStart = transform.position;
        _v3PositionEnd = _v3EndPos;
        _v3RiseUpVector = _v3EndPos;

        _fJourneyLength = Vector3.Distance(_v3PositionStart, _v3PositionEnd);
    }
    
    // Called if we have the possible to fall
    private void startFall()
    {
        // The counter, the fall checker and the start time are set together; updateFallJewel
        // undoes the first two on arrival.
        _gameController._iTotalMovingJewels++;

        _bLocalFallChecker = true;
        _fStartTime = Time.time;       

        _eActualState = JewelState.fall;

        playAnimation(_animations._Fall);

        // Change the sprite
        if (_iBonus == 0 && _iExtra == 0)
        {
            setSprite(_confGame._sGameObjectName, _iType);
        }
    }

    // Called before startFall 
    private void fallProperty(Vector3 _v3EndPos)
    {
        _v3PositionStart = transform.position;
        _v3PositionEnd = _v3EndPos;

        _fJourneyLength = Vector3.Distance(_v3PositionStart, _v3PositionEnd);
    }

    // Start reshuffle process
    public void startReshuffle(int _iX_, int _iY_ )
    {
        // Out of game board
        if ( !isEnable() )           
        {
            // Hidden jewels take no part. reshuffleProperty supplies the bag and final positions,
            // and this call picks an arc side (50 even values of 0 to 99, so even odds), a flight
            // time of 0.4 to 0.7 s and the destination cell that startReshuffleShowJewel uses
            // later.
            return;
        }

        // Get the reshuffle direction
        _bLeft = UnityEngine.Random.Range(0, 100) % 2 == 0;

        _fStartTime = Time.time;               
        _iNewX = _iX_;
        _iNewY = _iY_;

        // Flying time between bag and the game board
        _fJourneyTime = UnityEngine.Random.Range(0.4f, 0.7f);
        
        // Jump into the bag
        _eActualState = JewelState.reshuffle_go_to_bag;

        // This count is held through the bag wait and released on landing.
        _gameController._iTotalMovingJewels++;
    }

    // Start the new jewel show action for the reshuffle bonus
    private void startReshuffleShowJewel()
    {
        // Get the reshuffle direction
        _bLeft = UnityEngine.Random.Range(0, 100) % 2 == 0;
        
        // Use that for the flying path
        _fStartTime = Time.time;

        // Do not stop the show, because current start position while flytime
        _gameController._iTotalMovingJewels ++;

        // Set the start position for the journey
        _v3PositionStart = transform.position; 

        // Set the reshuffled position from the bag into the end target
        _v3PositionEnd = _v3ReshuffleTarget;

        // Set the new position in the swipe matrix, for the back swipe proof
        _gameController.ChangeSwapMatrix(_iX, _iY, _iNewX, _iNewY);

        // Start show animation
        playAnimation(_animations._Create);
    }

    // Set the current reshuffle properties 
    public void reshuffleProperty(Vector3 _v3BagPos, Vector3 _v3EndPos)
    {
        // The flight goes from the current position to _v3BagPos; _v3EndPos is kept for the return
        // flight.
        _v3PositionStart = transform.position;
        _v3PositionEnd = _v3BagPos;
        _v3ReshuffleTarget = _v3EndPos;
    }

    // Called for the bonus because this jewel are not in the active board. We jump from the board.
    public void startDownfallReceive()
    {
        // Already in the jump process? quit
        if (_eActualState == JewelState.downfallTravel)
        {
            // Repeat calls during the flight are ignored, so the counter is added once.
            // downfallReceiveProperty sets the endpoints, both at z -5.
            return;
        }

        // Get the reshuffle direction
        _bLeft = UnityEngine.Random.Range(0, 100) % 2 == 0;

        // We disable the bonus bomb
        _iBonus = 0;

        _fStartTime = Time.time;
        _fJourneyTime = 0.7f;
        _gameController._iTotalMovingJewels++;

        _eActualState = JewelState.downfallTravel;
    }

    // Set the in and out position for the download process
    public void downfallReceiveProperty(Vector3 _v3EndPos)
    {
        _v3PositionStart = new Vector3(transform.position.x, transform.position.y, -5.0f); 
        _v3PositionEnd = new Vector3(_v3EndPos.x, _v3EndPos.y, -5.0f); 
    }

    // All active Jewels are enables - not null
    public void setEnable(bool _enable)
    {
        // In this chained assignment the renderer, _bEnable and the collider all take the same
        // value, so a hidden jewel neither draws nor takes collider hits.
        _collider.enabled = _bEnable = _renderer.enabled =_enable;
    }

    // Return the enable state
    public bool isEnable()
    {
        return _bEnable;
    }

    // Set the protection state
    public void setProtected(bool _bProtected)
    {
        _bIsProtected = _bProtected;
    }

    // Return the protection state
    public bool isProtected()
    {
        return _bIsProtected;
    }

    // Push the jewel to point up
    public void incMultiplicator(int _iValue)
    {
        _iScoreMultiplicator += _iValue ;
    }

    // If the jewel is once added for points we need the default multiplicator
    public void setMultiplicator(int _iValue)   
    {
        _iScoreMultiplicator = _iValue;
    }

    public int getMultiplicator()
    {
        return _iScoreMultiplicator;
    }

    // A new level begin with multiplicator 0 default
    public void resetMultiplicator()
    {
        _iScoreMultiplicator = _confGame._iStartValue;
    }

    // Play the current animation
    public void playAnimation(AnimationClip _clip, bool _bDeduct = false)
    {
        // _bDeduct lets a caller release one moving-jewel count when its animation starts.
        // Rotate-scale clips are stopped and the rotation is zeroed so the next clip does not
        // start from a tilted jewel; every call then restarts with the new clip.
        if (_bDeduct)
        {
            _gameController._iTotalMovingJewels--;
        }

        if (_animation.IsPlaying("jewelRotateScaleDown") || _animation.IsPlaying("jewelRotateScaleUp") )
        {
            _animation.Stop();
            transform.eulerAngles = Vector3.zero;
        }

        _animation.Stop();
        _animation.clip = _clip;
        _animation.Play();
    }

    // Play a fucked up hint animation
    public void playAutohint()
    {
        // The hint clip is paired with the glow particles; stopAutohint undoes both and returns to
        // the touchdown clip.
        playAnimation(_animations._Hint);
        _psGlow.Play();
    }

    // Stop the fucked up hint animation
    public void stopAutohint()
    {
        playAnimation(_animations._Touchdown);
        _psGlow.Stop();
        _psGlow.Clear();
    }

    // Return the animation state
    public bool isPlaying()
    {
        // Ignore the autohint animation for fall check
        if (_animation.IsPlaying("jewelHint"))
        {
            // The hint clip is left out, so an idling hint does not count as a busy animation.
            return false;
        }

        return _animation.isPlaying;
    }

    // Check the current playing animation
    public bool isPlaying(string _sName)
    {
        return _animation.IsPlaying(_sName);
    }

    // Change the jewel sprite
    private void setSprite(string _sName, int _iType)
    {
        // Sprite names are the prefix followed by the type number; type 3 gives the prefix plus
        // "3".
        _sprJewel.SetSprite(_sName + _iType);
    }   

    // Just for classic bomb sprite change
    private void setSprite(string _sName)
    {
        _sprJewel.SetSprite(_sName);
    }

    // Set a bomb sprite, x, y or xy
    private void setBombSprite(string _sName, int _iType, int _iFrame)
    {
        _sprJewel.SetSprite(_sName + _iType);
    } 

    // This type have more then 8 animations
    private void setSpectrumSprite(string _sName, int _iFrame)
    {
        _sprJewel.SetSprite(_sName + _iFrame);
    }     

    // Returns the fall-animation directive
    public bool fallDown()
    {
        return _bFallDown;
    }

    // Returns the respawn-waiting directive
    public bool isRespawned()
    {
        return _bRespawn;
    }

    // Check reshuffle bonus state
    public bool isJewelOnBag()
    {
        return _eActualState == JewelState.reshuffle_wait_in_bag;
    }

    // Check reshuffle bonus state
    public bool isJewelOutBag()
    {
        return _eActualState == JewelState.reshuffle_go_to_board || _eActualState  == JewelState.reshuffle_wait_in_bag;
    }

    // Cancel for the protection state
    private void disableProtection()
    {
        // Protection lasts only while the controller's _bGlobalProtection is on; this check runs
        // in every updated frame.
        if ( !_gameController._bGlobalProtection && _bIsProtected )
        {
            _bIsProtected = false;
        }
    }

    // Check the ready downfall bonus state
    public bool isReadyDownfall()
    {
        // Box bonus?
        if (_iBonus != 4)
        {
            // True only for a downfall object (bonus 4) in row _iStartValue, the lowest row the
            // fall search reaches; a true result also sets _bReadyToDownfallGain.
            return false;
        }

        // Position top left?
        if(_iY != _confGame._iStartValue)
        {
            return false;
        }

        _bReadyToDownfallGain = true;
        return true;
    }

    // Music 0 or 1 
    public void playAudio(AudioClip _clip)
    {
        // Plays only when the "music" player preference reads 0 and nothing is already playing;
        // otherwise the clip is dropped, not queued.
        if((PlayerPrefs.GetInt("music") != 0) || _audioSource.isPlaying)
        {
            return;
        }

        _audioSource.clip = _clip;
        _audioSource.Play();
    }    

    public void Activate()
    {
        this.transform.gameObject.SetActive(true);
    } 

    public void Deactivate()
    {
        this.transform.gameObject.SetActive(false);
    } 

    public void PlayLastAnimationClip()
    {
        // Replays the clip saved by CheckLastAnimationClip, if one was ever saved.
        if (!_bIsAnimated)
        {
            return;
        }

        playAnimation(_animLastClip);
    }

    public void CheckLastAnimationClip()
    {
        // A clip is recorded only while the Animation is playing.
        if (_animation.isPlaying)
        {
            _animLastClip = _animation.clip;
            _bIsAnimated = true;
        }
    }

    public void SetSpriteAlpha(float a)
    {
        // Color is a struct, so it is copied, its alpha is changed and the copy is written back to
        // the sprite.
        Color c = _sprJewel.color;
        c.a = a;
        _sprJewel.color = c;
    }

    public void SetSpriteGlowAlpha(float a)
    {
        Color c = _sprRopeGlow.color;
        c.a = a;
        _sprRopeGlow.color = c;
    }

    IEnumerator DeactivatePS(GameObject go, ParticleSystem ps)
    {
        // WaitWhile checks the lambda every frame, and the object is hidden on the first frame the
        // system reports that it is no longer playing.
        yield return new WaitWhile(()=> ps.isPlaying);

        go.SetActive(false);
    }
}
