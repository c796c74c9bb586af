using UnityEngine;
using System.Collections;

[System.Serializable]
public class SceneAnimations
{
	public AnimationClip _acShow;
	public AnimationClip _acHide;
}

[System.Serializable]
public class SceneSounds
{
	public AudioClip  _acShow;
	public AudioClip  _acHide;
}

/// <summary>
/// Base for every screen: holds its registered animated elements, staggers their show and hide
/// delays, and activates or deactivates its own GameObject.
/// </summary>
public class Scene : MonoBehaviour
{
	
	public 	AppController 		_appController;				//Controlador principal
	public	eScenes				_eActualScene;				//Escena actual
	public 	eScenes 			_eParentScene;				//Escena que llama a esta escena
	public 	SceneAnimations		_sceneAnimations;
	public	SceneSounds			_sceneSounds;
	public	bool				_bEnablePremiumBuild;

	private bool				_bReverseAnimation;			//Referencia para verificar el sentido de la animacion (true = flujo=> abajo/arriba | false = flujo=> arriba/abajo)
	private bool				_bSceneGame;				//Variable especial para determinar si la esceba actual es parte del juego
	/// <summary>
	/// Both total times start at this reserve, and every delayed show or hide adds it again, so a
	/// zero delay still waits 0.1 s.
	/// </summary>
	private const float 		_fRESERVE = 0.100f;			//Constante de incremento de tiempo para la animacion (solo es para evitar desincronizacion de animaciones)
	private float 				_fDelayOffset;				//Offset de tiempo, tiempo que se aplica antes de animar cada elemento de la escena (ENTRE MAS TIEMPO MAS SE ALARGA LA ANIMACION, TENER EN CUENTA AL HORA DE SETEAR)
	private float				_fShowTime;					//Tiempo total de animacion del show de la escena actual
	private float 				_fHideTime;					//Tiempo total de animacion del hide de la escena actual
	private	ArrayList			_alSceneElements;			//Lista de elementos que constituyen la escena actual

	/*
	--Inicializar la escena, en este metodo se recibe la referencia de la aplicacion
	@param _controller	referencia al controlador principal
	*/
	public virtual void Init(AppController _controller)
	{
		_alSceneElements 	= new ArrayList();
		_appController		= _controller;
		initVars();
	}
	
	/*
	--Inicializar la escena, en este metodo se recibe la referencia de la aplicacion y se activa el booleno que habilita o bloquea las funcionalidades premium
	@param _controller				-->	referencia al controlador principal
	@param _bEnablePremiumBuild	-->	habilita o bloquea las funcionalidades premium
	*/
	public virtual void Init(AppController _controller, bool _bEnablePremiumBuild)
	{
		Init(_controller);
		this._bEnablePremiumBuild  = _bEnablePremiumBuild;
		// Split('.')[1] throws IndexOutOfRangeException when the GameObject name has no '.', so
		// scene objects need a dotted name.
		Util.WriteLog(this.GetType().ToString(), "Init(*)", "class Scene: " + (this.name.Split('.')[1]) + ", method Init must be overrided");
	}
	
	/*
	--Inicializar las variables esenciales de la escena
	*/
	private void initVars()
	{
		_fDelayOffset	= 0;
		_fShowTime 		= _fRESERVE;
		_fHideTime		= _fRESERVE;
	}

	/*
	--Este metodo se llama cuando se muestra esta escena
	*/
	public virtual void Show()
	{
		Util.WriteLog(this.GetType().ToString(), "Show()", "class Scene: " + (this.name.Split('.')[1]) + ", method Show must be overrided");
	}

	/*
	--Este metodo se llama cuando se muestra esta escena con un tiempo de retraso
	@param _fDelay	-->	Tiempo de retraso
	*/
	public virtual void ShowWithDelay(float _fDelay)
	{
		Util.WriteLog(this.GetType().ToString(), "Show()", "class Scene: " + (this.name.Split('.')[1]) + ", method Show must be overrided");
		Activate();
		// The GameObject must be active before StartCoroutine, since Unity cannot start a
		// coroutine on an inactive object.
		StartCoroutine(WaitForActivateElements(_fDelay + _fRESERVE));
	}

	/*
	--Este metodo se lama cuando se esconde esta escena
	*/
	public virtual void Hide()
	{
		Util.WriteLog(this.GetType().ToString(), "Hide()", "class Scene: " + (this.name.Split('.')[1]) + ", method Hide must be overrided");
		Deactivate();
	}

