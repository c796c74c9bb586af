/*
 * ScriptableObject asset that supplies TextConfig's localized strings: each string[] holds one
 * text, one entry per language row, and TextConfig.loadConfig copies them all into its table.
 */
using UnityEngine;

public class TextConfigData : ScriptableObject {

	/// <summary>
	/// Row count of TextConfig's table; each array below needs at least this many entries.
	/// </summary>
	public int _iTotalSupportLanguages;

	/// <summary>
	/// Column count of TextConfig's table; must be at least 58 to hold every text id.
	/// </summary>
	public int _iTotoalTexts;
	
	public string _SK;
	
	public string _EN;
	
	public string _DE;
	
	public string _FR;
	
	public string _PT;

	public string _ES;

	public string _IT;

	/// <summary>
	/// Entry i is the text for language row i, e.g. _sRestart[3] is shown on a French device.
	/// </summary>
	public string[] _sRestart;
	public string[] _sInstructions;

	public string[] _sAim;
	/// <summary>
	/// TextArea makes these fields multi-line boxes in the inspector, for the longer description
	/// texts.
	/// </summary>
	[TextArea]
	public string[] _sAimDesc;

	public string[] _sControls;
	[TextArea]
	public string[] _sControlsDesc;

	public string[] _sReallyQuit;
	public string[] _sLevel;
	public string[] _sCompleted;
	public string[] _sScore;
	public string[] _sTimesup;
	public string[] _sNoMoreMoves;
	public string[] _sGameOver;
	public string[] _sNewRecord;
	public string[] _sWin;
	public string[] _sLose;
	public string[] _sTryAgain;
	public string[] _sBestScore;

	public string[] _sGet;
	public string[] _sBreak;
	public string[] _sBring;
	public string[] _sEscape;
	public string[] _sDownfall;
	public string[] _sGoals;
	public string[] _sPoints;
	public string[] _sCatch;

	public string[] _sRules;
	public string[] _sRulesMoves;
	public string[] _sRulesTime;
	public string[] _sRulesBlock;
	public string[] _sRulesDownfall;
	public string[] _sRulesEscape;

	public string[] _sLuckyWheel;
	public string[] _sSpin;

	[TextArea]
	public string[] _sNotification;

	public string[] _sExtraMove;
	[TextArea]
	public string[] _sExtraMoveDesc;
	public string[] _sDestroy;
	[TextArea]
	public string[] _sDestroyDesc;
	public string[] _sBugInvasion;
	[TextArea]
	public string[] _sBugInvasionDesc;

	public string[] _sExcellent;
	public string[] _sWellDone;
	public string[] _sCongratulations;
	public string[] _sNicelyDone;
	public string[] _sExceptional;
	public string[] _sStunning;
	public string[] _sMagicMoment;
	public string[] _sReward;

	public string[] _sSelectLevel;

	[TextArea]
	public string[] _sFirstSpin;

	public string[] _sMoves;
	public string[] _sPause;

	public string[] _sBackToMenu;

	/// <summary>
	/// Header only groups the following fields under a Store heading in the inspector.
	/// </summary>
	[Header("Store")]
	public string[] _sStoreHeader;
	public string[] _sStoreText;
	public string[] _sStoreThanks;
	
}
