/*
 * Base window built on AudioVideoComponent. It keeps an ArrayList of registered components that
 * can be looked up by name or index, or all shown with their delayed show. InitWithElements must
 * run before the register, remove, lookup and show methods, all of which use the list it creates.
 * Init, Show and Hide only log, while Activate and Deactivate toggle the GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
public class Window : AudioVideoComponent {
	public bool 		_bEnableMusicComponents;

	public ArrayList	_alWindowElements;

	public virtual void Init()
	{
		Util.WriteLog(GetType().ToString(),"Init()","method Show must be overrided");
	}
	
	public virtual void InitWithElements()
	{
		_alWindowElements = new ArrayList();
	}

	public virtual void Show()
	{
		Util.WriteLog(GetType().ToString(),"Show()","method Show must be overrided");
	}

	public virtual void Hide()
	{
		Util.WriteLog(GetType().ToString(),"Hide()","method Show must be overrided");
	}

	public virtual void Activate()
	{
		gameObject.SetActive(true);
	}

	public virtual void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void RegisterAnimationElement(AudioVideoComponent _avElement)
	{
		_alWindowElements.Add(_avElement);
	}

	public void RemoveAnimationElement(AudioVideoComponent _avElement)
	{
		// Remove drops only the first occurrence, so a component registered twice stays in the
		// list once.
		_alWindowElements.Remove(_avElement);
	}

	public void ClearAnimationElements()
	{
		_alWindowElements.Clear();
	}

	public ArrayList GetAllAnimationElements()
	{
		return _alWindowElements;
	}

	public AudioVideoComponent GetComponentByName(string _sName)
	{
		// Returns the first match in registration order and skips entries that are not
		// AudioVideoComponents. Null means no element has that name.
		for(int i = 0; i < _alWindowElements.Count; i++)
		{
			AudioVideoComponent _avComponent = _alWindowElements[i] as AudioVideoComponent;
			if(_avComponent!=null)
			{
				if(_avComponent.name.Equals(_sName))
				{
					return _avComponent;
				}
			}
		}
		return null;
	}

	public AudioVideoComponent GetComponentByID(int _iID)
	{
		// The ID is the registration position, so the third element registered is ID 2. Removing
		// an element shifts later IDs down by one.
		if(_iID < 0 || _iID >= _alWindowElements.Count)
			return null;
		return (_alWindowElements[_iID] as AudioVideoComponent);
	}

	public void ShowAllElements()
	{
		for(int i = 0; i < _alWindowElements.Count; i++)
		{
			AudioVideoComponent _avComponent = _alWindowElements[i] as AudioVideoComponent;
			if(_avComponent!=null)
			{
				_avComponent.ShowWithDelay();
			}
		}
	}
}
