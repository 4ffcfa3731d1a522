// Stand-in for Neptune's NpComponentManager: hands out the one instance of each Neptune component.
using System;
using System.Collections.Generic;

public static class NpComponentManager
{
	static readonly Dictionary<Type, object> components = new Dictionary<Type, object>();

	public static T GetComponent<T>() where T : class, new()
	{
		object component;
		if (!components.TryGetValue(typeof(T), out component))
		{
			component = new T();
			components[typeof(T)] = component;
		}
		return (T)component;
	}
}
