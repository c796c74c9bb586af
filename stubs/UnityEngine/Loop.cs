// Stand-in for Unity's engine (UnityEngine): player loop (StandIn hooks, Time), MonoBehaviour messages and coroutines. Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _bAwake, _bOnEnabled, _bStarted, _bVisible;
		internal readonly List<Coroutine> _routines = new List<Coroutine>();

		internal void Wake()
		{
			if (!_bAwake)
			{
				_bAwake = true;
				StandIn.Message(this, "Awake");
			}
			if (_bEnabled && !_bOnEnabled && !_bDead && _go.activeInHierarchy)
			{
				_bOnEnabled = true;
				StandIn.Message(this, "OnEnable");
			}
		}
		internal void Sleep(bool stopCoroutines)
		{
			if (_bOnEnabled)
			{
				_bOnEnabled = false;
				StandIn.Message(this, "OnDisable");
			}
			if (stopCoroutines) StopAllCoroutines();
		}
		internal override void EnabledChanged()
		{
			if (!_bAwake || !_go.activeInHierarchy) return;
			if (_bEnabled) Wake();
			else Sleep(false);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (_bDead || !_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			_routines.RemoveAll(r => r._bDone);
			_routines.Add(c);
			StandIn._routines.Add(c);
			c.Step();
			return c;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in _routines) c._bDone = true;
			_routines.Clear();
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float _fSeconds;
		public WaitForSeconds(float seconds) { _fSeconds = seconds; }
	}
	/// <summary>
	/// Unlike Unity's, this class does not implement IEnumerator; a coroutine waits on it by
	/// polling keepWaiting each frame.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _f;
		public WaitWhile(Func<bool> predicate) { _f = predicate; }
		public override bool keepWaiting => _f();
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		float _fResumeAt;
		int _iFrame;
		internal bool _bDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			_owner = owner;
			_stack.Push(root);
		}

		// Runs up to the next yield; a yielded IEnumerator runs nested.
		internal void Step()
		{
			while (!_bDone)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					StandIn.LogException(e);
					_bDone = true;
					return;
				}
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0) _bDone = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator n)
				{
					_stack.Push(n);
					continue;
				}
				_wait = y;
				_iFrame = StandIn._iFrame;
				if (y is WaitForSeconds w) _fResumeAt = Time.time + w._fSeconds;
				return;
			}
		}

		internal bool Ready()
		{
			if (StandIn._iFrame <= _iFrame) return false;
			switch (_wait)
			{
				case WaitForSeconds _: return Time.time >= _fResumeAt - 1e-5f;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case Coroutine c: return c._bDone;
				default: return true;
			}
		}
	}

	public static class Time
	{
		internal static double _dTime;
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float time => (float)_dTime;
		public static float timeScale { get; set; } = 1f;
	}

	// The player's handle on the stand-in engine (not a Unity API).
	public static class StandIn
	{
		public static bool QuitRequested;
		// Exceptions thrown inside code the engine called (messages, coroutines), since the last Reset.
		public static readonly List<string> Exceptions = new List<string>();
		internal static int _iFrame, _iEnded;
		internal static bool _bInFrame;
		static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		// The scripts that have OnBecameVisible or OnBecameInvisible, and the camera that sees them.
		internal static readonly List<MonoBehaviour> _watched = new List<MonoBehaviour>();
		static Camera _camera;
		internal static readonly List<Coroutine> _routines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> _destroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		public static IEnumerable<GameObject> AllObjects => _objects.Where(g => !g._bDead).ToList();
		internal static void Register(GameObject g) => _objects.Add(g);
		public static void KeyDown(KeyCode key) => Input._keys.Add(key);

		public static void Frame()
		{
			_iFrame++;
			_bInFrame = true;
			// Every frame lasts exactly 1/60 s scaled by timeScale, while Unity measures deltaTime
			// from the real time the frame took.
			Time.deltaTime = 1f / 60f * Time.timeScale;
			Time._dTime += Time.deltaTime;
			var all = _behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (!mb._bStarted && !mb._bDead && mb.isActiveAndEnabled)
				{
					mb._bStarted = true;
					if (Message(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			// Only Start and Update are sent; this stub never sends FixedUpdate or LateUpdate,
			// which Unity also calls.
			foreach (MonoBehaviour mb in all)
				if (mb._bStarted && !mb._bDead && mb.isActiveAndEnabled) Message(mb, "Update");
			foreach (Coroutine c in _routines.ToArray())
			{
				if (c._bDone) continue;
				if (c._owner._bDead || !c._owner._go.activeInHierarchy) c._bDone = true;
				else if (c.Ready()) c.Step();
			}
			Visibility();
			foreach (var d in _destroys.Where(d => d.at <= Time.time + 1e-5f).ToList())
			{
				_destroys.Remove(d);
				DestroyNow(d.obj);
			}
			Input._keys.Clear();
			_routines.RemoveAll(c => c._bDone);
			_behaviours.RemoveAll(m => m._bDead);
			_watched.RemoveAll(m => m._bDead);
			_objects.RemoveAll(g => g._bDead);
			_bInFrame = false;
			_iEnded++;
		}

		// OnBecameVisible/OnBecameInvisible, to the scripts that have them, as the object's position
		// enters or leaves the main camera's view (or the object is deactivated).
		static void Visibility()
		{
			if (!_camera || !_camera.gameObject.activeInHierarchy) _camera = Camera.main;
			foreach (MonoBehaviour mb in _watched.ToArray())
			{
				if (mb._bDead) continue;
				// Only the transform's position is tested, and any script with these methods is
				// watched; Unity sends them from a Renderer's bounds, to scripts on objects that
				// have a Renderer.
				bool seen = _camera && mb._go.activeInHierarchy && _camera.Sees(mb.transform.position);
				if (seen == mb._bVisible) continue;
				mb._bVisible = seen;
				Message(mb, seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in _objects.Where(g => !g._bDead && g.transform._parent == null).ToList()) DestroyNow(g);
			_objects.Clear();
			_behaviours.Clear();
			_watched.Clear();
			_camera = null;
			_routines.Clear();
			_destroys.Clear();
			Input._keys.Clear();
			Time._dTime = 0;
			Time.timeScale = 1;
			Time.deltaTime = 1f / 60f;
			_iFrame = _iEnded = 0;
			QuitRequested = false;
			Exceptions.Clear();
			PlayerPrefs.Load();
		}

		// Blank media play until the end of the next frame.
		internal static int PlayUntil() => _iEnded + (_bInFrame ? 2 : 1);
		internal static bool Playing(int until) => _iEnded < until;

		internal static void ActiveChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (now && !was) Activate(g);
			else if (!now && was) Deactivate(g);
		}
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g._comps.ToArray())
			{
				if (!g.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb._bDead) mb.Wake();
			}
			foreach (Transform t in g.transform._children.ToArray())
				if (t._go._bActive && g.activeInHierarchy) Activate(t._go);
		}
		static void Deactivate(GameObject g)
		{
			foreach (Component c in g._comps.ToArray())
				if (c is MonoBehaviour mb) mb.Sleep(true);
			foreach (Transform t in g.transform._children.ToArray())
				if (t._go._bActive) Deactivate(t._go);
		}

		internal static void DestroyLater(Object o, float t)
		{
			if (o) _destroys.Add((o, Time.time + t));
		}
		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			switch (o)
			{
				case GameObject g:
					if (g.activeInHierarchy) Deactivate(g);
					Kill(g);
					g.transform.Link(null);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not allowed.");
					break;
				case Component c:
					if (c is MonoBehaviour mb)
					{
						mb.Sleep(true);
						if (mb._bAwake) Message(mb, "OnDestroy");
					}
					c._bDead = true;
					c._go._comps.Remove(c);
					break;
				default:
					o._bDead = true;
					break;
			}
		}
		static void Kill(GameObject g)
		{
			foreach (Component c in g._comps.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb._bAwake) Message(mb, "OnDestroy");
				}
				c._bDead = true;
			}
			g._bDead = true;
			foreach (Transform t in g.transform._children.ToArray()) Kill(t._go);
		}

		static MethodInfo Method(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).LastOrDefault();
			return _methods[(type, name)] = m;
		}
		// Calls a method by name (private ones and base classes' included); one parameter gets value.
		internal static object Invoke(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			ParameterInfo[] p = m.GetParameters();
			object arg = p.Length == 0 ? null : value ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null);
			try { return m.Invoke(mb, p.Length == 0 ? null : new[] { arg }); }
			catch (Exception e)
			{
				LogException(e is TargetInvocationException t ? t.InnerException : e);
				return null;
			}
		}
		internal static object Message(MonoBehaviour mb, string name) => Invoke(mb, name, null);
		internal static void Register(MonoBehaviour mb)
		{
			_behaviours.Add(mb);
			if (Method(mb.GetType(), "OnBecameVisible") != null || Method(mb.GetType(), "OnBecameInvisible") != null) _watched.Add(mb);
		}
		internal static bool Send(MonoBehaviour mb, string name, object value)
		{
			if (Method(mb.GetType(), name) == null) return false;
			if (Invoke(mb, name, value) is IEnumerator e) mb.StartCoroutine(e);
			return true;
		}
		public static void LogException(Exception e)
		{
			Exceptions.Add(e.ToString());
			Console.Error.WriteLine(e);
		}
	}
}
