/*
 * Base that keeps the latest awakened instance in a static field, then calls OnAwake.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance;

	protected void Awake ()
	{
		instance = this as T;
		OnAwake ();
	}

	protected virtual void OnAwake ()
	{
	}
}
