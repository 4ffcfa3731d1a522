// Stand-in for Neptune's NpSingleton<T>: the one instance of T, made on first use.
public class NpSingleton<T> where T : class, new()
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = new T();
			return instance;
		}
	}
}
