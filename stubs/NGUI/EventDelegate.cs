// Stand-in for NGUI's EventDelegate: a callback that is either a plain delegate or a method named on a
// target MonoBehaviour, with bound parameters; lists of them are what NGUI's widgets raise.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public UnityEngine.Object obj;
		object mValue;

		public Parameter() { }
		public Parameter(object val) { mValue = val; }

		/// <summary>The value given, or else the object set on it.</summary>
		public object value
		{
			get { return mValue ?? (obj != null ? obj : null); }
			set { mValue = value; }
		}

		internal bool isBound { get { return mValue != null || obj != null; } }
	}

	[SerializeField] MonoBehaviour mTarget;
	MethodInfo mMethod;
	Parameter[] mParameters;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public Parameter[] parameters
	{
		get { return mParameters ?? (mParameters = new Parameter[0]); }
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mMethod = null;
		mParameters = null;
		mTarget = target;
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName) { mMethod = m; break; }
		if (mMethod == null)
		{
			Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType());
			return;
		}
		ParameterInfo[] info = mMethod.GetParameters();
		mParameters = new Parameter[info.Length];
		for (int i = 0; i < info.Length; i++) mParameters[i] = new Parameter();
	}

	/// <summary>Runs the callback. An unbound single parameter takes 'fallback' (a button's value).</summary>
	internal bool Execute(object fallback)
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mMethod == null || mTarget == null) return false;
		object[] args = new object[mParameters.Length];
		ParameterInfo[] info = mMethod.GetParameters();
		for (int i = 0; i < args.Length; i++)
		{
			Parameter p = mParameters[i];
			object v = p != null && p.isBound ? p.value : (args.Length == 1 ? fallback : null);
			args[i] = Coerce(v, info[i].ParameterType);
		}
		mMethod.Invoke(mTarget, args);
		return true;
	}

	static object Coerce(object v, Type t)
	{
		if (v != null && t.IsInstanceOfType(v)) return v;
		if (v is IConvertible && (t.IsPrimitive || t.IsEnum))
			return t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(v)) : Convert.ChangeType(v, t);
		return t.IsValueType ? Activator.CreateInstance(t) : null;
	}

	public static void Execute(List<EventDelegate> list) { Execute(list, null); }

	internal static void Execute(List<EventDelegate> list, object fallback)
	{
		if (list == null) return;
		// Runs every delegate on each call; NGUI's Execute also removes delegates marked oneShot
		// after they run, a flag this class does not have.
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { list.RemoveAt(i); continue; }
			del.Execute(fallback);
			if (i >= list.Count) break;
			if (list[i] == del) i++;
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.mCallback == callback) return d;
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}
}
