/*
 * Holds the game's localized strings and returns them for the device language. loadConfig stores a
 * TextConfigData asset, maps Application.systemLanguage to a row index and copies the per-language
 * arrays into _sAllTexts, indexed by [language row, text id]. init repeats the language and table
 * setup, so loadConfig must have supplied the data first. Lookups take a _TEXT_ id. An entry may
 * carry a suffix after '~': getString returns the text before it, and getTextHeight parses the
 * text after it as a float.
 */
using UnityEngine;
using System;
using TMPro;


public class TextConfig : MonoBehaviour {

	//LANGUAGES
	public const int _LANG_SK = 0;
	/// <summary>
	/// Row indices into _sAllTexts. Row i is filled from entry i of each TextConfigData array, so
	/// entry 1 of every array is what an English device shows, entry 3 what a French one shows, and
	/// so on.
	/// </summary>
	public const int _LANG_EN = 1;
	public const int _LANG_DE = 2;
	public const int _LANG_FR = 3;
	public const int _LANG_PT = 4;
	public const int _LANG_ES = 5;
	public const int _LANG_IT = 6;

	/// <summary>
	/// Only bounds the language check in the lookups. The table's row count comes from the asset's
	/// _iTotalSupportLanguages, which must exceed the row chosen, e.g. at least 7 for Italian (row
	/// 6).
	/// </summary>
	private const int _LANG_TOTAL = 7;
	private int _iDeviceLanguage;


	//TEXTS
	public const int _TEXT_RESTART 					= 1;
	public const int _TEXT_INSTRUCTIONS				= 2;
	public const int _TEXT_BACKTOMENU				= 3;
	public const int _TEXT_REALLY_QUIT 				= 4;
	public const int _TEXT_LEVEL 					= 5;
	public const int _TEXT_COMPLETED				= 6;
	public const int _TEXT_SCORE 					= 7;
	public const int _TEXT_TIMES_UP					= 8;
	public const int _TEXT_NO_MORE_MOVES			= 9;
	public const int _TEXT_GAME_OVER				= 10;
	public const int _TEXT_NEW_RECORD				= 11;
	public const int _TEXT_WIN						= 12;
	public const int _TEXT_LOSE						= 13;
	public const int _TEXT_TRY_AGAIN				= 14;
	public const int _TEXT_BEST_SCORE				= 15;
	
	public const int _TEXT_GET						= 16;
	public const int _TEXT_BREAK					= 17;
	public const int _TEXT_BRING					= 18;
	public const int _TEXT_ESCAPE					= 19;
	public const int _TEXT_DOWNFALL					= 20;
	public const int _TEXT_GOALS					= 21;
	public const int _TEXT_POINTS					= 22;
	public const int _TEXT_CATCH					= 23;
	public const int _TEXT_RULES_MOVE				= 24;
	public const int _TEXT_RULES_TIME				= 25;
	public const int _TEXT_RULES_BLOCK				= 26;
	public const int _TEXT_RULES_DOWNFALL			= 27;
	public const int _TEXT_RULES_ESCAPE				= 28;
	public const int _TEXT_RULES					= 29;

	public const int _TEXT_LUCKY_WHEEL				= 30;
	public const int _TEXT_SPIN						= 31;

	public const int _TEXT_NOTIFICATION				= 32;

	public const int _TEXT_EXTRA_MOVE				= 33;
	public const int _TEXT_EXTRA_MOVE_DESC			= 34;
	public const int _TEXT_DESTROY					= 35;
	public const int _TEXT_DESTROY_DESC				= 36;
	public const int _TEXT_BUG_INVASION				= 37;	
	public const int _TEXT_BUG_INVASION_DESC		= 38;

	public const int _TEXT_EXCELLENT 				= 39;
	public const int _TEXT_WELL_DONE 				= 40;
	public const int _TEXT_CONGRATULATIONS 			= 41;
	public const int _TEXT_NICELY_DONE 				= 42;
	public const int _TEXT_EXCEPTIONAL 				= 43;
	public const int _TEXT_STUNNING 				= 44;
	public const int _TEXT_MAGIC_MOMENT 			= 45;
	public const int _TEXT_REWARD 					= 46;

	public const int _TEXT_SELECT_LEVEL				= 47;

	public const int _TEXT_FIRST_SPIN				= 48;

	public const int _TEXT_MOVES = 49;
	public const int _TEXT_PAUSE = 50;

	public const int _TEXT_AIM = 51;
	public const int _TEXT_AIM_DESC = 52;

	public const int _TEXT_CONTROLS = 53;
	public const int _TEXT_CONTROLS_DESC = 54;

	public const int _TEXT_STORE_HEADER 			= 55;
	public const int _TEXT_STORE_TEXT 				= 56;
	public const int _TEXT_STORE_THANKS 			= 57;
	
	/// <summary>
	/// The asset's _iTotoalTexts sets the column count and must be at least 58, or filling column
	/// 57 in initVar throws IndexOutOfRangeException.
	/// </summary>
	public const int _TEXT_TOTAL 					= 58;

