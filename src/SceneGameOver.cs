/*
 * Runs the end-of-level results screen. SetGameOverProperties loads the level's score thresholds,
 * saves a new best score, unlocks the next level and fills in texts and colours. Show or
 * ShowWithDelay then resets the stars and starts WaitForDelay, which sets _bPlayScore so that
 * Update animates the score through updateScore. As the score rises, setScoreText fills the
 * clipped star sprites in the order 1, 3, 2, and _iStarsShown records how many have been revealed.
 * When counting ends, a reward popup or a rating popup may open; both share one fading mask driven
 * by maskShown and maskTimer, and OnEnable can send the player on to the lucky wheel scene
 * instead.
 */
using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// Results screen shown after a level ends. The caller sets it up with SetGameOverProperties before
/// Show or ShowWithDelay. The score then counts up over a fixed duration in Update, and the three
/// stars fill as thresholds are crossed.
/// </summary>
public class SceneGameOver : Scene {

    /// <summary>
    /// Every component reference below is looked up from these objects in initComponents, so all of
    /// them stay null until Init has run.
    /// </summary>
    public SceneGameOverComponents _components;

    Animation _animationStar1;
    Animation _animationStar2;
    Animation _animationStar3;

    AudioSource _audioStar1;
    AudioSource _audioStar2;
    AudioSource _audioStar3;

    ButtonFuncion _scrBtnLevels;
    ButtonFuncion _scrBtnNextOrRestart;
    ButtonFuncion _scrBtnRestartOrHome;

    TextMeshPro _fntLevel;
    TextMeshPro _fntScore;
    TextMeshPro _fntScoreLabel;
    TextMeshPro _fntBestScore;
    TextMeshPro _fntBestScoreLabel;
    TextMeshPro _fntTitle;
    TextMeshPro _fntMovesCounter;
    TextMeshPro _fntScoreBeforeHappy;

    tk2dSprite _tk2dSprBtnNextOrRestartButton;
    tk2dSprite _tk2dSprBtnNextOrRestart;
    tk2dSprite _tk2dSprBtnRestartOrHome;

    tk2dSprite _tk2dSprStar1;
    tk2dSprite _tk2dSprStar1Bg;
    /// <summary>
    /// Each clipped sprite is the star's fill: setScoreText sets its ClipRect height to the fill
    /// fraction, where 0 shows nothing and 1 shows the whole star.
    /// </summary>
    tk2dClippedSprite _tk2dSprStar1Clipped;
    tk2dSprite _tk2dSprStar2;
    tk2dSprite _tk2dSprStar2Bg;
    tk2dClippedSprite _tk2dSprStar2Clipped;
    tk2dSprite _tk2dSprStar3;
    tk2dSprite _tk2dSprStar3Bg;
    tk2dClippedSprite _tk2dSprStar3Clipped;

    tk2dSprite _tk2dSprLabel;

    tk2dSprite _sprMask;
    tk2dSprite _sprBooster;

    /// <summary>
    /// Working copy of the mask colour: Update rewrites only its alpha, so the mask keeps the RGB
    /// it had at Init.
    /// </summary>
    Color maskColor;

    TextMeshPro _txtRewardTopLabel;
    TextMeshPro _txtRewardCount;
    TextMeshPro _txtRewardDesc;

    ParticleSystem _psStar1;
    ParticleSystem _psStar2;
    ParticleSystem _psStar3;
    ParticleSystem _psScore;

    TextMeshPro _fntStoreHeader;
    TextMeshPro _fntStoreText;
    TextMeshPro _fntStoreThanks;

    ButtonFuncion _scrStoreButton;
    ButtonFuncion[] _scrStoreStars;

    bool showRate;

    UniversalAVComponents _scrUnvWindow;

    /// <summary>
    /// Win flag for the current result; it picks the title and colours, the buttons and whether
    /// stars fill at all.
    /// </summary>
    bool _bWinLevel;
    /// <summary>
    /// Gate for the score count in Update. WaitForDelay sets it and updateScore clears it once
    /// counting is done.
    /// </summary>
    bool _bPlayScore;
    /// <summary>
    /// Set when the earned score beats the stored best; the end of the count then swaps the
    /// best-score text for the new-record label.
    /// </summary>
    bool _bPlayBest;
    bool _bSet;
    bool bWaitForLuckyWheel;
    /// <summary>
    /// Keeps the stored best score from being re-read until a count finishes, so a second setup
    /// call in the same cycle compares against the same value.
    /// </summary>
    bool bestScoreLoaded;
    bool showReward;
    /// <summary>
    /// Stars earned this round. A value of 3 combined with fewer stored stars is what triggers the
    /// reward popup.
    /// </summary>
    int _iLevelEarnedStars;
    int _iScore;
    int _iScoreBest;
    /// <summary>
    /// Stars revealed so far (0 to 3). setScoreText runs every frame, and this counter makes each
    /// star animate exactly once, in order.
    /// </summary>
    int _iStarsShown;
    /// <summary>
    /// Target score for the count-up. Setting it to 0 marks counting as finished, and updateScore
    /// tests for that value.
    /// </summary>
    int _iTmpScore;
    /// <summary>
    /// Assigned here and read nowhere.
    /// </summary>
    int _iTmpScoreDelimiter=2;

