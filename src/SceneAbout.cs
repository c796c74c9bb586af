/*
 * Sets up the About screen: Init fetches the back button and logo scripts from inspector-assigned
 * objects, initializes them and registers them in the base Scene's element list. Show activates
 * the object and then animates the elements in; Hide animates them out, then lets the base class
 * deactivate the object.
 */
using UnityEngine;

[System.Serializable]
public class AboutComponents
{
	public GameObject	_goBtnBack;
	public GameObject	_goUnvLogo;
	~AboutComponents()
	{
	}
}

public class SceneAbout : Scene
{
	public AboutComponents _components;
	private ButtonFuncion	_scrBtnBack;
	private UniversalAVComponents _scrUnvLogo;

	public override void Init(AppController _controller)
	{
		base.Init(_controller);
		initVars();
		initComponents();
		initscripts();
	}

	private void initVars()
	{
		SetReverseAnimation(false);
	}
	
	//Inicializar componentes
	private void initComponents()
	{			
		_scrBtnBack = 				_components._goBtnBack.GetComponent<ButtonFuncion>();
		_scrUnvLogo = 				_components._goUnvLogo.GetComponent<UniversalAVComponents>();
	}
	
	//Inicializar elementos
	private void initscripts()
	{		
		_scrBtnBack.Init();
		_scrUnvLogo.Init();
		RegisterAnimationElement(_scrUnvLogo);
		RegisterAnimationElement( _scrBtnBack );
		// Both delay passes walk the registered list, so they must come after registration; the
		// logo, added first, shows at delay zero and the button follows it.
		this.AutoSetShowElementsDelay();				// El orden de los eventos es importante!!!
		this.AutoSetHideElementsDelay(this.IsReverse());
	}

	public override void Show()
	{
		base.Activate();
		base.Show();
		this.ShowAllElements();
	}
	
	public override void Hide()
	{
		this.HideAllElements();
		base.Hide();
	}
}
