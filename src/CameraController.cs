using UnityEngine;

/// <summary>
/// Structure of main variables - all supported cameras
/// </summary>
[System.Serializable]
public class SupportedCameras
{
	[Header("All supported cameras")]
	public GameObject 	_goMainCameraPortrait = null;
	public GameObject 	_goMainCameraLandscape = null;
}

public class CameraController:MonoBehaviour
{
	// all supported cameras in the project - contains camera forms for landscape and portrait
	public SupportedCameras					_cameras;

	// id of the selected camera
	public eCamera							_eCamera;

	// static function references
	private AppController 					_appController;
	private Camera							_camera;

	// camera shake effect
	public Transform 						camTransform;
	public float 							shakeDuration;
	public float							shakeAmount = 0.7f;
	public float 							decreaseFactor = 1.0f;

	public bool								shaketrue;
	private Vector3 						originalPos;
	private float 							originalShakeDuration;
	private float 							pingPong;


	// Use this for initialization
	public void Init( AppController _AppController )
	{
		// get reference to main app script
		_appController 			= _AppController;

		// set default camera
		setDefaultCamera();
	}

	// set default camera - auto selection, portrait or landscape
	private void setDefaultCamera()
	{
	}

	// switch supported cameras 
	public void SwitchCamera()
	{
		// if landscape -> portrait
		if( _eCamera == eCamera._eCameraLadscape)
		{
			// switch to portrait cam
			SetPortrait();	
		}
		// if portrait -> landscape
		else if( _eCamera == eCamera._eCameraPortrait)
		{
			// switch to landscape 
			SetLandscape();
		}
	}
	public void SetPortrait()
	{
	}
	public void SetLandscape()
	{
	}
	public void ActivateCamera(GameObject _goCamera)
	{
		if(_goCamera.activeSelf)
			return;
		
		_goCamera.SetActive(true);
	}
	public void DeactivateCamera(GameObject _goCamera)
	{
		if(!_goCamera.activeSelf)
			return;
		
		_goCamera.SetActive(false);
	}

	// getter function for camera object
	public Camera GetCamera()
	{
		return _camera;
	}

	// Awake method - called before Start
	void Awake()
	{
		// if camTransform is not set then try to use transform attached to this game object
		if (camTransform == null) 
		{
			camTransform = GetComponent (typeof(Transform)) as Transform;
		}
	}

	// Method OnEnable
	void OnEnable()
	{
		// store original position
		originalPos = camTransform.localPosition;
		originalShakeDuration = shakeDuration;

	}

	// Update method
	void Update()
	{
		if(shaketrue)
		{
			// if effect active
			if (shakeDuration > 0)
			{
				pingPong = Mathf.PingPong(Time.time * decreaseFactor*originalShakeDuration*10, 2);

				camTransform.localPosition = Vector3.Lerp(camTransform.localPosition, originalPos + (new Vector3(pingPong-1, 0, 0) * shakeAmount), Time.deltaTime * 3);
				shakeDuration -= Time.deltaTime * decreaseFactor;
			} 
			else 
			{
				// if effect is ended

				// reset values
				shakeDuration = originalShakeDuration;
				camTransform.localPosition = originalPos;
				pingPong = 0;
				shaketrue = false;
			}
		}
	}

	public void ShakeCamera(float _shakeDuration, float _shakeAmount, float _decreaseFactor)
	{
		// set new values
		originalShakeDuration = _shakeDuration;
		shakeDuration = _shakeDuration;
		shakeAmount = _shakeAmount;
		decreaseFactor = _decreaseFactor;
		pingPong = 0;
		shaketrue = true;
	}

}
