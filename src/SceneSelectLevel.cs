/*
 * Level-select scene. Init creates one level button from a prefab for each of
 * TmpData._iTotalLevels and lays them out in a three-column grid under the content object. It then
 * initialises the back button, the level buttons, the background, the logo and the centre element.
 * All of these except the level buttons are registered with the base Scene before the show and
 * hide delays are set. Show and ShowWithDelay reload every level button before displaying.
 */
using UnityEngine;

public class SceneSelectLevel : Scene
{
	
	public SelectLevelsComponents _components;
	GameObject sceneSelLvl;

	ButtonFuncion _scrBtnBack;
	
	ButtonFuncion _scrLeftArrow;
	ButtonFuncion _scrRightArrow;

	ButtonLevel[] _scrBtnLevels;

	UniversalAVComponents _scrUnvCenter;
	UniversalAVComponents _scrLogo;
	UniversalAVComponents _scrBackground;

	
	AudioSource _audioSource;
	
	int activeLevelSet;
	
	/// <summary>
	/// Half volume with no autoplay; only PlayAudio starts this source.
	/// </summary>
	void Awake() {
		_audioSource = GetComponent<AudioSource>();
		_audioSource.playOnAwake = false;
		_audioSource.volume = 0.5f;
	}
	
	/// <summary>
	/// The order matters: initComponents creates and collects the level buttons that initscripts
	/// then initialises.
	/// </summary>
	public override void Init(AppController _controller) {
		
		base.Init(_controller);
		
		initVars();
		
		initComponents();
		initscripts();
	}
	
	void initVars() {
		SetReverseAnimation(false);
	}
	
	void initLevels() {
		
		// The scene is active while the buttons are built and is deactivated again at the end.
		Activate ();
		
		sceneSelLvl = _appController.GetSceneController().GetSelectLevelScene().gameObject;
		
		GameObject _goLevelPrefab = _components._goBtnLevelPrefab;
		// This edits the prefab itself, so every instance is created already sending its UI
		// messages to the button controller's object.
		_goLevelPrefab.GetComponent<tk2dUIItem>().sendMessageTarget = _appController.GetButtonController().gameObject;
		
		int _iCounter = 0;
		
		Vector3 _vCurrLevelPos = new Vector3(2.5f, 2.5f, 0.2f);
		
		for(int i = 0; i < TmpData._iTotalLevels; i++) {
			GameObject _goTempLevel = Object.Instantiate(_goLevelPrefab);
			
			_goTempLevel.name = (_iCounter+1) + ".BtnLevel";
			
			_goTempLevel.transform.parent = _components._goContent.transform;
			
			// Rows hold three buttons. Positions start at (2.5, 2.5), and every third button steps
			// left and down. Buttons 1 to 3 land at x -2.5, 0 and 2.5 with y 0, and button 4 lands
			// at x -2.5 with y -2.5.
			if(_iCounter % 3 == 0) {
				_vCurrLevelPos += new Vector3(-5, -2.5f, 0);
			}
			else {
				_vCurrLevelPos += new Vector3(2.5f, 0, 0);
			}
			_goTempLevel.transform.localPosition = _vCurrLevelPos;
			_goTempLevel.transform.localScale = Vector3.one;
			
			// The array must already have at least _iTotalLevels slots; initComponents reads it
			// right after initLevels returns.
			sceneSelLvl.GetComponent<SceneSelectLevel>()._components._goBtnLevels[_iCounter] = _goTempLevel;
			
			_iCounter++;
		}
		
		Deactivate();
	}
	
	void initComponents()
	{
		_scrBtnBack = _components._goBtnBack.GetComponent<ButtonFuncion>();

		initLevels();
		
		_scrBtnLevels = new ButtonLevel[_components._goBtnLevels.Length];
		for(int i = 0; i < _components._goBtnLevels.Length; i++)
		{
			_scrBtnLevels[i] = _components._goBtnLevels[i].GetComponent<ButtonLevel>();
			// Each button copies its settings from the prefab's transform after the instances have
			// been placed.
			_scrBtnLevels[i].SetPropertiesFromPrefab(_components._goBtnLevelPrefab.transform);
		}

		_scrUnvCenter = _components._goUnvCenter.GetComponent<UniversalAVComponents>();
		_scrLogo = _components._goLogo.GetComponent<UniversalAVComponents>();
		_scrBackground = _components._goBackground.GetComponent<UniversalAVComponents>();
		
	}
	
	void initscripts()
	{
		_scrBtnBack.Init();
		
		for(int i = 0; i < _scrBtnLevels.Length; i++) {
			_scrBtnLevels[i].Init();
		}
		
		_scrBackground.Init();
		_scrLogo.Init();
		_scrUnvCenter.Init();

		RegisterAnimationElement(_scrBackground);
		RegisterAnimationElement(_scrLogo);
		RegisterAnimationElement(_scrUnvCenter);

		RegisterAnimationElement(_scrBtnBack);
	
		// Delays are computed only after all four elements are registered. The hide order follows
		// IsReverse, which initVars set to false.
		AutoSetShowElementsDelay();
		AutoSetHideElementsDelay(IsReverse());

	}
	
	void reloadContent() {
		for(int i = 0; i < _scrBtnLevels.Length; i++) {
			_scrBtnLevels[i].Reload();
		}
	}
	
	public override void Show() {
		
		// Reloading before activation means the buttons show current content when the scene
		// appears.
		reloadContent();

		base.Activate();
		base.Show();
		
		ShowAllElements();
	}
	
	public override void ShowWithDelay(float _fDelay)
	{		
		reloadContent();
		
		base.ShowWithDelay(_fDelay);
	}
	
	public override void Hide() {

		HideAllElements();
		
		base.Hide();
	}
	
	public void SetDefault()
	{
		_components._goContent.transform.localPosition = new Vector3(0, 0, -0.1f);
		_components._goBackground.transform.localScale = Vector3.zero;
	}

	public void PlayAudio() {
		// Plays only when the "music" preference is 0 or not set, since GetInt returns 0 for a
		// missing key.
		if(PlayerPrefs.GetInt("music") != 0)
			return;
		
		_audioSource.Play();
	}

	/// <summary>
	/// Runs on every enable, putting the content back at (0, 0, -0.1) and shrinking the background
	/// to zero scale.
	/// </summary>
	void OnEnable() {

		SetDefault();
	}
}
