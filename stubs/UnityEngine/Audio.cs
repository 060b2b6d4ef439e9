// Stand-in for Unity (not the real engine): audio sources that play a clip for its length
// (no sound), and particle systems (a playing flag only).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Host: a clip is its name and length.
	public class AudioClip : Object
	{
		/// <summary>
		/// Here length can be set; in Unity it is read-only and comes from the clip's data.
		/// </summary>
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip current;
		bool playing;
		float end;

		public float volume { get; set; } = 1f;

		// Changing the clip stops the one playing.
		public AudioClip clip
		{
			get { return current; }
			set
			{
				if (!ReferenceEquals(value, current))
					playing = false;
				current = value;
			}
		}

		public bool isPlaying
		{
			get { return playing; }
		}

		// Plays the clip from the start, until its length of game time has passed.
		public void Play()
		{
			playing = current != null;
			if (playing)
				end = Time.time + current.length;
		}

		public void Stop()
		{
			playing = false;
		}

		// Ends the clips whose time is over; a disabled source is held.
		internal static void Tick(float dt)
		{
			foreach (Object o in FindObjectsOfType(typeof(AudioSource))) {
				AudioSource a = (AudioSource)o;
				if (!a.playing)
					continue;
				if (!a.enabled)
					a.end += dt;
				else if (Time.time >= a.end)
					a.playing = false;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				p.isPlaying = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				p.isPlaying = false;
		}

		// Removes the particles: none are modelled.
		public void Clear(bool withChildren = true)
		{
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}
	}
}
