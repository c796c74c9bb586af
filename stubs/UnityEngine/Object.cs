// Stand-in for Unity's engine (UnityEngine): object model (Object, GameObject, Component, Behaviour, Transform). Not Unity's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool _bDead;
		string _sName = "";
		public virtual string name { get => _sName; set => _sName = value; }
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._bDead;
		public static bool operator ==(Object a, Object b)
		{
			bool x = a, y = b;
			return x && y ? ReferenceEquals(a, b) : x == y;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";
		internal Object CloneAsset() { var o = (Object)MemberwiseClone(); o.name = name + "(Clone)"; return o; }

		public static void Destroy(Object o, float t = 0) => StandIn.DestroyLater(o, t);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, false, default, default);
		public static T Instantiate<T>(T original, Transform parent, bool worldSpace = false) where T : Object => (T)Cloner.Clone(original, parent, worldSpace, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, true, position, rotation);
	}

	public class Component : Object
	{
		internal GameObject _go;
		protected Component() { _go = GameObject._pending; }
		public GameObject gameObject => _go;
		public Transform transform => _go?.transform;
		public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }
		public string tag { get => _go.tag; set => _go.tag = value; }
		public T GetComponent<T>() => _go.GetComponent<T>();
		public Component GetComponent(Type t) => _go.GetComponent(t);
		public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponents<T>() => _go.GetComponents<T>();
	}

	public class Behaviour : Component
	{
		internal bool _bEnabled = true;
		public bool enabled
		{
			get => _bEnabled;
			set { if (_bEnabled != value) { _bEnabled = value; EnabledChanged(); } }
		}
		internal virtual void EnabledChanged() { }
		public bool isActiveAndEnabled => _bEnabled && _go != null && _go.activeInHierarchy;
	}

	public sealed class GameObject : Object
	{
		[ThreadStatic] internal static GameObject _pending;
		internal readonly List<Component> _comps = new List<Component>();
		internal bool _bActive = true;
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var prev = _pending;
			_pending = this;
			transform = new Transform();
			_pending = prev;
			_comps.Add(transform);
			StandIn.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public bool activeSelf => _bActive;
		public bool activeInHierarchy => _bActive && !_bDead && (transform._parent == null || transform._parent._go.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (_bActive == value || _bDead) return;
			bool was = activeInHierarchy;
			_bActive = value;
			StandIn.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform)) return transform;
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type q in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (q != null && CanAdd(q) && Find(q) == null) AddComponent(q);
			var prev = _pending;
			_pending = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(t, true); }
			finally { _pending = prev; }
			c._go = this;
			_comps.Add(c);
			Blank.Fill(c);
			if (c is MonoBehaviour mb)
			{
				StandIn.Register(mb);
				if (activeInHierarchy) mb.Wake();
			}
			return c;
		}

		static bool CanAdd(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
			&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
		internal Component Find(Type t) => _comps.FirstOrDefault(c => !c._bDead && t.IsInstanceOfType(c));

		// The blank scene: an object carries what its scripts ask for.
		public Component GetComponent(Type t) => Find(t) ?? (CanAdd(t) && !_bDead ? AddComponent(t) : null);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		/// <summary>
		/// includeInactive is ignored, so inactive children are searched too, while Unity skips
		/// them unless it is true; with no match, the component is added to this object, where
		/// Unity returns null.
		/// </summary>
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var c = Below().Select(g => g.Find(typeof(T))).FirstOrDefault(x => x != null);
			return (T)(object)(c ?? GetComponent(typeof(T)));
		}
		public T[] GetComponents<T>() => _comps.Where(c => !c._bDead && c is T).Cast<T>().ToArray();
		internal IEnumerable<GameObject> Below()
		{
			yield return this;
			foreach (Transform c in transform._children.ToArray())
				foreach (GameObject g in c._go.Below()) yield return g;
		}

		public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (Component c in _comps.ToArray())
					if (c is MonoBehaviour mb && !mb._bDead) any |= StandIn.Send(mb, method, value);
			if (!any && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _pos, _scale = Vector3.one;
		internal Quaternion _rot = Quaternion.identity;

		public Transform parent { get => _parent; set => SetParent(value); }
		public Vector3 localPosition { get => _pos; set => _pos = value; }
		public Vector3 localScale { get => _scale; set => _scale = value; }
		public Quaternion localRotation { get => _rot; set => _rot = value; }
		public Quaternion rotation
		{
			get => _parent == null ? _rot : _parent.rotation * _rot;
			set => _rot = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent == null ? _scale : Vector3.Scale(_parent.lossyScale, _scale);
		public Vector3 position
		{
			get => _parent == null ? _pos : _parent.TransformPoint(_pos);
			set => _pos = _parent == null ? value : _parent.Inv(value, _pos);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _pos + _rot * Vector3.Scale(_scale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 w) => Inv(w, Vector3.zero);
		// World point into local space; an axis with zero scale keeps the value given in keep.
		internal Vector3 Inv(Vector3 w, Vector3 keep)
		{
			Vector3 q = _parent == null ? w : _parent.Inv(w, _pos);
			Vector3 d = Quaternion.Inverse(_rot) * (q - _pos);
			return new Vector3(_scale.x == 0 ? keep.x : d.x / _scale.x, _scale.y == 0 ? keep.y : d.y / _scale.y, _scale.z == 0 ? keep.z : d.z / _scale.z);
		}

		public void Translate(Vector3 t, Space space = Space.Self) => position += space == Space.Self ? rotation * t : t;
		public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return;
			bool was = _go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Link(p);
			if (worldPositionStays)
			{
				rotation = wr;
				position = wp;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_scale = new Vector3(ps.x == 0 ? _scale.x : ws.x / ps.x, ps.y == 0 ? _scale.y : ws.y / ps.y, ps.z == 0 ? _scale.z : ws.z / ps.z);
			}
			StandIn.ActiveChanged(_go, was);
		}
		internal void Link(Transform p)
		{
			_parent?._children.Remove(this);
			_parent = p;
			p?._children.Add(this);
		}

		// The blank scene: missing children are created blank.
		public Transform GetChild(int i)
		{
			while (_children.Count <= i) new GameObject("Child" + _children.Count).transform.SetParent(this, false);
			return _children[i];
		}
		/// <summary>
		/// A path part with no matching child creates a blank child of that name, so this never
		/// returns null, unlike Unity, which returns null for a path it cannot follow.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
				t = t._children.FirstOrDefault(c => c.name == n) ?? Child(t, n);
			return t;
		}
		static Transform Child(Transform p, string n)
		{
			Transform c = new GameObject(n).transform;
			c.SetParent(p, false);
			return c;
		}
	}
}
