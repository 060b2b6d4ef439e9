// Stand-in for Unity (not the real engine): animations of clips the host adds, with their time
// and wrap mode (nothing is animated).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	// Host: a clip is only its length.
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	// Playing means enabled, as in Unity.
	public class AnimationState
	{
		internal AnimationClip clip;

		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public bool enabled { get; set; }

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		// Time moves on; Once/Default stop at the end (or the start when going back) and rewind,
		// the other modes keep playing with time growing.
		internal void Advance(float dt)
		{
			time += dt * speed;
			if ((wrapMode == WrapMode.Once || wrapMode == WrapMode.Default) && (speed >= 0f ? time >= length : time <= 0f)) {
				enabled = false;
				time = 0f;
			}
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				states.TryGetValue(name, out s);
				return s;
			}
		}

		// Host: adds a clip under a name.
		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState { clip = clip };
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		// Stopping also rewinds.
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) {
				s.enabled = false;
				s.time = 0f;
			}
		}

		// Plays the state from its current time and stops the others (the fade is not modelled).
		public void CrossFade(string animation, float fadeLength)
		{
			foreach (KeyValuePair<string, AnimationState> p in states) {
				if (p.Key != animation && p.Value.enabled)
					Stop(p.Key);
			}
			AnimationState s = this[animation];
			s.enabled = true;
			s.weight = 1f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.time = 0f;
		}

		// Applies the states at their time: nothing to apply here.
		public void Sample()
		{
		}

		internal override void OnCloned(Component original)
		{
			states = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> p in ((Animation)original).states)
				states[p.Key] = p.Value.Copy();
		}

		// Advances the playing states of enabled animations on active objects.
		internal static void Tick(float dt)
		{
			foreach (Object o in FindObjectsOfType(typeof(Animation))) {
				Animation a = (Animation)o;
				if (!a.enabled)
					continue;
				foreach (AnimationState s in a.states.Values) {
					if (s.enabled)
						s.Advance(dt);
				}
			}
		}
	}
}
