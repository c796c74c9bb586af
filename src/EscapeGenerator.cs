using UnityEngine;

public class EscapeGenerator : MonoBehaviour {

	public GameObject 	_goVirBg;
	public GameObject 	_goVirFg;

	public int			_iX;
	public int			_iY;

	private bool		_bIsActive;
	/// <summary>
	/// These values are added every frame, so the rotation speed depends on the frame rate. The two
	/// layers turn in opposite directions.
	/// </summary>
	private Vector3 	_v3Left 		= new Vector3(0,0,4);
	private Vector3 	_v3Right 		= new Vector3(0,0,-5.5f);
	private bool		_bTestedToAdd;

    // Use this for initialization
    private void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (_bIsActive) {
			rotate();
		}
	}

	//sets an object active that can be show
	public void activateEscapeGenerator(int _ix, int _iy) {		
		_iX 		= _ix;
		_iY 		= _iy;
		_bIsActive	= true;
	}
	
	//lets rotating
	private void rotate() {
		_goVirBg.transform.eulerAngles += _v3Left;
		_goVirFg.transform.eulerAngles += _v3Right;
    }

	//check if this object now counted
	public void setTested(bool _bTested = true) {
		_bTestedToAdd = _bTested;
    }

	//get bool
	public bool isTested() {
		return _bTestedToAdd;
    }

	//reset tested boolean
	public void resetTested() {
		this.setTested(false);
    }
	
}
