/*
 * Declares two serializable holders of asset references: audio clips for jewel events and
 * GameObjects for a jewel's visual parts. Neither holds logic, so code using them must allow for
 * unassigned, null fields.
 */
using UnityEngine;

[System.Serializable]
public class JewelSounds
{
	/// <summary>
	/// Array fields can hold several clips for one event, or none if left empty.
	/// </summary>
	public AudioClip[] _destroyJewel;
	public AudioClip[] _createBomb;
	public AudioClip[] _bombExplosion;
	public AudioClip _escaperAudio;
	public AudioClip _cageAudio;
	public AudioClip[] _boxAudio;
}

[System.Serializable]
public class JewelComponents
{
	public GameObject _goSprGlass;
	public GameObject _goSprJewel;
	public GameObject _goRopeLevel1;
	public GameObject _goRopeLevel2;
	public GameObject _goRopeLevel3;
	public GameObject _goRopeGlow;
	public GameObject _goBoxLevel1;
	public GameObject _goBoxLevel2;
	public GameObject _goBoxLevel3;
	public GameObject _goCage1a;
	public GameObject _goCage1b;
	public GameObject _goCage2;
	public GameObject _goCage3;
	public GameObject _goBox1;
	public GameObject _goBox2;
	public GameObject _goBox3;
	public GameObject _goPsGlow;
	public GameObject _goGlint;
	public GameObject _goRandomBooster;
}
