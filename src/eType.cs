/// <summary>
/// Kind of a quick-view component. TILE is 0, the value of a freshly added component.
/// </summary>
public enum eType
{
	TILE = 0
}