	//FIELD
	private bool _bInited;
	/// <summary>
	/// Language rows by text-id columns, built by initVar; null until loadConfig or init has run.
	/// </summary>
	private string[,] _sAllTexts;

	//CONFIGS
	private TextConfigData _configTexts;

	//----------------------------------------------------
	//----------------------------------------------------
	public void init() {
		_bInited = true;
		initDeviceLanguage();
		initVar();
	}

	private void initDeviceLanguage() {
		// Matches on the enum name. Some languages share a row, e.g. Dutch uses the German row,
		// and any language not listed falls back to English.
		switch(Application.systemLanguage.ToString()) {
			case "Slovak":
				_iDeviceLanguage = _LANG_EN;
				break;
			case "English":
				_iDeviceLanguage = _LANG_EN;
				break;
			case "Dutch":
				_iDeviceLanguage = _LANG_DE;
				break;
			case "French":
				_iDeviceLanguage = _LANG_FR;
				break;
			case "German":
				_iDeviceLanguage = _LANG_DE;
				break;
			case "Italian":
				_iDeviceLanguage = _LANG_IT;
				break;
			case "Portuguese":
				_iDeviceLanguage = _LANG_PT;
				break;
			case "Spanish":
				_iDeviceLanguage = _LANG_ES;
				break;
			default:
				_iDeviceLanguage = _LANG_EN;
				break;
		}
	}

	private void initVar() {
		// Each TextConfigData array is read at indices 0 to _iTotalSupportLanguages - 1, so every
		// array needs at least that many entries or the copy throws.
		_sAllTexts = new string[_configTexts._iTotalSupportLanguages, _configTexts._iTotoalTexts];
		for(int i = 0; i < _configTexts._iTotalSupportLanguages; i++) {
			_sAllTexts[i, _TEXT_RESTART] 				= _configTexts._sRestart[i];
			_sAllTexts[i, _TEXT_INSTRUCTIONS] 			= _configTexts._sInstructions[i];
			_sAllTexts[i, _TEXT_BACKTOMENU] 			= _configTexts._sBackToMenu[i];
			_sAllTexts[i, _TEXT_REALLY_QUIT] 			= _configTexts._sReallyQuit[i];
			_sAllTexts[i, _TEXT_LEVEL] 					= _configTexts._sLevel[i];
			_sAllTexts[i, _TEXT_COMPLETED] 				= _configTexts._sCompleted[i];
			_sAllTexts[i, _TEXT_SCORE] 					= _configTexts._sScore[i];
			_sAllTexts[i, _TEXT_TIMES_UP] 				= _configTexts._sTimesup[i];
			_sAllTexts[i, _TEXT_NO_MORE_MOVES] 			= _configTexts._sNoMoreMoves[i];
			_sAllTexts[i, _TEXT_GAME_OVER] 				= _configTexts._sGameOver[i];
			_sAllTexts[i, _TEXT_NEW_RECORD] 			= _configTexts._sNewRecord[i];
			_sAllTexts[i, _TEXT_WIN]					= _configTexts._sWin[i];
			_sAllTexts[i, _TEXT_LOSE]					= _configTexts._sLose[i];
			_sAllTexts[i, _TEXT_TRY_AGAIN]				= _configTexts._sTryAgain[i];
			_sAllTexts[i, _TEXT_BEST_SCORE]				= _configTexts._sBestScore[i];

			_sAllTexts[i, _TEXT_GET] 					= _configTexts._sGet[i];
			_sAllTexts[i, _TEXT_POINTS] 				= _configTexts._sPoints[i];
			_sAllTexts[i, _TEXT_BREAK] 					= _configTexts._sBreak[i];
			_sAllTexts[i, _TEXT_BRING] 					= _configTexts._sBring[i];
			_sAllTexts[i, _TEXT_CATCH] 					= _configTexts._sCatch[i];
			_sAllTexts[i, _TEXT_ESCAPE] 				= _configTexts._sEscape[i];
			_sAllTexts[i, _TEXT_DOWNFALL] 				= _configTexts._sDownfall[i];
			_sAllTexts[i, _TEXT_GOALS] 					= _configTexts._sGoals[i];
			_sAllTexts[i, _TEXT_RULES] 					= _configTexts._sRules[i];
			_sAllTexts[i, _TEXT_RULES_MOVE] 			= _configTexts._sRulesMoves[i];
			_sAllTexts[i, _TEXT_RULES_TIME] 			= _configTexts._sRulesTime[i];
			_sAllTexts[i, _TEXT_RULES_BLOCK]		 	= _configTexts._sRulesBlock[i];
			_sAllTexts[i, _TEXT_RULES_DOWNFALL]		 	= _configTexts._sRulesDownfall[i];
			_sAllTexts[i, _TEXT_RULES_ESCAPE] 			= _configTexts._sRulesEscape[i];

			_sAllTexts[i, _TEXT_LUCKY_WHEEL] 			= _configTexts._sLuckyWheel[i];
			_sAllTexts[i, _TEXT_SPIN] 					= _configTexts._sSpin[i];

			_sAllTexts[i, _TEXT_NOTIFICATION] 			= _configTexts._sNotification[i];

			_sAllTexts[i, _TEXT_EXTRA_MOVE] 			= _configTexts._sExtraMove[i];
			_sAllTexts[i, _TEXT_EXTRA_MOVE_DESC] 		= _configTexts._sExtraMoveDesc[i];
			_sAllTexts[i, _TEXT_DESTROY] 				= _configTexts._sDestroy[i];
			_sAllTexts[i, _TEXT_DESTROY_DESC] 			= _configTexts._sDestroyDesc[i];
			_sAllTexts[i, _TEXT_BUG_INVASION] 			= _configTexts._sBugInvasion[i];
			_sAllTexts[i, _TEXT_BUG_INVASION_DESC] 		= _configTexts._sBugInvasionDesc[i];

			_sAllTexts[i, _TEXT_EXCELLENT] 				= _configTexts._sExcellent[i];
			_sAllTexts[i, _TEXT_WELL_DONE] 				= _configTexts._sWellDone[i];
			_sAllTexts[i, _TEXT_CONGRATULATIONS] 		= _configTexts._sCongratulations[i];
			_sAllTexts[i, _TEXT_NICELY_DONE] 			= _configTexts._sNicelyDone[i];
			_sAllTexts[i, _TEXT_EXCEPTIONAL] 			= _configTexts._sExceptional[i];
			_sAllTexts[i, _TEXT_STUNNING] 				= _configTexts._sStunning[i];
			_sAllTexts[i, _TEXT_MAGIC_MOMENT] 			= _configTexts._sMagicMoment[i];
			_sAllTexts[i, _TEXT_REWARD] 				= _configTexts._sReward[i];

			_sAllTexts[i, _TEXT_SELECT_LEVEL]			= _configTexts._sSelectLevel[i];

			_sAllTexts[i, _TEXT_FIRST_SPIN]				= _configTexts._sFirstSpin[i];

			_sAllTexts[i, _TEXT_MOVES] 					= _configTexts._sMoves[i];
			_sAllTexts[i, _TEXT_PAUSE] 					= _configTexts._sPause[i];

			_sAllTexts[i, _TEXT_AIM] 					= _configTexts._sAim[i];
			_sAllTexts[i, _TEXT_AIM_DESC] 				= _configTexts._sAimDesc[i];

			_sAllTexts[i, _TEXT_CONTROLS]				= _configTexts._sControls[i];
			_sAllTexts[i, _TEXT_CONTROLS_DESC]			= _configTexts._sControlsDesc[i];

			_sAllTexts[i, _TEXT_STORE_HEADER] 			= _configTexts._sStoreHeader[i];
			_sAllTexts[i, _TEXT_STORE_TEXT] 			= _configTexts._sStoreText[i];
			_sAllTexts[i, _TEXT_STORE_THANKS] 			= _configTexts._sStoreThanks[i];
		}
	}

