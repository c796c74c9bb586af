// Stand-in for Spine (spine-unity): a skeleton animation whose state keeps its animation queue; nothing is drawn. Not the plug-in's code; written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public delegate void TrackEntryDelegate(TrackEntry _trackEntry);

	public class TrackEntry
	{
		internal string _sAnimationName;
		internal bool _bLoop, _bCompleted;
		public event TrackEntryDelegate Complete;

		internal void complete()
		{
			_bCompleted = true;
			if (Complete != null) Complete(this);
		}
	}

	// One track (the game uses track 0). Blank animations have zero length: a non-looping entry, or a
	// looping one with an entry queued after it, completes on the next update.
	public class AnimationState
	{
		private TrackEntry _current;
		private readonly Queue<TrackEntry> _qNext = new Queue<TrackEntry>();

		public TrackEntry SetAnimation(int _iTrackIndex, string _sAnimationName, bool _bLoop)
		{
			_qNext.Clear();
			_current = new TrackEntry { _sAnimationName = _sAnimationName, _bLoop = _bLoop };
			return _current;
		}

		public TrackEntry AddAnimation(int _iTrackIndex, string _sAnimationName, bool _bLoop, float _fDelay)
		{
			TrackEntry _entry = new TrackEntry { _sAnimationName = _sAnimationName, _bLoop = _bLoop };
			if (_current == null) _current = _entry;
			else _qNext.Enqueue(_entry);
			return _entry;
		}

		internal void Update()
		{
			if (_current == null || _current._bCompleted || (_current._bLoop && _qNext.Count == 0)) return;
			TrackEntry _done = _current;
			if (_qNext.Count > 0) _current = _qNext.Dequeue();
			_done.complete();
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		private Spine.AnimationState _state;

		public Spine.AnimationState state
		{
			get { return _state ?? (_state = new Spine.AnimationState()); }
		}

		void Update()
		{
			state.Update();
		}
	}
}
