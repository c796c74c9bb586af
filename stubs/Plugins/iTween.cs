// Stand-in for iTween: ValueTo/MoveBy tween over time in a component's Update and call the named onupdate/oncomplete methods by SendMessage. Not the plug-in's code; written from the game's calls.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutSine,
		spring
	}

	public enum LoopType
	{
		none
	}

	private Hashtable _htArgs;
	private bool _bValueTo;
	private bool _bDone;
	private float _fTime, _fDelay, _fElapsed, _fLastEased;

	// Tweens "from" -> "to" (float or Color) and passes the value to "onupdate" each frame.
	public static void ValueTo(GameObject _goTarget, Hashtable _htArgs)
	{
		Launch(_goTarget, _htArgs, true);
	}

	// Moves the object's position by "amount" (Vector3) over the time.
	public static void MoveBy(GameObject _goTarget, Hashtable _htArgs)
	{
		Launch(_goTarget, _htArgs, false);
	}

	public static void Stop(GameObject _goTarget)
	{
		foreach (iTween _tween in _goTarget.GetComponents<iTween>())
		{
			_tween._bDone = true;
			Destroy(_tween);
		}
	}

	private static void Launch(GameObject _goTarget, Hashtable _htArgs, bool _bValueTo)
	{
		iTween _tween = _goTarget.AddComponent<iTween>();
		_tween._htArgs = _htArgs;
		_tween._bValueTo = _bValueTo;
		_tween._fTime = _htArgs.Contains("time") ? Convert.ToSingle(_htArgs["time"]) : 1f;
		_tween._fDelay = _htArgs.Contains("delay") ? Convert.ToSingle(_htArgs["delay"]) : 0f;
	}

	void Update()
	{
		if (_bDone) return;
		_fElapsed += Time.deltaTime;
		if (_fElapsed < _fDelay) return;
		float _fProgress = _fTime > 0f ? Math.Min(1f, (_fElapsed - _fDelay) / _fTime) : 1f;
		float _fEased = Ease(_fProgress);
		if (_bValueTo)
		{
			Send("onupdate", "onupdatetarget", Value(_fEased));
		}
		else
		{
			transform.position += (Vector3)_htArgs["amount"] * (_fEased - _fLastEased);
			_fLastEased = _fEased;
		}
		if (_fProgress >= 1f)
		{
			_bDone = true;
			Send("oncomplete", "oncompletetarget", null);
			Destroy(this);
		}
	}

	private float Ease(float _fT)
	{
		object _oEase = _htArgs["easetype"];
		if (_oEase is EaseType && (EaseType)_oEase == EaseType.spring)
			return 1f - MathF.Cos(_fT * MathF.PI * 2.5f) * MathF.Exp(-6f * _fT);	// overshoots, then settles on 1
		if (_oEase is EaseType && (EaseType)_oEase == EaseType.easeOutSine)
			return MathF.Sin(_fT * MathF.PI * 0.5f);
		return _fT;
	}

	private object Value(float _fEased)
	{
		object _oFrom = _htArgs["from"], _oTo = _htArgs["to"];
		if (_oFrom is Color)
		{
			Color _cFrom = (Color)_oFrom, _cTo = (Color)_oTo;
			return new Color(_cFrom.r + (_cTo.r - _cFrom.r) * _fEased, _cFrom.g + (_cTo.g - _cFrom.g) * _fEased,
				_cFrom.b + (_cTo.b - _cFrom.b) * _fEased, _cFrom.a + (_cTo.a - _cFrom.a) * _fEased);
		}
		float _fFrom = Convert.ToSingle(_oFrom);
		return _fFrom + (Convert.ToSingle(_oTo) - _fFrom) * _fEased;
	}

	// Calls the named method on the given target (default: the tweened object), as iTween does.
	private void Send(string _sMethodKey, string _sTargetKey, object _oValue)
	{
		if (!_htArgs.Contains(_sMethodKey)) return;
		GameObject _goReceiver = _htArgs.Contains(_sTargetKey) ? (GameObject)_htArgs[_sTargetKey] : gameObject;
		_goReceiver.SendMessage((string)_htArgs[_sMethodKey], _oValue, SendMessageOptions.DontRequireReceiver);
	}
}
