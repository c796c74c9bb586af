using UnityEngine;

/// <summary>
/// Inspector-assigned references for the main game screen; each field must be set in the scene or
/// lookups on it fail.
/// </summary>
[System.Serializable]
public class SceneGameComponents
{
	public GameObject	_goScene;
	public GameObject	_goGame;
	public GameObject	_goRulesTime;
	public GameObject	_goRulesMoves;
	public GameObject	_goRulesBlocks;
	public GameObject	_goRulesDownfall;
	public GameObject	_goRulesEscape;
	public GameObject	_goModeLblMoves;
	public GameObject	_goModeLblTime;
	public GameObject	_goModeLblBlocksBlocks;
	public GameObject	_goModeLblBlocksMoves;
	public GameObject	_goModeLblDownfallFalls;
	public GameObject	_goModeLblDownfallMoves;
	public GameObject	_goModeLblEscapeEscp;
	public GameObject	_goModeLblEscapelMoves;
	public GameObject	_goScore;
	public GameObject	_goDownfallTarget;
	public GameObject	_goStarBar;
	public GameObject	_goProgressBar;
	public GameObject	_goStarEffect1;
	public GameObject	_goStarEffect2;
	public GameObject	_goStarEffect3;
	public GameObject	_goHappyMoment;
	public GameObject	_goGameTopBar;
	public GameObject	_goWinGoal;
	public GameObject	_goWinRules;
	public GameObject	_goPauseBtn;
	public GameObject	_goMoveLess;
	public GameObject	_goStar1;
	public GameObject	_goGlow1;
	public GameObject	_goStar2;
	public GameObject	_goGlow2;
	public GameObject	_goStar3;
	public GameObject	_goGlow3;
	public GameObject	_goBonusDestroy;
	public GameObject	_goBonusDestroyLabel;
	public GameObject	_goBonusDestroySprite;
	public GameObject	_goBonusMove;
	public GameObject	_goBonusMoveLabel;
	public GameObject	_goBonusMoveSprite;
	public GameObject	_goBonusRandom;
	public GameObject	_goBonusRandomLabel;
	public GameObject	_goBonusRandomSprite;
	public GameObject	_goLevel;
	public GameObject	_goUnvGameArea;
	public GameObject	_goUnvTopArea;
	~SceneGameComponents()
	{
	}
}

/// <summary>
/// Clips for the end-of-game and in-game indicator effects, one per game mode indicator.
/// </summary>
[System.Serializable]
public class IndicatorAnimInfo
{
	public AnimationClip 	_moves;				//Golpe del indicador de Movimientos
	public AnimationClip	_block;				//Explosion de los bloques al terminar la partida en Modo Bloques (son los bloquesq eu se alcanzaron a explotar y no los del total del nivel)
	public AnimationClip	_escape;			//Activacion del mamalon en Modo Escapa!
	public AnimationClip	_downfall;			//Explosion de los skins al terminar la partida en modo Skin Downfall
	public AnimationClip	_time;				//Golpe del indicador de tiempo (puntuacion al final de la partida)
}

/*
--Contenedor de los Clips para las animaciones de sonido del juego
*/
[System.Serializable]
public class SoundGameInfo
{
	public AudioClip	_acBooster;
	public AudioClip	_acDestroyBooster;
	public AudioClip	_acRandomBooster;
	public AudioClip	_acExtraMoveBooster;
	public AudioClip	_acEscaper;
	public AudioClip	_acDownfall;
}
