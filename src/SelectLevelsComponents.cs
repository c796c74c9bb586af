/*
 * Serializable group of scene object references that Unity fills in the inspector, including an
 * array of level button objects and a level button prefab.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SelectLevelsComponents
{
    public GameObject _goBtnBack;
    public GameObject _goUnvCenter;
    public GameObject _goContent;
    public GameObject _goBtnLevelPrefab;
    public GameObject _goButtons;
    public GameObject _goLogo;
    public GameObject _goBackground;

    public GameObject[] _goBtnLevels; 
}