	/*
	--Este metodo se llama cuando se esconde esta escena con un tiempo de retraso
	@param _fDelay	-->	Tiempo de retraso
	*/
	public virtual void HideWithDelay(float _fDelay)
	{
		StartCoroutine(DeactivateWithDelay(_fDelay));
	}

	/// <summary>
	/// Hides and deactivates after the delay, then resumes the game; _scrSceneGame must be non-null
	/// or the last step throws.
	/// </summary>
	public IEnumerator HideWithDelay(float _fDelay, SceneGame _scrSceneGame)
	{
		yield return new WaitForSeconds(_fDelay) ;
		HideAndDeactivate();
		_scrSceneGame.GameContinue();
	}
	/*
	--Este metodo esconde los elementos de la escena y, pasado el tiempo de hide, desactiva este GameObject
	*/
	public virtual void HideAndDeactivate()
	{
		HideAllElements();
		// Starting a coroutine on an inactive object throws, so an already hidden scene only gets
		// its element hide calls.
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitForDeactivateElements());
		}
	}

	// ----------------COROUTINE----------------

	private IEnumerator WaitForActivateElements(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay) ;
		ShowAllElements();
	}

	IEnumerator DeactivateWithDelay(float _fDelay)
	{
		yield return new WaitForSeconds(_fDelay) ;
		HideAndDeactivate();
	}

	IEnumerator WaitForDeactivateElements()
	{
		// Waits for the whole staggered hide plus the reserve, e.g. _fHideTime 1.5 gives 1.6 s
		// before the object turns off.
		yield return new WaitForSeconds(_fHideTime + _fRESERVE) ;
		Deactivate();
	}

	/*
	Lista los elementos de la centana en un arreglo para ser controlados
	*/

	public void RegisterAnimationElement(AudioVideoComponent _avElement)
	{
		// Registration order is the show order and the forward hide order used by the AutoSet
		// methods; duplicates are kept and run twice.
		_alSceneElements.Add(_avElement);
	}
	/*
	--Remover elemento por referencia
	@param _avElement	-->	elemento a remover
	*/
	public void RemoveAnimationElement(AudioVideoComponent _avElement)
	{
		_alSceneElements.Remove(_avElement);
	}

	/*
	--Remover todos los elementos de la lista
	*/
	public void ClearAnimationElements()
	{
		_alSceneElements.Clear();
	}

	/*
	--Traer todos los elementos de la escena
	*/
	public ArrayList GetAllAnimationElements()
	{
		return _alSceneElements;
	}

	/*
	--Liberar memoria de este contenedor
	*/
	public virtual void FreeMemory()
	{
	}

	/*
	--Traer un elemento de la escena actual por su nombre
	@param _sName	-->	Nombre del elemento
	*/
	public AudioVideoComponent GetComponentByName(string _sName)
	{
		for(int i = 0; i < _alSceneElements.Count; i++)
		{
			AudioVideoComponent _component = _alSceneElements[i] as AudioVideoComponent;
			if(_component != null && _component.name == _sName)
				return _component;
		}
		return null;
	}

	/*
	--Traer un elemento de la escena actual por su ID
	@param _iID	-->	ID del elemento
	*/
	public AudioVideoComponent GetComponentByID(int _iID)
	{
		// Out-of-range IDs give null instead of throwing; IDs are list positions, so they shift
		// after a removal.
		if(_iID < 0 || _iID >= _alSceneElements.Count)
			return null;
		else
		{
			return _alSceneElements[_iID] as AudioVideoComponent;			
		}
	}

	/*
	--Incremento del tiempo de show en base a _fDelayOffset, el tiempo por defecto de arranque es 0 segundos
	*/
	public void AutoSetShowElementsDelay()
	{
		// Each element starts when the previous one ends plus the offset: lengths 0.5 and 0.3 with
		// offset 0.1 give delays 0 and 0.6, and _fShowTime 0.9.
		_fShowTime = 0;

		for(int i = 0; i < _alSceneElements.Count; i++)
		{
			AudioVideoComponent _component = _alSceneElements[i] as AudioVideoComponent;
			if(_component != null)
			{
				_component.SetShowDelay(_fShowTime);
				// The offset is added after the last element too, so the total exceeds the last
				// end by one offset.
				_fShowTime += _component.GetShowAnimationLength() + _fDelayOffset;
			}
		}	
	}

	/*
	--Incremento del tiempo de hide en base a _fDelayOffset, el tiempo por defecto de arranque es 0 segundos
	@param _bReverse	-->	Determina que el flujo de la escena opuesta sea opuesto a la escena que se intenta mostrar
	*/
	public void AutoSetHideElementsDelay(bool _bReverse)
	{
		// With no elements the hide time stays 0, leaving only the reserve in
		// WaitForDeactivateElements.
		_fHideTime = 0;

		// Reverse hides the last registered element first, mirroring the show order.
		if(_bReverse)
		{
			for(int i = _alSceneElements.Count - 1; i >= 0; i--)
			{
				AudioVideoComponent _component = _alSceneElements[i] as AudioVideoComponent;
				// Unlike the show loop there is no null check here, so a non-AudioVideoComponent
				// entry throws.
				_component.SetHideDelay(_fHideTime);
				_fHideTime += _component.GetHideAnimationLength() + _fDelayOffset;
			}
		}
		else
		{
			for(int i = 0; i < _alSceneElements.Count; i++)
			{
				AudioVideoComponent _component = _alSceneElements[i] as AudioVideoComponent;
				_component.SetHideDelay(_fHideTime);
				_fHideTime += _component.GetHideAnimationLength() + _fDelayOffset;
			}	
		}
	}
	
	/*
	--Mostrar todos los elementos de la escena actual
	*/
	public void ShowAllElements()
	{
		for(int i = 0; i < _alSceneElements.Count; i++)
		{
			AudioVideoComponent _component = _alSceneElements[i] as AudioVideoComponent;
			if(_component != null)
			{
				_component.ShowWithDelay();
			}
		}	
	}

	/*
	--Esconder todos los elementos de la escena actual
	*/
	public void HideAllElements()
	{
		for(int i = 0; i < _alSceneElements.Count; i++)
		{
			AudioVideoComponent _component = _alSceneElements[i] as AudioVideoComponent;
			if(_component != null)
			{
				// Uses the delay set by AutoSetHideElementsDelay; without that call each element
				// keeps whatever delay it already had.
				_component.HideWithDelay();
			}
		}	
	}

	// ---------------SETTERS----------------
	/*
	--Setear el offset del tiempo de entrada de cada elemento de la escena actual
	@param _fOffset	-->	valor en float
	*/
	public void SetElementAnimationOffset(float _fOffset)
	{
		// Only affects delays computed after this call; call it before AutoSetShowElementsDelay
		// and AutoSetHideElementsDelay.
		_fDelayOffset = _fOffset;
	}

	public void SetShowTime(float _fValue)
	{
		_fShowTime = _fValue;
	}
	public void SetHideTime(float _fValue)
	{
		_fHideTime = _fValue;
	}
	
	// ---------------GETTERS----------------
	/*
	--Traer el tiempo de animacion del show de la escena actual
	*/
	public float GetShowTime()
	{
		return _fShowTime;
	}

	/*
	--Traer el tiempo de animacion del hide de la escena actual
	*/
	public float GetHideTime()
	{
		return _fHideTime;
	}

	public virtual void Activate()
	{ 
		this.gameObject.SetActive(true);
	}

	public virtual void Deactivate()
	{ 	
		this.gameObject.SetActive(false);
	}

	public virtual void PlayAnimationClip(Animation _animation, AnimationClip _clip)
	{
		_animation.clip = _clip;
		// Assigning clip then calling Play restarts the animation from the start even if it was
		// playing.
		_animation.Play();
	}

	public virtual void PlayAudioClip(AudioSource _source, AudioClip _clip)
	{
		_source.clip = _clip;
		_source.Play();
	}

	public AppController GetApplicationController()
	{
		return _appController;
	}

	public eScenes GetScene()
	{
		return _eActualScene;
	}

	public eScenes GetParentScene()
	{
		return _eParentScene;
	}

	public void SetReverseAnimation(bool _bReverse)
	{
		_bReverseAnimation = _bReverse;
	}

	public bool IsReverse()
	{
		return _bReverseAnimation;
	}
	public virtual void SetPositions(float x)
	{
		// Moves only the local X and keeps the current Y and Z.
		gameObject.transform.localPosition = new Vector3(x,gameObject.transform.localPosition.y,gameObject.transform.localPosition.z);
	}
}
