using UnityEngine;

public static class Util
{
	/// <summary>
	/// Scenes log every show and hide, so logging stays off unless this is set.
	/// </summary>
	public static bool _bLogEnabled = false;

	public static void WriteLog(string _sClass, string _sMethod, string _sMessage)
	{
		if (_bLogEnabled)
			Debug.Log(_sClass + " " + _sMethod + ": " + _sMessage);
	}
}
