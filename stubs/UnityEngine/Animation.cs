// Engine stand-in: Unity's AnimationClip and Animator. Nothing is animated; the animator holds its parameters and the state last played.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AnimationClip : Object {
		// Stand-in: settable, as there is no imported animation to take it from.
		public float length { get; set; }
	}

	public class Animator : Behaviour {
		[NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		[NonSerialized] readonly HashSet<string> m_Triggers = new HashSet<string>();

		// Stand-in read-back: the state named in the last Play.
		public string CurrentState { get; private set; }

		public void Play(string stateName) { CurrentState = stateName; m_Triggers.Clear(); }
		public void SetBool(string name, bool value) => m_Bools[name] = value;
		// A trigger reads as true until the next Play.
		public bool GetBool(string name) => m_Triggers.Contains(name) || (m_Bools.TryGetValue(name, out bool b) && b);
		public void SetTrigger(string name) => m_Triggers.Add(name);
	}
}
