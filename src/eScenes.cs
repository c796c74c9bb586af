/// <summary>
/// Scene ids. Scene._eActualScene/_eParentScene store them, so the order stays fixed.
/// </summary>
public enum eScenes
{
	_eSceneEmpty,
	_eSceneMenu,
	_eSceneSelectLevel,
	_eSceneGame,
	_eSceneGamePause,
	_eSceneGameOver,
	_eSceneInstruction,
	_eSceneAbout,
	_eSceneLevel,
	_eSceneLuckyWheel
}