    /// <summary>
    /// Can be called again with another asset; the table is rebuilt from scratch in a fresh array.
    /// </summary>
    public void loadConfig(TextConfigData _dataTexts) {
    	_configTexts = _dataTexts;

		initDeviceLanguage();
		initVar();
    }

	public string getString(int _iTxtIdx) {		
		// "NaN" is the fallback for a language row or text id above the totals and for an empty
		// entry.
		string _sTmp = "NaN";
		
		if(_LANG_TOTAL < _iDeviceLanguage) return _sTmp;
		if(_TEXT_TOTAL < _iTxtIdx) return _sTmp;
		if(_sAllTexts[_iDeviceLanguage, _iTxtIdx].Equals(string.Empty)) return _sTmp;

		_sTmp = _sAllTexts[_iDeviceLanguage, _iTxtIdx];
		// Keeps only the text before the first '~'; e.g. "Score~1.5" returns "Score", and text
		// with no '~' comes back whole.
		string[] _splitStr = _sTmp.Split('~');
		
		return _splitStr[0];
	}

	/// <summary>
	/// Same checks as getString, but returns the stored entry unsplit with its suffix;
	/// getTextHeight relies on this.
	/// </summary>
	public string getFullString(int _iTxtIdx) {		
		string _sTmp = "NaN";
		
		if(_LANG_TOTAL < _iDeviceLanguage) return _sTmp;
		if(_TEXT_TOTAL < _iTxtIdx) return _sTmp;
		if(_sAllTexts[_iDeviceLanguage, _iTxtIdx].Equals(string.Empty)) return _sTmp;

		_sTmp = _sAllTexts[_iDeviceLanguage, _iTxtIdx];
		return _sTmp;
	}

	public float getTextHeight(int _iTmpIdx) {
		float _fHeight = 0f;
		string _sTmpText = this.getFullString(_iTmpIdx);
		if(!_iTmpIdx.Equals("NaN")) {
			// The text after the first '~' is parsed as a float in the current culture's number
			// format, e.g. "Score~1.5" gives 1.5. With no suffix, or when parsing fails, the
			// result is 0, since TryParse sets its out value to 0 on failure.
			string[] _textHeight = _sTmpText.Split('~');
			if(_textHeight.Length > 1)
				float.TryParse(_textHeight[1], out _fHeight);
		}

		return _fHeight;
	}

}
