using UnityEngine;

/// <summary>
/// The live component of type T, found on first use and found again once the cached one is destroyed.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = Object.FindObjectOfType<T>();
			return instance;
		}
	}
}
