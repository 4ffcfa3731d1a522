// Stand-in for the Unity engine: Animation, Animator, ParticleSystem and AudioSource. They keep their values and
// show and play nothing; a clip or effect "plays" for its length in game time, so code that waits on it goes on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	[Serializable]
	public sealed class AnimationState
	{
		internal bool m_Playing;
		internal float m_StartTime;
		float m_Time;

		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get { return m_Playing; } set { m_Playing = value; } }
		public float weight { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time
		{
			get { return m_Playing ? m_Time + (Time.time - m_StartTime) * speed : m_Time; }
			set { m_Time = value; m_StartTime = Time.time; }
		}
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}

		internal bool Running(WrapMode fallback)
		{
			if (!m_Playing) return false;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : fallback;
			if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
			if (speed >= 0f ? time < length : time > 0f) return true;
			m_Playing = false;
			return false;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;
		internal bool m_Blank;

		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return m_States.Exists(s => s.Running(wrapMode)); } }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = m_States.Find(s => s.name == name);
				if (state == null && m_Blank && name != null)
				{
					state = new AnimationState(name, new AnimationClip { name = name });
					m_States.Add(state);
				}
				return state;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState(newName, clip));
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public int GetClipCount() { return m_States.Count; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in m_States) s.m_Playing = false;
			state.time = state.speed >= 0f ? 0f : state.length;
			state.m_Playing = true;
			return true;
		}
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Running(wrapMode); }
		public void Stop() { foreach (AnimationState s in m_States) { s.m_Playing = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.m_Playing = false; s.time = 0f; } }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		internal override void OnActivated()
		{
			if (playAutomatically && enabled && m_Clip != null) Play();
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetTrigger(string name) { m_Parameters[name] = true; }
		public void ResetTrigger(string name) { m_Parameters[name] = false; }
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
	}

	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; }
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startRotation { get; set; }
		public float gravityModifier { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float time
		{
			get { return m_Playing ? Math.Min(Time.time - m_StartTime, loop ? float.MaxValue : duration) : 0f; }
			set { m_StartTime = Time.time - value; }
		}
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !m_Paused && !loop && Time.time - m_StartTime >= duration + startLifetime) m_Playing = false;
				return m_Playing && !m_Paused;
			}
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!m_Playing || !m_Paused) m_StartTime = Time.time;
			m_Playing = true;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_Playing = false;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren)
		{
			m_Paused = m_Playing;
			if (withChildren) foreach (ParticleSystem ps in Children()) ps.Pause(false);
		}
		public void Clear() { }
		public void Clear(bool withChildren) { }

		IEnumerable<ParticleSystem> Children()
		{
			foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
				if (ps != this) yield return ps;
		}

		internal override void OnActivated()
		{
			Play(false);
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		float m_StartTime;
		float m_PausedAt = -1f;
		bool m_Playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time
		{
			get { return m_PausedAt >= 0f ? m_PausedAt : m_Playing ? (Time.unscaledTime - m_StartTime) * pitch : 0f; }
			set { m_StartTime = Time.unscaledTime - value; if (m_PausedAt >= 0f) m_PausedAt = value; }
		}
		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && (clip == null || time >= clip.length)) m_Playing = false;
				return m_Playing;
			}
		}

		// Plays from the start, or on from where Pause stopped it.
		public void Play()
		{
			m_StartTime = Time.unscaledTime - (m_PausedAt >= 0f ? m_PausedAt / pitch : 0f);
			m_PausedAt = -1f;
			m_Playing = true;
		}
		public void Stop() { m_Playing = false; m_PausedAt = -1f; }
		public void Pause()
		{
			if (!isPlaying) return;
			m_PausedAt = time;
			m_Playing = false;
		}

		internal override void OnActivated()
		{
			if (playOnAwake && enabled && clip != null) Play();
		}
	}
}
