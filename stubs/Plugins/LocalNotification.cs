// Stand-in for the LocalNotification plug-in (Android local notifications): prints what it would schedule. Not the plug-in's code; written from the game's calls.
using UnityEngine;

public static class LocalNotification
{
	public enum NotificationExecuteMode
	{
		ExactAndAllowWhileIdle
	}

	public static void SendNotification(int _iId, long _lDelaySeconds, string _sTitle, string _sMessage, Color32 _cBgColor, bool _bSound, bool _bVibrate, bool _bLights, string _sBigIcon, NotificationExecuteMode _eExecuteMode)
	{
		System.Console.WriteLine("LocalNotification: " + _sTitle + " in " + _lDelaySeconds + "s");
	}
}
