// Stand-in for Unity's engine (UnityEngine): media (Animation, clips, AudioSource, ParticleSystem, renderers, Material). Nothing is drawn or heard; blank media have zero length. Not Unity's code; written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length => 0;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float length => clip ? clip.length : 0;
	}

	// Play of any name works; playing lasts until the next frame ends.
	public sealed class Animation : Behaviour
	{
		public AnimationClip clip { get; set; } = new AnimationClip { name = "clip" };
		readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		string _sPlaying;
		int _iUntil;

		public bool isPlaying => _sPlaying != null && StandIn.Playing(_iUntil);
		public bool IsPlaying(string name) => isPlaying && _sPlaying == name;
		public bool Play() => clip ? Play(clip.name) : false;
		public bool Play(string name)
		{
			if (name == null) return false;
			_sPlaying = this[name].name;
			_iUntil = StandIn.PlayUntil();
			return true;
		}
		public void Stop() => _sPlaying = null;
		/// <summary>
		/// Any name gets a state, made on first use with a blank clip of that name, whereas Unity's
		/// indexer gives null for a name it has no state for.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!_states.TryGetValue(name, out AnimationState s))
					_states[name] = s = new AnimationState { name = name, clip = clip && clip.name == name ? clip : new AnimationClip { name = name } };
				return s;
			}
		}
		public AnimationClip GetClip(string name) => this[name].clip;
	}

	public class AudioClip : Object
	{
		public float length => 0;
	}

	// A looping source plays until stopped; any other until the next frame ends.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		bool _bPlaying;
		int _iUntil;
		public bool isPlaying => _bPlaying && (loop || StandIn.Playing(_iUntil));
		public void Play()
		{
			_bPlaying = true;
			_iUntil = StandIn.PlayUntil();
		}
		public void Stop() => _bPlaying = false;
	}

	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}
		public float emissionRate { get; set; } = 10;
		public Color startColor { get; set; } = Color.white;
		bool _bPlaying;
		int _iUntil;
		public bool isPlaying => _bPlaying && StandIn.Playing(_iUntil);
		public void Play(bool withChildren = true)
		{
			_bPlaying = true;
			_iUntil = StandIn.PlayUntil();
		}
		public void Stop(bool withChildren = true) => _bPlaying = false;
		/// <summary>
		/// Clear does nothing in this stub, and withChildren is ignored here and in Play and Stop;
		/// in Unity, Clear removes the live particles.
		/// </summary>
		public void Clear(bool withChildren = true) { }
	}

	public class Material : Object
	{
		/// <summary>
		/// This empty body drops the offset; Unity sets the named texture's offset on the material.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 offset) { }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material { name = "material" };
		public bool receiveShadows { get; set; }
		public bool useLightProbes { get; set; }
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		Vector3[] _positions = new Vector3[0];
		public void SetWidth(float start, float end) { }
		public void SetVertexCount(int count) => System.Array.Resize(ref _positions, count);
		public void SetPosition(int index, Vector3 position) => _positions[index] = position;
	}
	public class TrailRenderer : Renderer
	{
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
