/// <summary>
/// Input state of the level editor. The editor does not use any state yet.
/// </summary>
public enum eObjectInputState
{
}
