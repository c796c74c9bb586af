// Stand-in for Unity's engine (UnityEngine): the blank scene (serialized fields filled with blanks) and Instantiate's deep copy. Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Fields
	{
		static readonly Dictionary<(Type, bool), FieldInfo[]> _cache = new Dictionary<(Type, bool), FieldInfo[]>();
		static readonly Type[] _stop = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

		// Instance fields up to the engine's base classes; serialized: public or [SerializeField], not [NonSerialized].
		internal static FieldInfo[] Of(Type type, bool serialized)
		{
			if (_cache.TryGetValue((type, serialized), out FieldInfo[] r)) return r;
			var l = new List<FieldInfo>();
			for (Type t = type; t != null && !_stop.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!serialized || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						l.Add(f);
			return _cache[(type, serialized)] = l.ToArray();
		}
		internal static bool IsPlainSerializable(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
			&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
	}

	static class Blank
	{
		[ThreadStatic] static int _iDepth;

		internal static void Fill(Component c)
		{
			if (_iDepth > 4) return;
			_iDepth++;
			try { Fill(c, c, new HashSet<Type>()); }
			finally { _iDepth--; }
		}

		static void Fill(object o, Component owner, HashSet<Type> open)
		{
			if (!open.Add(o.GetType())) return;
			foreach (FieldInfo f in Fields.Of(o.GetType(), true))
			{
				object v = f.GetValue(o);
				if (v != null)
				{
					if (Fields.IsPlainSerializable(v.GetType())) Fill(v, owner, open);
					continue;
				}
				v = For(f.FieldType, f.Name, owner, open);
				if (v != null) f.SetValue(o, v);
			}
			open.Remove(o.GetType());
		}

		static object For(Type t, string name, Component owner, HashSet<Type> open)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			// A null GameObject field gets a new child of the owner named after the field, and a
			// null engine component field gets that component on such a child; in Unity an
			// unassigned reference stays null.
			if (t == typeof(GameObject)) return owner == null ? null : Child(owner, name);
			if (typeof(Component).IsAssignableFrom(t))
				return owner != null && t.Assembly == typeof(Object).Assembly && !t.IsAbstract ? Child(owner, name).AddComponent(t) : null;
			// A null asset field gets a new instance named after the field here, whereas Unity
			// leaves it null.
			if (typeof(Object).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				var a = (Object)Activator.CreateInstance(t, true);
				a.name = name;
				Fill(a, null, open);
				return a;
			}
			if (Fields.IsPlainSerializable(t) && !t.IsAbstract && !open.Contains(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object o = Activator.CreateInstance(t, true);
				Fill(o, owner, open);
				return o;
			}
			return null;
		}

		static GameObject Child(Component owner, string name)
		{
			var g = new GameObject(name);
			g.transform.SetParent(owner.transform, false);
			return g;
		}
	}

	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays, bool pose, Vector3 pos, Quaternion rot)
		{
			if (!(original is GameObject) && !(original is Component)) return original.CloneAsset();
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject dst = Copy(src, map, pairs);
			dst.name = src.name + "(Clone)";
			foreach (var (s, d) in pairs)
				foreach (FieldInfo f in Fields.Of(s.GetType(), false))
					f.SetValue(d, Map(f.GetValue(s), map));
			Transform st = src.transform, dt = dst.transform;
			Vector3 wp = pose ? pos : st.position;
			Quaternion wr = pose ? rot : st.rotation;
			if (parent == null)
			{
				dt._pos = wp;
				dt._rot = wr;
				if (!pose) dt._scale = st.lossyScale;
			}
			else
			{
				dt.Link(parent);
				// The local scale stays as copied, whereas Unity, keeping the world pose under a
				// parent, also changes the scale to keep the world scale.
				if (pose || worldStays)
				{
					dt.rotation = wr;
					dt.position = wp;
				}
			}
			if (dst.activeInHierarchy) StandIn.Activate(dst);
			return (Object)map[original];
		}

		static GameObject Copy(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var d = new GameObject(s.name) { tag = s.tag };
			d._bActive = s._bActive;
			Transform st = s.transform, dt = d.transform;
			dt._pos = st._pos;
			dt._rot = st._rot;
			dt._scale = st._scale;
			map[s] = d;
			map[st] = dt;
			foreach (Component c in s._comps)
			{
				if (c is Transform || c._bDead) continue;
				var prev = GameObject._pending;
				GameObject._pending = d;
				Component n;
				try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
				finally { GameObject._pending = prev; }
				n._go = d;
				d._comps.Add(n);
				if (c is Behaviour b) ((Behaviour)n)._bEnabled = b._bEnabled;
				if (n is MonoBehaviour mb) StandIn.Register(mb);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform t in st._children.ToArray())
				if (!t._go._bDead) Copy(t._go, map, pairs).transform.Link(dt);
			return d;
		}

		// References into the copied hierarchy are remapped; serializable objects, arrays and lists are copied.
		static object Map(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (map.TryGetValue(v, out object m)) return m;
			Type t = v.GetType();
			if (v is Object || v is string || t.IsValueType || v is Delegate) return v;
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				map[v] = b;
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || et == typeof(string)) return b;
				int[] dims = Enumerable.Range(0, a.Rank).Select(a.GetLength).ToArray();
				int[] idx = new int[a.Rank];
				for (int k = 0; k < a.Length; k++)
				{
					for (int r = a.Rank - 1, q = k; r >= 0; r--) { idx[r] = q % dims[r]; q /= dims[r]; }
					b.SetValue(Map(a.GetValue(idx), map), idx);
				}
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object x in (IList)v) l.Add(Map(x, map));
				return l;
			}
			if (Fields.IsPlainSerializable(t))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				foreach (FieldInfo f in Fields.Of(t, false)) f.SetValue(n, Map(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}
}
