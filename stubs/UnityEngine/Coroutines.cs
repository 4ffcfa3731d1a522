// Stand-in for the Unity engine: coroutines, the yield instructions and Invoke, run by the frame loop of EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		// Whether a coroutine that yielded this still waits (checked each frame after Update).
		internal virtual bool KeepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_Frame;
		internal bool m_Done;
	}

	internal static class Coroutines
	{
		internal enum Phase { FixedUpdate, Update, EndOfFrame }

		static readonly List<Coroutine> s_Active = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
			s_Active.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.m_Done) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.m_Routine.Current;
			c.m_Frame = Time.frameCount;
			if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
			else if (y is IEnumerator nested) y = Start(c.m_Owner, nested, null);
			c.m_Wait = y;
			if (y is Coroutine child && child.m_Done) Step(c);
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Active.Remove(c);
			foreach (Coroutine parent in s_Active.ToArray())
				if (!parent.m_Done && parent.m_Wait == c) Step(parent);
		}

		internal static void Resume(Phase phase)
		{
			foreach (Coroutine c in s_Active.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
				{
					Stop(c);
					continue;
				}
				if (Ready(c, phase)) Step(c);
			}
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			object y = c.m_Wait;
			if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			// A coroutine waiting on WaitForFixedUpdate resumes here at most once per frame, in
			// the single FixedUpdate phase that EngineHost runs each frame. Unity instead resumes
			// it after each fixed step, and there may be several fixed steps in a frame or none.
			if (y is WaitForFixedUpdate) return phase == Phase.FixedUpdate && Time.frameCount > c.m_Frame;
			if (phase != Phase.Update) return false;
			if (y is Coroutine child) return child.m_Done;
			if (y is WaitForSeconds) return Time.time >= c.m_WaitUntil && Time.frameCount > c.m_Frame;
			if (y is YieldInstruction yi && yi.KeepWaiting) return false;
			return Time.frameCount > c.m_Frame;
		}

		static void Stop(Coroutine c)
		{
			c.m_Done = true;
			s_Active.Remove(c);
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Active.ToArray())
				if (c.m_Owner == (object)owner && match(c)) Stop(c);
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		internal static void Clear() { s_Active.Clear(); }
	}

	internal static class Invokes
	{
		sealed class Entry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
			public bool cancelled;
		}

		static readonly List<Entry> s_Entries = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
		{
			s_Entries.Add(new Entry { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void Cancel(MonoBehaviour owner, string method)
		{
			foreach (Entry e in s_Entries)
				if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
			s_Entries.RemoveAll(e => e.cancelled);
		}

		internal static bool Has(MonoBehaviour owner, string method)
		{
			return s_Entries.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		internal static void Run()
		{
			foreach (Entry e in s_Entries.ToArray())
			{
				if (e.cancelled || e.time > Time.time) continue;
				if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
				if (e.repeat > 0f) e.time += e.repeat; else e.cancelled = true;
				EngineHost.Message(e.owner, e.method);
			}
			s_Entries.RemoveAll(e => e.cancelled);
		}

		internal static void Clear() { s_Entries.Clear(); }
	}
}
