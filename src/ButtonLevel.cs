/*
 * Level-select button. Init caches the star sprites and the number text and takes the level number
 * from the GameObject name. Reload then reads the saved stars and score from Data and sets the
 * lock overlays and star sprites. SetPropertiesFromPrefab copies scales, positions and rotations
 * from a template transform by child paths. The pressed and released sprite swaps apply only to
 * unlocked levels.
 */
using UnityEngine;
using TMPro;

[System.Serializable] 
public class BtnLvlComponents
{
	public GameObject		_goUnlock;
	public GameObject		_goLock;
	public GameObject		_goStar1;
	public GameObject		_goStar2;
	public GameObject		_goStar3;
	public GameObject		_goFntLvlNum;
}

public class ButtonLevel : Button {
	public BtnLvlComponents _components;
	public GameObject		_goSprButton;
	/// <summary>
	/// Holds what loadData last read; before the first Reload it is false and the star count is 0.
	/// </summary>
	private bool			_bIsUnlocked;
	private int				_iEarnedStars = 0;
	private int				_iLevelNum;
	
	//UI elements
	private string			_sStarEarned;
	private string			_sStarLost;
	
	private tk2dSprite		_tk2dSprStar1;
	private tk2dSprite		_tk2dSprStar2;
	private tk2dSprite		_tk2dSprStar3;
	private TextMeshPro		_fntLevelNum;


	//********INIT*******//
	public void Init()
	{
		// initLevelComponents must run before setLevelNum, which writes into the text component it
		// caches.
		InitComponents();
		initLevelComponents();
		setLevelNum();
	}
	
	private void initLevelComponents()
	{
		_tk2dSprStar1 = _components._goStar1.GetComponent<tk2dSprite>();
		_tk2dSprStar2 = _components._goStar2.GetComponent<tk2dSprite>();
		_tk2dSprStar3 = _components._goStar3.GetComponent<tk2dSprite>();
		_fntLevelNum  = _components._goFntLvlNum.GetComponent<TextMeshPro>() ;

		_sStarEarned = "SPR_stars/0";
		_sStarLost	 = "SPR_stars/1";
	}
	
	private void setLevelNum()
	{
		int _iLevelValue = 0;
		// Reads the number before the first dot of the object name, so "12.Level" gives 12. A name
		// without a leading number leaves 0, and the label then shows "0".
		int.TryParse((name.Split('.'))[0], out _iLevelValue); 
		_iLevelNum = _iLevelValue;
		_fntLevelNum.text = string.Empty + _iLevelNum;	
	}

	//********GAMEPLAY*******//
	public void Reload()
	{
		// loadData also refreshes the stars, so the overlays below use the fresh unlock state.
		loadData();
		// Both branches set the unlock overlay to _bIsUnlocked and the lock overlay to its
		// opposite.
		if(_bIsUnlocked)
		{
			unlockLevel();
		}else{
			lockLevel();
		}
	}
	
	private void loadData()
	{
		_iEarnedStars   = Data.LoadLevelEarnedStars(_iLevelNum);
		// A level counts as unlocked when its own saved score is above zero, and level 1 is forced
		// open regardless of its score.
		_bIsUnlocked 	= Data.LoadLevelScore(_iLevelNum)>0;
		if(_iLevelNum ==1)
			_bIsUnlocked = true;
		setStars();
	}
	
	private void unlockLevel()
	{
		_components._goUnlock.SetActive(_bIsUnlocked);
		_components._goLock.SetActive(!_bIsUnlocked);
	}
	
	private void lockLevel()
	{
		_components._goUnlock.SetActive(_bIsUnlocked);
		_components._goLock.SetActive(!_bIsUnlocked);
	}
	
