// Stand-in for Lean Touch: finger events raised by the player's SimulateTap/SimulateSwipe hooks. Not the plug-in's code; written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	public static class LeanTouch
	{
		public static event Action<LeanFinger> OnFingerTap, OnFingerSwipe;

		private static readonly List<LeanFinger> _lFingers = new List<LeanFinger>();

		/// <summary>
		/// Takes no arguments in this stub, while Lean Touch's GetFingers takes flags that leave
		/// out fingers over the GUI.
		/// </summary>
		public static List<LeanFinger> GetFingers()
		{
			return _lFingers;
		}

		public static void SimulateTap(Vector2 _v2ScreenPosition)
		{
			LeanFinger _finger = new LeanFinger { StartScreenPosition = _v2ScreenPosition, ScreenPosition = _v2ScreenPosition };
			Raise(_finger, OnFingerTap);
		}

		public static void SimulateSwipe(Vector2 _v2StartScreenPosition, Vector2 _v2EndScreenPosition)
		{
			LeanFinger _finger = new LeanFinger { StartScreenPosition = _v2StartScreenPosition, ScreenPosition = _v2EndScreenPosition };
			Raise(_finger, OnFingerSwipe);
		}

		private static void Raise(LeanFinger _finger, Action<LeanFinger> _event)
		{
			_lFingers.Add(_finger);
			try
			{
				if (_event != null) _event(_finger);
			}
			finally
			{
				_lFingers.Remove(_finger);
			}
		}
	}

	public class LeanFinger
	{
		public Vector2 ScreenPosition, StartScreenPosition;

		public Vector2 SwipeScreenDelta
		{
			get { return ScreenPosition - StartScreenPosition; }
		}
	}
}
