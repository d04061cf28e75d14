/*
 * Keeps the first instance across scene loads and destroys the GameObject of any later duplicate.
 */
using UnityEngine;

public class SingletonOverScenes<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance;

	protected void Awake ()
	{
		if (instance != null && instance != this) {
			Destroy (gameObject);
			return;
		}
		instance = this as T;
		DontDestroyOnLoad (gameObject);
	}
}
