// Stand-in for the Unity engine: the Java bridge of Android players. This host has no Java VM, so, as in a player
// for another platform, making a bridge object fails.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw new NotSupportedException("AndroidJavaObject " + className + ": there is no Java VM on this host.");
		}
		protected AndroidJavaObject() { }

		public void Call(string methodName, params object[] args) { throw NoVM(); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { throw NoVM(); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { throw NoVM(); }
		public FieldType Get<FieldType>(string fieldName) { throw NoVM(); }
		public FieldType GetStatic<FieldType>(string fieldName) { throw NoVM(); }
		public void Dispose() { }

		static Exception NoVM() { return new NotSupportedException("There is no Java VM on this host."); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw new NotSupportedException("AndroidJavaClass " + className + ": there is no Java VM on this host.");
		}
	}
}