	private void setStars()
	{
		// A locked level shows three lost stars whatever count was saved.
		if(!_bIsUnlocked)
		{
			_tk2dSprStar1.SetSprite(_sStarLost);
			_tk2dSprStar2.SetSprite(_sStarLost);
			_tk2dSprStar3.SetSprite(_sStarLost);
			return;
		}

		// Stars fill left to right, so 2 gives earned, earned, lost. Any count outside 1 to 3,
		// including 0, negatives or values above 3, shows none earned.
		if(_iEarnedStars == 3)
		{
			_tk2dSprStar1.SetSprite(_sStarEarned);
			_tk2dSprStar2.SetSprite(_sStarEarned);
			_tk2dSprStar3.SetSprite(_sStarEarned);
		}else if(_iEarnedStars == 2)
		{
			_tk2dSprStar1.SetSprite(_sStarEarned);
			_tk2dSprStar2.SetSprite(_sStarEarned);
			_tk2dSprStar3.SetSprite(_sStarLost);
		}else if(_iEarnedStars == 1)
		{
			_tk2dSprStar1.SetSprite(_sStarEarned);
			_tk2dSprStar2.SetSprite(_sStarLost);
			_tk2dSprStar3.SetSprite(_sStarLost);
		}else{
			_tk2dSprStar1.SetSprite(_sStarLost);
			_tk2dSprStar2.SetSprite(_sStarLost);
			_tk2dSprStar3.SetSprite(_sStarLost);
		}
	}
	
	public int GetLevelNum()
	{
		return _iLevelNum;
	}
	
	/// <summary>
	/// Same number as GetLevelNum, as a string, e.g. "7".
	/// </summary>
	public string GetLevelPath()
	{
		return string.Empty + _iLevelNum;
	}
	
	public bool IsUnlocked()
	{
		return _bIsUnlocked;
	}

	public void ShowMe()
	{
		Show();
	}
	
	public void HideMe()
	{
		Hide();
	}

	public void SetPropertiesFromPrefab(Transform t)
	{
		// The template must have the same child layout. Find returns null for a missing path, and
		// the following access then throws.
		tk2dSprite _tk2dButtonPrefab = t.Find("1.Content/1.Background/Graphics").gameObject.GetComponent<tk2dSprite>();
		tk2dSprite _tk2dLockPrefab = t.Find("1.Content/2.Lock/Graphics").gameObject.GetComponent<tk2dSprite>();

		transform.Find("1.Content/1.Background/Graphics").gameObject.GetComponent<tk2dSprite>().scale = _tk2dButtonPrefab.scale;
		transform.Find("1.Content/2.Lock/Graphics").gameObject.GetComponent<tk2dSprite>().scale = _tk2dLockPrefab.scale;

		// Each star's parent takes the template star's local position and rotation, while the star
		// sprite itself takes the scale of the template's graphic.
		_components._goStar1.transform.parent.localPosition = t.Find("1.Content/4.Stars/1.Star").localPosition;
		_components._goStar1.transform.parent.localRotation = t.Find("1.Content/4.Stars/1.Star").localRotation;
		_components._goStar1.GetComponent<tk2dSprite>().scale = t.Find("1.Content/4.Stars/1.Star/1.Graphics").gameObject.GetComponent<tk2dSprite>().scale;

		_components._goStar2.transform.parent.localPosition = t.Find("1.Content/4.Stars/2.Star").localPosition;
		_components._goStar2.transform.parent.localRotation = t.Find("1.Content/4.Stars/2.Star").localRotation;
		_components._goStar2.GetComponent<tk2dSprite>().scale = t.Find("1.Content/4.Stars/2.Star/1.Graphics").gameObject.GetComponent<tk2dSprite>().scale;

		_components._goStar3.transform.parent.localPosition = t.Find("1.Content/4.Stars/3.Star").localPosition;
		_components._goStar3.transform.parent.localRotation = t.Find("1.Content/4.Stars/3.Star").localRotation;
		_components._goStar3.GetComponent<tk2dSprite>().scale = t.Find("1.Content/4.Stars/3.Star/1.Graphics").gameObject.GetComponent<tk2dSprite>().scale;
		
		_components._goFntLvlNum.transform.localScale = t.Find("1.Content/3.Unlock/TxtFnt").localScale;
	}
	
	public void ChangeSpritePressed()
	{
		// A locked level keeps its sprite when pressed or released.
		if(_goSprButton && _bIsUnlocked)
		{
			_goSprButton.GetComponent<tk2dSprite>().SetSprite("SPR_level/2");
		}
	}
	
	public void ChangeSpriteReleased()
	{
		if(_goSprButton  && _bIsUnlocked)
		{
			_goSprButton.GetComponent<tk2dSprite>().SetSprite("SPR_level/0");
		}
	}
}
