/*
 * Function button that adds sprite swaps to Button. The icon shows one of two music sprites
 * depending on a flag, and the button graphic switches between pressed and released frames, with
 * its own frame pair for the object named "2.BtnSpin". When _bMoreAnimatinos is set, ShowWithDelay
 * also replays an AutoStartAnimation found on the first child.
 */
using UnityEngine;

public class ButtonFuncion : Button {
	public bool		_bMoreAnimatinos = false;
	public GameObject	_goSprIcon;
	public GameObject	_goSprButton;

	public void Init()
	{
		InitComponents();
	}
	
	public void ChangeButtonMusicSprite(bool _bEnableMusic)
	{
		if(_bEnableMusic)
		{
			_goSprIcon.GetComponent<tk2dSprite>().SetSprite("SPR_buttons/10");
		}else
		{
			_goSprIcon.GetComponent<tk2dSprite>().SetSprite("SPR_buttons/9");
		}
	}
	
	public void ChangeSpritePressed()
	{
		if(_goSprButton)
		{
			// The frame choice rests on the GameObject name, so a renamed spin button falls back
			// to the generic "buttons" frames.
			if(name.Equals("2.BtnSpin"))
			{
				_goSprButton.GetComponent<tk2dSprite>().SetSprite("SPR_buttonspin/0");
			}else{
				_goSprButton.GetComponent<tk2dSprite>().SetSprite("buttons/1");
			}
		}
	}
	
	public void ChangeSpriteReleased()
	{
		if(_goSprButton)
		{
			if(name.Equals("2.BtnSpin"))
			{
				_goSprButton.GetComponent<tk2dSprite>().SetSprite("SPR_buttonspin/1");
			}else{
				_goSprButton.GetComponent<tk2dSprite>().SetSprite("buttons/0");
			}
		}
	}

	public override void ShowWithDelay ()
	{
		base.ShowWithDelay ();
		if(_bMoreAnimatinos)
		{
			// GetChild(0) needs at least one child and throws on a childless object when the flag
			// is on.
			if(transform.GetChild(0).GetComponent<AutoStartAnimation>()!=null)
			{
				transform.GetChild(0).GetComponent<AutoStartAnimation>().Play();
			}
		}
	}

	public void ShowMe()
	{
		Show();
	}
	
	public void HideMe()
	{
		Hide();
	}
}
