// Engine stand-in: Unity's AudioClip and AudioSource. No sound is played; the source holds what it was told.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		// Stand-in: a silent clip; nothing reads its length, so it is not kept.
		public static AudioClip Create(string name, float lengthSeconds) => new AudioClip { name = name };
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		float m_Volume = 1f;
		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
		[NonSerialized] bool m_Playing;
		[NonSerialized] int m_TimeSamples;
		// Stand-in read-back: every PlayOneShot, in order.
		[NonSerialized] public readonly List<(AudioClip clip, float volumeScale)> OneShots = new List<(AudioClip, float)>();

		public bool isPlaying => m_Playing;
		public int timeSamples { get => m_TimeSamples; set => m_TimeSamples = value; }
		public void Play() => m_Playing = clip != null;
		public void Stop() { m_Playing = false; m_TimeSamples = 0; }
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
			OneShots.Add((clip, volumeScale));
		}
	}
}
