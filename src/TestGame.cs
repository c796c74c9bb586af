using UnityEngine;

/// <summary>
/// Empty placeholder for game tests; Start and Update do nothing yet.
/// </summary>
public class TestGame : MonoBehaviour
{
    
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
