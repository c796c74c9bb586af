using UnityEngine;

/// <summary>
/// Placeholder for UI tests; every handler below is still empty.
/// </summary>
public class TestUI : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    #region UI Event
    public void SetTestProperty () {

    }

    public void StartTest () {

    }

    public void StopTest () {

    }

    public void GetTestReport () {

    }
    #endregion
}
