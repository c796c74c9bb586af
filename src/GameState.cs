/// <summary>
/// Game states; init is 0, the value an unset GameState field holds.
/// </summary>
public enum GameState
{
	init,
	play,
	pause,
	happy,
	win,
	lose
}
