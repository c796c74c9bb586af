/// <summary>
/// Kind of an editor component. The editor does not use any kind yet.
/// </summary>
public enum eEditorType
{
}