    AudioSource _audioSource;
    LevelConfig _configLevel;

    /// <summary>
    /// timer runs from 0 to duration seconds, and timer/duration is the fraction of the target
    /// score shown. OnEnable resets both.
    /// </summary>
    float timer = 0f;
    float duration = 2f;
    /// <summary>
    /// Mask fade clock from 0 to 0.5 seconds. Setting it to 0 starts a fade; at 0.5 Update leaves
    /// the mask alone.
    /// </summary>
    float maskTimer = 0.5f;
    bool maskShown;

    /// <summary>
    /// Set on the first star tap so that further taps, and unforced RateHide calls, are ignored
    /// while the rating animation runs.
    /// </summary>
    bool rated;
    float ratedTimer;
    int ratedStars;

    /// <summary>
    /// Order matters: the component lookups must come before initscripts, which calls Init on them,
    /// and before the reward and store labels below are written.
    /// </summary>
    override public void Init(AppController _controller) {
        base.Init(_controller);
        initVars();
        initComponents();
        initscripts();
        _txtRewardTopLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_REWARD);
        _fntStoreHeader.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_STORE_HEADER);
        _fntStoreText.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_STORE_TEXT);
        _fntStoreThanks.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_STORE_THANKS);
    }

    void initVars() {
        // This runs before initscripts, whose AutoSetHideElementsDelay call reads IsReverse().
        SetReverseAnimation(false);
    }

    void initComponents() {
        _audioSource = GetComponent<AudioSource>();
        _scrBtnLevels = _components._goBtnLevels.GetComponent<ButtonFuncion>();
        _scrBtnNextOrRestart = _components._goBtnNextOrRestart.GetComponent<ButtonFuncion>();
        _scrBtnRestartOrHome = _components._goBtnRestartOrHome.GetComponent<ButtonFuncion>();

        _fntTitle = _components._goFntTitle.GetComponent<TextMeshPro>();
        _fntLevel = _components._goFntLevel.GetComponent<TextMeshPro>();
        _fntScore = _components._goFntScore.GetComponent<TextMeshPro>();
        _fntScoreLabel = _components._goFntScoreLabel.GetComponent<TextMeshPro>();
        _fntBestScore = _components._goFntBestScore.GetComponent<TextMeshPro>();
        _fntBestScoreLabel = _components._goFntBestScoreLabel.GetComponent<TextMeshPro>();
        _txtRewardTopLabel = _components._goTopLabel.GetComponent<TextMeshPro>();
        _txtRewardCount = _components._goCount.GetComponent<TextMeshPro>();
        _txtRewardDesc = _components._goDesc.GetComponent<TextMeshPro>();
		_fntMovesCounter = _components._goFntMovesCounter.GetComponent<TextMeshPro>();
		_fntScoreBeforeHappy = _components._goFntScoreBeforeHappy.GetComponent<TextMeshPro>();

        _tk2dSprBtnNextOrRestartButton = _components._goSprBtnNextOrRestartButton.GetComponent<tk2dSprite>();
        _tk2dSprBtnNextOrRestart = _components._goSprBtnNextOrRestart.GetComponent<tk2dSprite>();
        _tk2dSprBtnRestartOrHome = _components._goSprBtnRestartOrHome.GetComponent<tk2dSprite>();

        _tk2dSprStar1 = _components._goSprStar1.GetComponent<tk2dSprite>();
        _tk2dSprStar1Bg = _components._goSprStar1Bg.GetComponent<tk2dSprite>();
        _tk2dSprStar1Clipped = _components._goSprStar1Clipped.GetComponent<tk2dClippedSprite>();
        _tk2dSprStar2 = _components._goSprStar2.GetComponent<tk2dSprite>();
        _tk2dSprStar2Bg = _components._goSprStar2Bg.GetComponent<tk2dSprite>();
        _tk2dSprStar2Clipped = _components._goSprStar2Clipped.GetComponent<tk2dClippedSprite>();
        _tk2dSprStar3 = _components._goSprStar3.GetComponent<tk2dSprite>();
        _tk2dSprStar3Bg = _components._goSprStar3Bg.GetComponent<tk2dSprite>();
        _tk2dSprStar3Clipped = _components._goSprStar3Clipped.GetComponent<tk2dClippedSprite>();

        _tk2dSprLabel = _components._goSprLabel.GetComponent<tk2dSprite>();
        _sprBooster = _components._goBooster.GetComponent<tk2dSprite>();
        _sprMask = _components._goMask.GetComponent<tk2dSprite>();

        maskColor = _sprMask.color;

        _psStar1 = _components._goPsStar1.GetComponent<ParticleSystem>();
        _psStar2 = _components._goPsStar2.GetComponent<ParticleSystem>();
        _psStar3 = _components._goPsStar3.GetComponent<ParticleSystem>();
        _psScore = _components._goPsScore.GetComponent<ParticleSystem>();

        _scrUnvWindow = _components._goUnvWindow.GetComponent<UniversalAVComponents>();

        _animationStar1 = _components._goSprStar1.GetComponent<Animation>();
        _animationStar2 = _components._goSprStar2.GetComponent<Animation>();
        _animationStar3 = _components._goSprStar3.GetComponent<Animation>();
        _audioStar1 = _components._goSprStar1.GetComponent<AudioSource>();
        _audioStar2 = _components._goSprStar2.GetComponent<AudioSource>();
        _audioStar3 = _components._goSprStar3.GetComponent<AudioSource>();

        _fntStoreHeader = _components._goStoreHeader.GetComponent<TextMeshPro>();
        _fntStoreText = _components._goStoreText.GetComponent<TextMeshPro>();
        _fntStoreThanks = _components._goStoreThanks.GetComponent<TextMeshPro>();

        _scrStoreButton = _components._goStoreBtn.GetComponent<ButtonFuncion>();
        // The array is sized to _goStoreStars, so index i in both arrays refers to the same star
        // button.
        _scrStoreStars = new ButtonFuncion[_components._goStoreStars.Length];
        for (int i = 0; i < _components._goStoreStars.Length; i++){
            _scrStoreStars[i] = _components._goStoreStars[i].GetComponent<ButtonFuncion>();
        }
    }

    void initscripts() {
        _scrUnvWindow.Init();
        _scrBtnNextOrRestart.Init();
        _scrBtnRestartOrHome.Init();
        _scrBtnLevels.Init();

        _scrStoreButton.Init();
        for (int i = 0; i < _scrStoreStars.Length; i++){
            _scrStoreStars[i].Init();
        }

        RegisterAnimationElement(_scrUnvWindow);
		RegisterAnimationElement(_scrBtnLevels);
		RegisterAnimationElement(_scrBtnRestartOrHome);
        RegisterAnimationElement(_scrBtnNextOrRestart);

        AutoSetShowElementsDelay();
        AutoSetHideElementsDelay(IsReverse());
    }

    /// <summary>
    /// The level config is reloaded on every call because setScoreText reads its score thresholds.
    /// </summary>
    public void SetGameOverProperties( eGameMode _mode, bool _bWin, int _iEarnedScore, int _iEarnedStars, int movesCounter, int scoreBeforeHappy ) {
        _configLevel = _appController.GetConfigManager().loadLevelWithPath(TmpData._sLevelPath,false);
        _bWinLevel = _bWin;
        _iScore = 0;
        _iTmpScore = _iEarnedScore;
        if (!bestScoreLoaded){
            _iScoreBest = Data.LoadLevelScore(TmpData._iLevelId);
            // An unlocked but unplayed level stores the placeholder "1" (see the unlock below), so
            // a stored 1 is treated as no best score.
            if (_iScoreBest==1) _iScoreBest=0;
            bestScoreLoaded = true;
        }
        _iLevelEarnedStars = _iEarnedStars;
        // The reward is offered only when this run earns three stars and the stored star count for
        // the level is not already three.
        if (_iEarnedStars == 3 && Data.LoadLevelEarnedStars(TmpData._iLevelId) != 3){
            showReward = true;
        } else {
            showReward = false;
        }
        // The rate popup follows the count until the player has rated once.
        showRate = PlayerPrefs.GetInt("rated", 0) == 0;

        // Only a higher score is saved. _iScoreBest is not updated here, so the best-score label
        // keeps showing the old value until the count ends.
        if (_iEarnedScore>_iScoreBest) {
            Data.SaveLevelScore(TmpData._iLevelId,""+_iEarnedScore,_iEarnedStars);
            _bPlayBest = true;
        }

        // Unlocks the next level after a win, if one exists and its stored score is still 0 or
        // less. For example, winning level 3 of 10 while level 4 stores 0 writes "1" with 0 stars
        // for level 4.
        if (_bWin && TmpData._iLevelId+1<=TmpData._iTotalLevels && Data.LoadLevelScore(TmpData._iLevelId+1)<=0) {
            Data.SaveLevelScore(TmpData._iLevelId+1,"1",0);
            // The flag becomes 1 only when winning level 3 unlocks level 4; OnEnable reads it to
            // divert to the lucky wheel.
            if (PlayerPrefs.GetInt("firstLuckyWheel",0)==0 && TmpData._iLevelId==3){
                PlayerPrefs.SetInt("firstLuckyWheel",1);
            }
        }

        _fntLevel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_LEVEL) + " " + TmpData._iLevelId;

        if (IsWinLevel()) {
            _fntTitle.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_WIN);
            _tk2dSprLabel.SetSprite("dialog_stuha_win-lose/0");
            _fntScore.color = new Color32(62,154,29,255);
            _fntBestScore.color = new Color32(84,186,26,255);
        } else {
            _fntTitle.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_LOSE);
            _tk2dSprLabel.SetSprite("dialog_stuha_win-lose/1");
            _fntScore.color = new Color32(175,14,24,255);
            _fntBestScore.color = new Color32(113,5,28,255);
        }

        // Clip heights go back to 0 so every star starts empty before the count fills it.
        _tk2dSprStar1Clipped.ClipRect = new Rect(0,0,1,0);
        _tk2dSprStar2Clipped.ClipRect = new Rect(0,0,1,0);
        _tk2dSprStar3Clipped.ClipRect = new Rect(0,0,1,0);

        _fntScoreLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_SCORE);
        _fntScore.text = _iScore.ToString();

        _fntBestScoreLabel.color = new Color32(142,144,146,255);

        _fntBestScoreLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_BEST_SCORE);
        _fntBestScore.text = _iScoreBest.ToString();

        
        // Depends on _bWinLevel, which is set earlier in this method.
        setButtonSprites();

        _fntMovesCounter.text = "Moves Counter: " + movesCounter;
        _fntScoreBeforeHappy.text = "Score Before Happy: " + scoreBeforeHappy;
        
    }

    /// <summary>
    /// Plays the win or lose clip, waits 1.2 seconds, then lets Update start counting.
    /// </summary>
    IEnumerator WaitForDelay() {
        PlayAudio( _bWinLevel ? _components._auxWin : _components._auxLose );
        yield return new WaitForSeconds(1.2f);
        startWithDelay();
    }

    void startWithDelay() {
        _bPlayScore = true;
    }

    /// <summary>
    /// Replaces the earned stars' sprites after 1.5 seconds and reveals them staggered, using the
    /// same star order as setScoreText: one star uses star 1, two use stars 1 and 3, and three add
    /// star 2.
    /// </summary>
    IEnumerator starsAnim( int _iCount ) {
        yield return new WaitForSeconds(1.5f);
        if (_iCount==1) {
            _tk2dSprStar1.SetSprite("SPR_stars2/1");
            StartCoroutine(showStarWithDelay(1, _psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped));
        } else if (_iCount==2) {
            _tk2dSprStar1.SetSprite("SPR_stars2/1");
            _tk2dSprStar3.SetSprite("SPR_stars2/1");
            StartCoroutine(showStarWithDelay(1, _psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped));
            StartCoroutine(showStarWithDelay(2, _psStar3, _animationStar3, _audioStar3, _tk2dSprStar3Bg, _tk2dSprStar3Clipped));
        } else if (_iCount==3) {
            _tk2dSprStar1.SetSprite("SPR_stars2/1");
            _tk2dSprStar3.SetSprite("SPR_stars2/1");
            _tk2dSprStar2.SetSprite("SPR_stars2/1");
            StartCoroutine(showStarWithDelay(1, _psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped));
            StartCoroutine(showStarWithDelay(2, _psStar3, _animationStar3, _audioStar3, _tk2dSprStar3Bg, _tk2dSprStar3Clipped));
            StartCoroutine(showStarWithDelay(3, _psStar2, _animationStar2, _audioStar2, _tk2dSprStar2Bg, _tk2dSprStar2Clipped));
        }
    }

    /// <summary>
    /// Puts the star backgrounds and fills back at full scale and shrinks the foreground stars to
    /// zero, so that showStar's animation brings them in. It also resets _iStarsShown so the next
    /// count reveals each star again.
    /// </summary>
    void setStarsSprites( int _iCount ) {
        _tk2dSprStar1Bg.transform.localScale = Vector3.one;
        _tk2dSprStar2Bg.transform.localScale = Vector3.one;
        _tk2dSprStar3Bg.transform.localScale = Vector3.one;

        _tk2dSprStar1Clipped.transform.localScale = Vector3.one;
        _tk2dSprStar2Clipped.transform.localScale = Vector3.one;
        _tk2dSprStar3Clipped.transform.localScale = Vector3.one;

        _tk2dSprStar1.SetSprite("SPR_stars/0");
        _tk2dSprStar2.SetSprite("SPR_stars/0");
        _tk2dSprStar3.SetSprite("SPR_stars/0");

        _tk2dSprStar1.transform.localScale = Vector3.zero;
        _tk2dSprStar2.transform.localScale = Vector3.zero;
        _tk2dSprStar3.transform.localScale = Vector3.zero;

        _iStarsShown=0;
    }

    /// <summary>
    /// Staggers reveals by order: order 1 waits 0.65 seconds, order 2 waits 1.3 and order 3 waits
    /// 1.95.
    /// </summary>
    IEnumerator showStarWithDelay(int _iOrder, ParticleSystem _ps, Animation anim, AudioSource audio, tk2dSprite bg, tk2dClippedSprite clippedBg) {
        yield return new WaitForSeconds(_iOrder*0.65f);
        showStar(_ps, anim, audio, bg, clippedBg);
    }

    /// <summary>
    /// If a reward or rating popup is open when this starts, it waits until both have closed and
    /// then 0.5 seconds more. Otherwise it waits 1.5 seconds plus the scene's show time. After that
    /// it frees the game and switches to the lucky wheel scene.
    /// </summary>
    IEnumerator showLuckyWheel() {
        if (IsRewardShown() || IsRateShown()){
            yield return new WaitWhile(() => IsRewardShown() || IsRateShown());
            yield return new WaitForSeconds(0.5f);
        } else {
            yield return new WaitForSeconds(1.5f + GetShowTime());
        }
        _appController.GetSceneController().FreeGame();
        _appController.GetSceneController().SetSceneLuckyWheel();
    }

    /// <summary>
    /// The background and fill are hidden once the default animation clip has run its length, so
    /// the animated star replaces them. A star sound that is still playing is not restarted, and
    /// the particles start 0.25 seconds after the animation.
    /// </summary>
    void showStar(ParticleSystem _ps, Animation anim, AudioSource audio, tk2dSprite bg, tk2dClippedSprite clippedBg) {
        anim.Play();
        StartCoroutine(hideStarBg(anim.GetClip(anim.clip.name).length, bg, clippedBg));
        if (_appController.IsEnableMusic() && !audio.isPlaying){
            audio.Play();
        }
        StartCoroutine(WaitForParticle(_ps));
    }

    IEnumerator hideStarBg(float length, tk2dSprite bg, tk2dClippedSprite clippedBg) {
        yield return new WaitForSeconds(length);
        bg.transform.localScale = Vector3.zero;
        clippedBg.transform.localScale = Vector3.zero;
    }

    IEnumerator WaitForParticle(ParticleSystem _ps) {
        yield return new WaitForSeconds(0.25f);
        _ps.Play();
    }

    /// <summary>
    /// A win on any level before the last shows the "button/0" sprite and the extra restart/home
    /// button. A win on the last level, or a loss, shows "button/1" and hides the extra button.
    /// </summary>
    void setButtonSprites() {
        if (IsWinLevel()) {
            if (TmpData._iLevelId<TmpData._iTotalLevels) {
                _tk2dSprBtnNextOrRestart.SetSprite("button/0");
                _components._goBtnRestartOrHome.SetActive(true);
                _tk2dSprBtnRestartOrHome.SetSprite("SPR_buttons/3");
            } else {
                _tk2dSprBtnNextOrRestart.SetSprite("button/1");
                _components._goBtnRestartOrHome.SetActive(false);
            }
        } else {
                _tk2dSprBtnNextOrRestart.SetSprite("button/1");
                _components._goBtnRestartOrHome.SetActive(false);
        }
    }

    /// <summary>
    /// Runs a single updateScore step after 1.5 seconds.
    /// </summary>
    IEnumerator scoreAnim() {
        yield return new WaitForSeconds(1.5f);
        updateScore();
    }

    void Update () {
        //show mask
        if (_components._goMask.activeInHierarchy && maskTimer < 0.5f){
            maskTimer += Time.deltaTime;
            if (maskTimer > 0.5f){
                maskTimer = 0.5f;
            }
            float moment = maskTimer * 2f;

            if (maskShown){
                maskColor.a = Mathf.Lerp(0f, .6f, moment);
                _sprMask.color = maskColor;
            } else {
                maskColor.a = Mathf.Lerp(.6f, 0f, moment);
                _sprMask.color = maskColor;
                // The clamp above makes maskTimer exactly 0.5 at the end, so a finished fade-out
                // deactivates the mask once.
                if (maskTimer == 0.5f){
                    _components._goMask.SetActive(false);
                }
            }
        }

        if (!_bPlayScore) return;
        
        updateScore();
    }

    /// <summary>
    /// Finished state: when the earned score is 0, this branch runs on the first frame, so no count
    /// sound, reward popup or rating popup follows.
    /// </summary>
    void updateScore() {
        if (_iTmpScore==0) {
            if (_bPlayScore) {
                _bPlayScore=false;
                if ( IsWinLevel() ) {
                    _psScore.Play();
                }
            }

            if (_bPlayBest) {
                _fntBestScoreLabel.text = _appController.GetConfigTexts().getString(TextConfig._TEXT_NEW_RECORD);
                _fntBestScoreLabel.color = new Color32(84,186,26,255);
                _fntBestScore.text = string.Empty;
                _components._goFntBestScoreLabel.GetComponent<Animation>().Play();
                if (PlayerPrefs.GetInt("music") == 0){
                    _components._goFntBestScoreLabel.GetComponent<AudioSource>().clip = _components._auxHighscore;
                    _components._goFntBestScoreLabel.GetComponent<AudioSource>().Play();
                }
                _bPlayBest=false;
            }
            // Allows the next SetGameOverProperties call to reload the stored best score.
            bestScoreLoaded = false;
            
            return;
        }

        // The looping count sound starts only if the "music" preference is 0 and the sound is not
        // already playing.
        if (timer < duration){
            if (!_components._goFntScore.GetComponent<AudioSource>().isPlaying && PlayerPrefs.GetInt("music") == 0){
                _components._goFntScore.GetComponent<AudioSource>().loop = true;
                _components._goFntScore.GetComponent<AudioSource>().clip = _components._auxScoreCounting;
                _components._goFntScore.GetComponent<AudioSource>().Play();
            }
            timer += Time.deltaTime;
            float moment = timer / duration;

            // Lerp clamps and the cast truncates. With a target of 1000 and duration 2, 0.5
            // seconds in gives moment 0.25 and a displayed score of 250.
            _iScore = (int)Mathf.Lerp(0, _iTmpScore, moment);

            // Overshooting the duration snaps the score to the exact target and zeroes _iTmpScore,
            // so the next frame enters the finished branch.
            if (timer > duration){
                timer = duration;
                _iScore = _iTmpScore;
                _iTmpScore = 0;

                if (PlayerPrefs.GetInt("music") == 0){
                    StartCoroutine(FinishCountingAudio());
                }

                // The reward popup takes priority; the rating popup then follows from
                // RewardHideDelay once the reward window has closed.
                if (IsRewardShown()){
                    ShowReward();
                } else if ( IsRateShown() ){
                    RateShow();
                }
            }
            setScoreText();
        }
    }

    /// <summary>
    /// Turning off looping lets the current counting clip play to its end, and the finish clip
    /// starts only after that.
    /// </summary>
    IEnumerator FinishCountingAudio(){
        _components._goFntScore.GetComponent<AudioSource>().loop = false;
        yield return new WaitWhile(() => _components._goFntScore.GetComponent<AudioSource>().isPlaying);
        _components._goFntScore.GetComponent<AudioSource>().clip = _components._auxScoreFinish;
        _components._goFntScore.GetComponent<AudioSource>().Play();
    }

    void incScoreLocal( int _iValue ) {
        _iScore+=_iValue;
        setScoreText();
    }

    /// <summary>
    /// Star fills apply only to wins. With thresholds 100/300/600 and a score of 200, star 1 is
    /// full and revealed, star 3 is filled (200-100)/(300-100) = 0.5, and star 2 is untouched.
    /// </summary>
    void setScoreText() {
        string _sScore = string.Empty;
        _sScore += _iScore;
        _fntScore.text = _sScore;

        if ( _bWinLevel ) {
            if (_iScore<_configLevel._iScoreMinimum) {
                _tk2dSprStar1Clipped.ClipRect = new Rect(0,0,1,((float)_iScore)/((float)_configLevel._iScoreMinimum));
            } else {
                if (_iStarsShown==0) {
                    showStar(_psStar1, _animationStar1, _audioStar1, _tk2dSprStar1Bg, _tk2dSprStar1Clipped);
                    _iStarsShown = 1;
                }
                _tk2dSprStar1Clipped.ClipRect = new Rect(0,0,1,1);
            }
            // Star 3 covers the range from minimum to medium and star 2 the range from medium to
            // maximum. Because _iStarsShown must reach 1 before star 3 can reveal, and 2 before
            // star 2 can, the reveals always happen in the order 1, 3, 2.
            if (_iScore>=_configLevel._iScoreMinimum) {
                if (_iScore<_configLevel._iScoreMedium) {
                    _tk2dSprStar3Clipped.ClipRect = new Rect(0,0,1,((float)(_iScore-_configLevel._iScoreMinimum))/((float)(_configLevel._iScoreMedium-_configLevel._iScoreMinimum)));
                } else {
                    if (_iStarsShown==1) {
                        showStar(_psStar3, _animationStar3, _audioStar3, _tk2dSprStar3Bg, _tk2dSprStar3Clipped);
                        _iStarsShown = 2;
                    }
                    _tk2dSprStar3Clipped.ClipRect = new Rect(0,0,1,1);
                }
            }
            if (_iScore>=_configLevel._iScoreMedium) {
                if (_iScore<_configLevel._iScoreMaximum) {
                    _tk2dSprStar2Clipped.ClipRect = new Rect(0,0,1,((float)(_iScore-_configLevel._iScoreMedium))/((float)(_configLevel._iScoreMaximum-_configLevel._iScoreMedium)));
                } else {
                    if (_iStarsShown==2) {
                        showStar(_psStar2, _animationStar2, _audioStar2, _tk2dSprStar2Bg, _tk2dSprStar2Clipped);
                        _iStarsShown = 3;
                    }
                    _tk2dSprStar2Clipped.ClipRect = new Rect(0,0,1,1);
                }
            }
        }

        playAnimScoreInc();
    }

    void playAnimScoreInc() {

    }

    public bool IsWinLevel() {return _bWinLevel;}

    /// <summary>
    /// The stars are reset right after the coroutine starts; this is harmless because counting
    /// begins only 1.2 seconds later.
    /// </summary>
    override public void ShowWithDelay( float _fDelay ) {
        base.ShowWithDelay(_fDelay);
        StartCoroutine( WaitForDelay() );
        setStarsSprites(_iLevelEarnedStars);
    }

    /// <summary>
    /// Uses the scene's single AudioSource, so a new clip replaces whatever was playing. Nothing
    /// plays when music is disabled.
    /// </summary>
    public void PlayAudio( AudioClip _clip ) {
        if (!_appController.IsEnableMusic()) return;
        _audioSource.clip=_clip;
        _audioSource.Play();
    }

    override public void Show() {
        Activate();
        base.Show();
        ShowAllElements();
        StartCoroutine( WaitForDelay() );
        setStarsSprites(_iLevelEarnedStars);
    }

    override public void Hide() {
        _bSet = false;
        HideAllElements();
        base.Hide();
    }

    /// <summary>
    /// Runs on each activation. It restarts the count clock and restores the two main buttons,
    /// which the lucky wheel branch below may have hidden last time.
    /// </summary>
    private void OnEnable() {
        timer = 0f;
        duration = 2f;
        bWaitForLuckyWheel = false;
        _components._goFntBestScoreLabel.GetComponent<Animation>().Stop();
        _components._goFntBestScoreLabel.transform.localScale = Vector3.one;
        if (!_components._goBtnLevels.activeInHierarchy || !_components._goBtnNextOrRestart.activeInHierarchy){
            _components._goBtnLevels.SetActive(true);
            _components._goBtnNextOrRestart.SetActive(true);
        }
        // The flag is not cleared here, so every activation diverts to the lucky wheel for as long
        // as it stays 1.
        if (PlayerPrefs.GetInt("firstLuckyWheel", 0) == 1){
            bWaitForLuckyWheel = true;
            _components._goBtnLevels.SetActive(false);
            _components._goBtnNextOrRestart.SetActive(false);
            _components._goBtnRestartOrHome.SetActive(false);
            _components._goSprLabel.transform.localScale = Vector3.one;
            StartCoroutine(showLuckyWheel());
        }
    }

    public bool GetWaitForLuckyWheel(){
        return bWaitForLuckyWheel;
    }

    public void ShowReward(){
        StartCoroutine(RewardDelay());
    }

    /// <summary>
    /// The reward is granted and its text set before the window opens 0.5 seconds after counting
    /// ends; the mask fades in alongside it.
    /// </summary>
    IEnumerator RewardDelay(){
        yield return new WaitForSeconds(.5f);
        SetReward();
        _components._goWinWindow.SetActive(true);
        _components._goWinWindow.GetComponent<Animation>().Play("resultRewardScaleUp");
        _components._goMask.SetActive(true);
        maskShown = true;
        maskTimer = 0f;
    }

    /// <summary>
    /// Does nothing unless a reward is open. The mask fades out only when no rating popup follows;
    /// otherwise it stays up for RateShow.
    /// </summary>
    public void HideReward(){
        if (IsRewardShown()){
            _components._goWinWindow.GetComponent<Animation>().Play("hideScaleDown");
            showReward = false;
            if (!IsRateShown()){
                maskShown = false;
                maskTimer = 0f;
            }
            StartCoroutine(RewardHideDelay());
        }
    }

    /// <summary>
    /// Deactivates the window only after the hide animation has finished, then chains to the rating
    /// popup if one is due.
    /// </summary>
    IEnumerator RewardHideDelay(){
        yield return new WaitWhile(() => _components._goWinWindow.GetComponent<Animation>().IsPlaying("hideScaleDown"));
        _components._goWinWindow.SetActive(false);
        if (IsRateShown()){
            RateShow();
        }
    }

    public bool IsRewardShown(){
        return showReward;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so decider is between 1 and 100.
    /// Values 1–40 (40%) grant a move, 41–80 (40%) a destroy and 81–100 (20%) the third booster.
    /// Each adds 1 to a stored count that defaults to 0.
    /// </summary>
    public void SetReward(){
        _txtRewardCount.text = "1x";
        int decider = Random.Range(1,101);
        if (decider <= 40){
            PlayerPrefs.SetInt("bonusMove", PlayerPrefs.GetInt("bonusMove") + 1);
            _txtRewardDesc.text = "<#994BB8>" + _appController.GetConfigTexts().getString(TextConfig._TEXT_EXTRA_MOVE) + "</color> " + _appController.GetConfigTexts().getString(TextConfig._TEXT_EXTRA_MOVE_DESC);
            _sprBooster.SetSprite("boost_active/1");
        } else if (decider <= 80){
            PlayerPrefs.SetInt("bonusDestroy", PlayerPrefs.GetInt("bonusDestroy") + 1);
            _txtRewardDesc.text = "<#994BB8>" + _appController.GetConfigTexts().getString(TextConfig._TEXT_DESTROY) + "</color> " + _appController.GetConfigTexts().getString(TextConfig._TEXT_DESTROY_DESC);
            _sprBooster.SetSprite("boost_active/0");
        } else if (decider <= 100){
            PlayerPrefs.SetInt("bonusRandom", PlayerPrefs.GetInt("bonusRandom") + 1);
            _txtRewardDesc.text = "<#994BB8>" + _appController.GetConfigTexts().getString(TextConfig._TEXT_BUG_INVASION) + "</color> " + _appController.GetConfigTexts().getString(TextConfig._TEXT_BUG_INVASION_DESC);
            _sprBooster.SetSprite("boost_active/2");
        }
    }

    //Rate
    public bool IsRateShown(){
        return showRate;
    }

    /// <summary>
    /// Hides the rated-star overlays and shows the rate page rather than the thanks page. If the
    /// mask is already up from the reward, it is kept as it is instead of fading in again.
    /// </summary>
    public void RateShow(){
        for (int i = 0; i < _components._goStoreStarsRated.Length; i++){
            _components._goStoreStarsRated[i].transform.localScale = Vector3.zero;
        }
        
        showRate = true;
        rated = false;

        _components._goStoreRateWindow.SetActive(true);
        _components._goStoreThanksWindow.SetActive(false);

        _components._goStoreWindow.SetActive(true);
        _components._goStoreWindow.GetComponent<Animation>().Play("rateScaleUp");
        if (!maskShown){
            _components._goMask.SetActive(true);
            maskShown = true;
            maskTimer = 0f;
        }
    }

    /// <summary>
    /// Once the player has rated, only a forced call closes the window, so the thank-you sequence
    /// or store hand-off can finish first.
    /// </summary>
    public void RateHide(bool force = false ){
        if (rated && !force) return;
        if (IsRateShown()){
            _components._goStoreWindow.GetComponent<Animation>().Play("hideScaleDown");
            showRate = false;
            maskShown = false;
            maskTimer = 0f;

            StartCoroutine( RateHideDelay() );
        }
    }

    IEnumerator RateHideDelay(){
        yield return new WaitWhile(() => _components._goStoreWindow.GetComponent<Animation>().IsPlaying("hideScaleDown"));
        _components._goStoreWindow.SetActive(false);
    }

    /// <summary>
    /// The star count is the part of the tapped object's name before the first '.', so a name like
    /// "4.x" gives 4; a name that does not parse gives 0. Saving "rated" stops the popup from
    /// appearing in later results.
    /// </summary>
    public void Rate( tk2dUIItem _item ){
        if (rated) return;

        rated = true;

        int stars;
        int.TryParse(_item.name.Split('.')[0], out stars);

        PlayerPrefs.SetInt("rated", 1);
        PlayerPrefs.SetInt("ratedStars", stars);

        StartCoroutine( RateAnim(stars) );
    }

    /// <summary>
    /// Plays the overlay animation for the first `stars` entries, 0.05 seconds apart. The loop is
    /// bounded by _scrStoreStars but indexes _goStoreStarsRated, so the second array must be at
    /// least as long. A rating of four or more closes the window and opens the store page; a lower
    /// rating shows the thanks page for 2 seconds, then closes.
    /// </summary>
    IEnumerator RateAnim(int stars){
        for (int i = 0; i < _scrStoreStars.Length; i++){
            if (i < stars){
                _components._goStoreStarsRated[i].GetComponent<Animation>().Play();
                yield return new WaitForSeconds(.05f);
            }
        }

        yield return new WaitForSeconds(.75f);

        if (stars >= 4){
            RateHide(true);
            Application.OpenURL("market://details?id=com.example.jewelbubblesmania");
        } else {
            _components._goStoreRateWindow.SetActive(false);
            _components._goStoreThanksWindow.SetActive(true);
            yield return new WaitForSeconds(2f);
            RateHide(true);
        }
    }
}
