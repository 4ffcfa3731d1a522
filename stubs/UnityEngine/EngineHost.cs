// Stand-in for the Unity engine: the frame loop that a host drives, and the life cycle of the scene's objects
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static bool s_QuitRequested;
		static bool s_QuitSent;
		static bool s_InFrame;

		// Runs one frame of the given length.
		public static void RunFrame(float deltaSeconds)
		{
			s_InFrame = true;
			try
			{
				// What the host did between frames (a tap) destroyed is gone before this frame starts, as Unity
				// destroys at the end of the frame that the input came in.
				DestroyDue();
				Time.BeginFrame(deltaSeconds);
				Input.BeginFrame();
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
					mb.m_Started = true;
					Message(mb, "Start");
				}
				// FixedUpdate runs exactly once per frame here, whatever deltaSeconds is. No
				// physics step follows it, so no collision or trigger messages are ever sent.
				// Unity runs FixedUpdate on its fixed timestep, zero or several times a frame, and
				// follows each run with physics and its messages.
				ForEachRunning("FixedUpdate");
				Coroutines.Resume(Coroutines.Phase.FixedUpdate);
				ForEachRunning("Update");
				Coroutines.Resume(Coroutines.Phase.Update);
				Animator.StepAll(Time.deltaTime);
				Invokes.Run();
				ForEachRunning("LateUpdate");
				Coroutines.Resume(Coroutines.Phase.EndOfFrame);
				DestroyDue();
				s_Objects.RemoveAll(go => go.m_Destroyed);
				s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			}
			finally
			{
				s_InFrame = false;
			}
			if (s_QuitRequested && !s_QuitSent) SendQuit();
		}

		internal static void RequestQuit()
		{
			s_QuitRequested = true;
			if (!s_InFrame && !s_QuitSent) SendQuit();
		}

		// As a player does on the way out: OnApplicationQuit to every script, then the preferences are written.
		static void SendQuit()
		{
			// Only OnApplicationQuit is sent here, and the scene stays as it is. Unity then goes
			// on to disable and destroy the scene's objects, which sends them OnDisable and
			// OnDestroy.
			s_QuitSent = true;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Message(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// Runs frames until Application.Quit is called or maxFrames ran; returns the count of frames run.
		public static int Run(int maxFrames, float deltaSeconds)
		{
			int count = 0;
			while (!s_QuitRequested && count < maxFrames)
			{
				RunFrame(deltaSeconds);
				count++;
			}
			return count;
		}

		// Destroys every object and clears the engine state, as a new start would (PlayerPrefs are read again from their file).
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_PendingDestroy.Clear();
			Coroutines.Clear();
			Invokes.Clear();
			Animator.Clear();
			s_QuitRequested = s_QuitSent = false;
			Time.Reset();
			Input.Reset();
			Resources.UnloadUnusedAssets();
			PlayerPrefs.Reload();
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed) yield return go;
		}

		internal static void RegisterObject(GameObject go) { s_Objects.Add(go); }

		static void ForEachRunning(string method)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled) Message(mb, method);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.m_GameObject.m_IsAsset) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				if (c.m_GameObject.activeInHierarchy) c.OnActivated();
				return;
			}
			s_Behaviours.Add(mb);
			if (!c.m_GameObject.activeInHierarchy) return;
			mb.m_Awoken = true;
			Message(mb, "Awake");
			if (mb.m_Enabled && !mb.m_Destroyed && !mb.m_OnEnableCalled && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Message(mb, "OnEnable");
			}
		}

		// Makes an object tree built as an asset (a clone being filled) a live part of the scene.
		internal static void Adopt(GameObject root)
		{
			foreach (Transform t in root.m_Transform.GetComponentsInChildren<Transform>(true))
			{
				GameObject go = t.m_GameObject;
				go.m_IsAsset = false;
				s_Objects.Add(go);
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			}
			if (root.activeInHierarchy) Activate(root);
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			if (go.m_IsAsset || go.m_Destroyed) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Activate(go); else Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!go.activeInHierarchy) break;
				if (mb == null)
				{
					if (!c.m_Destroyed) c.OnActivated();
					continue;
				}
				if (mb.m_Destroyed) continue;
				if (!mb.m_Awoken)
				{
					mb.m_Awoken = true;
					Message(mb, "Awake");
				}
				if (mb.m_Enabled && !mb.m_Destroyed && !mb.m_OnEnableCalled && go.activeInHierarchy)
				{
					mb.m_OnEnableCalled = true;
					Message(mb, "OnEnable");
				}
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf && child.m_GameObject.activeInHierarchy) Activate(child.m_GameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Message(mb, "OnDisable");
				}
				Coroutines.StopAll(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_GameObject == null || mb.m_GameObject.m_IsAsset || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Message(mb, "OnEnable");
			}
			else if (!mb.m_Enabled && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Message(mb, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyDue()
		{
			List<KeyValuePair<Object, float>> due = s_PendingDestroy.FindAll(p => p.Value <= Time.time);
			s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.m_ActiveSelf && go.activeInHierarchy && !go.m_IsAsset) Deactivate(go);
				Transform[] tree = go.m_Transform.GetComponentsInChildren<Transform>(true);
				foreach (Transform t in tree)
					foreach (Component c in t.m_GameObject.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Message(mb, "OnDestroy");
				if (go.m_Transform.m_Parent != null)
				{
					go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
					go.m_Transform.m_Parent = null;
				}
				foreach (Transform t in tree)
				{
					foreach (Component c in t.m_GameObject.m_Components) Release(c);
					t.m_GameObject.m_Destroyed = true;
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.m_OnEnableCalled)
				{
					mb.m_OnEnableCalled = false;
					Message(mb, "OnDisable");
				}
				if (mb != null && mb.m_Awoken) Message(mb, "OnDestroy");
				comp.m_GameObject.m_Components.Remove(comp);
				Release(comp);
				return;
			}
			// Only OnDestroy reaches a ScriptableObject here; Unity sends it OnDisable first.
			if (obj is ScriptableObject so) Message(so, "OnDestroy");
			obj.m_Destroyed = true;
		}

		static void Release(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				Invokes.Cancel(mb, null);
			}
		}

		// Calls a message (a method of the object by name, of any access, without or with one argument) and
		// starts a coroutine when the method gives one. Exceptions are logged, as Unity does.
		internal static object Message(Object target, string method)
		{
			return Call(target, method, null, false);
		}

		internal static object Call(Object target, string method, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), method, withArg);
			if (m == null) return null;
			object result = null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				result = m.Invoke(target, ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
				return null;
			}
			if (result is IEnumerator routine && target is MonoBehaviour mb && !withArg)
			{
				Coroutines.Start(mb, routine, method);
			}
			return result;
		}

		internal static bool SendMessageTo(GameObject go, string method, object value)
		{
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), method, value != null);
				if (m == null) continue;
				found = true;
				object result = Call(mb, method, value, value != null);
				if (value != null && result is IEnumerator routine) Coroutines.Start(mb, routine, method);
			}
			return found;
		}

		// The method of the name (with no parameter, or with one when withArg; falling back to the other form).
		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			MethodInfo[] pair;
			if (!s_Methods.TryGetValue((type, name), out pair))
			{
				pair = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						int n = m.GetParameters().Length;
						if (n < 2 && pair[n] == null) pair[n] = m;
					}
				}
				s_Methods[(type, name)] = pair;
			}
			return withArg ? pair[1] ?? pair[0] : pair[0] ?? pair[1];
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
				foreach (Type t in types)
					if (t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) { found = t; break; }
				if (found != null) break;
			}
			s_Types[name] = found;
			return found;
		}
	}
}
