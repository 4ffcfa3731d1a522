// Stand-in for the Unity engine: Animation, Animator, ParticleSystem and AudioSource. They keep their values and
// show and play nothing; a clip or effect "plays" for its length in game time, so code that waits on it goes on; an
// animator with a controller file plays its states and raises their animation events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

	// An animator's controller, read from a plain text file (NAME.controller in the resources folder or a bundle),
	// one state a line, "#" starts a comment line:
	//   STATE WHEN LENGTH [EVENT@TIME ...]
	// WHEN is "-" for the state the animator enters when it is enabled, else [FROM,...>]PARAM,...: the bool parameters
	// or triggers (a bool as !PARAM: its being false) whose turning true (all of them) moves the animator into the state, using up its triggers, from any
	// state or only from the FROM states named; LENGTH is the state's clip length in seconds; each EVENT is the
	// function that the clip's animation event calls at TIME (seconds from the state's start), sent to the animator's
	// object as Unity sends animation events. The first line whose parameters have turned true wins; a state is
	// entered again only once its parameters have been false since.
	public sealed class RuntimeAnimatorController : Object
	{
		internal sealed class State
		{
			internal string name;
			internal string[] from;
			internal string[] when;
			internal float length;
			internal KeyValuePair<string, float>[] events;
		}

		internal readonly List<State> m_States = new List<State>();

		internal static RuntimeAnimatorController Read(string name, byte[] bytes)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController { name = name };
			foreach (string raw in System.Text.Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (t.Length < 3) throw new FormatException(name + ".controller: " + line);
				int arrow = t[1].IndexOf('>');
				c.m_States.Add(new State
				{
					name = t[0],
					from = arrow >= 0 ? t[1].Substring(0, arrow).Split(',') : null,
					when = t[1] == "-" ? new string[0] : t[1].Substring(arrow + 1).Split(','),
					length = float.Parse(t[2], System.Globalization.CultureInfo.InvariantCulture),
					events = t.Skip(3).Select(e => new KeyValuePair<string, float>(e.Substring(0, e.IndexOf('@')),
						float.Parse(e.Substring(e.IndexOf('@') + 1), System.Globalization.CultureInfo.InvariantCulture))).ToArray(),
				});
			}
			return c;
		}
	}

	// Keeps its parameters; with a controller it plays the controller's states on the frame loop (after Update, as
	// the engine does) and raises their animation events.
	public class Animator : Behaviour
	{
		static readonly List<Animator> s_Live = new List<Animator>();

		readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		RuntimeAnimatorController m_Controller;
		[NonSerialized] bool m_Listed;
		[NonSerialized] bool m_Running;
		[NonSerialized] RuntimeAnimatorController.State m_State;
		[NonSerialized] float m_Time;
		[NonSerialized] int m_NextEvent;
		[NonSerialized] HashSet<RuntimeAnimatorController.State> m_Spent = new HashSet<RuntimeAnimatorController.State>();

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		public void SetBool(string name, bool value) { m_Parameters[name] = value; }
		public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_Parameters[name] = value; }
		public int GetInteger(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_Parameters[name] = value; }
		public float GetFloat(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void SetTrigger(string name) { m_Parameters[name] = true; m_Triggers.Add(name); }
		public void ResetTrigger(string name) { m_Parameters[name] = false; }
		// The current state's time in its clip's lengths (1 and past: the clip has played to its end).
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { normalizedTime = m_Running && m_State != null && m_State.length > 0f ? m_Time / m_State.length : 1f };
		}
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			RuntimeAnimatorController.State state = m_Controller != null ? m_Controller.m_States.Find(s => s.name == stateName) : null;
			if (state != null) Enter(state, normalizedTime * state.length);
		}

		internal override void OnActivated()
		{
			if (m_Listed) return;
			m_Listed = true;
			s_Live.Add(this);
		}

		void Enter(RuntimeAnimatorController.State state, float time)
		{
			m_State = state;
			m_Time = time;
			m_NextEvent = 0;
			while (m_NextEvent < state.events.Length && state.events[m_NextEvent].Value < time) m_NextEvent++;
		}

		// One frame of every live animator with a controller: a disabled or inactive one starts again at its entry
		// state when it runs next.
		internal static void StepAll(float deltaTime)
		{
			s_Live.RemoveAll(a => a.m_Destroyed || a.m_GameObject == null || a.m_GameObject.m_Destroyed);
			foreach (Animator a in s_Live.ToArray())
			{
				if (a.m_Controller == null || a.m_Destroyed) continue;
				if (!a.m_Enabled || !a.m_GameObject.activeInHierarchy) { a.m_Running = false; continue; }
				a.Step(deltaTime);
			}
		}

		internal static void Clear() { s_Live.Clear(); }

		void Step(float deltaTime)
		{
			List<RuntimeAnimatorController.State> states = m_Controller.m_States;
			if (!m_Running)
			{
				m_Running = true;
				m_State = null;
				RuntimeAnimatorController.State entry = states.Find(s => s.when.Length == 0);
				if (entry != null) Enter(entry, 0f);
			}
			foreach (RuntimeAnimatorController.State s in states)
			{
				if (s.when.Length == 0) continue;
				if (s.from != null && (m_State == null || Array.IndexOf(s.from, m_State.name) < 0)) continue;
				if (!s.when.All(p => p.StartsWith("!") ? !GetBool(p.Substring(1)) : GetBool(p))) { m_Spent.Remove(s); continue; }
				if (m_Spent.Contains(s)) continue;
				m_Spent.Add(s);
				// A trigger is used up by the transition that it takes.
				foreach (string p in s.when) if (m_Triggers.Remove(p)) { m_Parameters[p] = false; m_Spent.Remove(s); }
				Enter(s, 0f);
				break;
			}
			if (m_State == null) return;
			RuntimeAnimatorController.State playing = m_State;
			m_Time += deltaTime * speed;
			while (m_State == playing && m_Running && m_Enabled && !m_Destroyed && m_NextEvent < playing.events.Length
				&& playing.events[m_NextEvent].Value <= m_Time)
			{
				string function = playing.events[m_NextEvent++].Key;
				if (m_GameObject.activeInHierarchy) m_GameObject.SendMessage(function);
			}
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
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
