/// <summary>
/// Game modes; undef is 0, so an unset eGameMode field reads undef.
/// </summary>
public enum eGameMode
{
	undef,
	moves,
	block,
	downfall,
	escape,
	time
}
