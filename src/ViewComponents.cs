/*
 * Inspector-filled holder for the quick-view tile prefab and its tile container.
 */
using UnityEngine;

[System.Serializable] public class ViewComponents
{
    [Header("Quick View Prefabs")]
    public GameObject _goPrefTile;

    [Header("GameObj Containers")]
    public GameObject _goContainerTiles;
}
