/*
 * Groups references to scene objects and audio clips so they can be assigned in the Inspector and
 * read by other code; it has no logic of its own, so every field stays null or empty until it is
 * assigned.
 */
using System;
using UnityEngine;

/// <summary>
/// Without this attribute Unity would not serialize this plain class when it is used as a field of
/// a component, and the Inspector would not show its fields.
/// </summary>
[Serializable]
public class SceneGameOverComponents {
	/// <summary>
	/// Header attributes only group fields in the Inspector and have no effect at runtime.
	/// </summary>
	[Header ("Scene Buttons")]
	public GameObject _goBtnLevels;
	public GameObject _goBtnNextOrRestart;
	public GameObject _goBtnRestartOrHome;
	[Header ("Scene Game Objects")]
	public GameObject _goUnvWindow;
	[Header ("Scene Sprites")]
	public GameObject _goSprBtnNextOrRestartButton;
	public GameObject _goSprBtnNextOrRestartParticles;
	public GameObject _goSprBtnNextOrRestart;
	public GameObject _goSprBtnRestartOrHome;
	public GameObject _goSprStar1;
	public GameObject _goSprStar1Bg;
	public GameObject _goSprStar1Clipped;
	public GameObject _goSprStar2;
	public GameObject _goSprStar2Bg;
	public GameObject _goSprStar2Clipped;
	public GameObject _goSprStar3;
	public GameObject _goSprStar3Bg;
	public GameObject _goSprStar3Clipped;
	public GameObject _goSprLabel;

	[Header ("Scene Particle Systems")]
	public GameObject _goPsStar1;
	public GameObject _goPsStar2;
	public GameObject _goPsStar3;
	public GameObject _goPsScore;

	[Header ("Scene Texts")]
	public GameObject _goFntTitle;
	public GameObject _goFntLevel;
	public GameObject _goFntScore;
	public GameObject _goFntScoreLabel;
	public GameObject _goFntBestScore;
	public GameObject _goFntBestScoreLabel;
	public GameObject _goFntMovesCounter;
	public GameObject _goFntScoreBeforeHappy;

	[Header ("Scene Sounds")]
	public AudioClip _auxWin;
	public AudioClip _auxLose;
	public AudioClip _auxScoreCounting;
	public AudioClip _auxScoreFinish;
	public AudioClip _auxHighscore;

	[Header ("Reward Window")]
	public GameObject _goMask;
	public GameObject _goWinWindow;
	public GameObject _goTopLabel;
	public GameObject _goCount;
	public GameObject _goBooster;
	public GameObject _goDesc;

	[Header ("Rate Window")]
	public GameObject _goStoreWindow;
	public GameObject _goStoreBtn;
	public GameObject _goStoreRateWindow;
	public GameObject _goStoreThanksWindow;
	public GameObject _goStoreHeader;
	public GameObject _goStoreText;
	public GameObject _goStoreThanks;
	/// <summary>
	/// Both arrays are sized in the Inspector, and nothing here keeps their lengths in step.
	/// </summary>
	public GameObject[] _goStoreStars;
	public GameObject[] _goStoreStarsRated;
}
