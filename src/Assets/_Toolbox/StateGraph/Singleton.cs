// Instance unique créée au premier accès ; OnCreate est appelé une fois, après la construction
public class Singleton<T> where T : Singleton<T>, new()
{
	public static T Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new T();
				s_Instance.OnCreate();
			}
			return s_Instance;
		}
	}
	
	protected virtual void OnCreate()
	{
	}
	
	private static T s_Instance = null;
}
