/// <summary>
/// Camera choices: _eCameraLadscape is 0 and _eCameraPortrait is 1.
/// </summary>
public enum eCamera
{
	_eCameraLadscape,
	_eCameraPortrait
}
