/// <summary>
/// A singleton that registers itself in Awake.
/// </summary>
public class SingletonPrefab<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
{
	protected virtual void Awake()
	{
		instance = this as T;
	}
}
