/*
 * Shows an integer in a UI text, can hide itself when the value is zero, and gives an icon a short
 * upward bounce each time the value is set while the object is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Counter : MonoBehaviour
{
	public Text text;
	public bool invisibleIfZero;
	public Transform icon;
	/// <summary>
	/// Captured once in Awake. Each bounce is offset from this resting point, so repeated bounces
	/// never drift.
	/// </summary>
	private Vector3 iconBasePosition;
	private void Awake()
	{
		if (icon != null)
		{
			iconBasePosition = icon.localPosition;
		}
	}
	public void Set(int count)
	{
		if (invisibleIfZero)
		{
			gameObject.SetActive(count != 0);
		}
		if (text != null)
		{
			text.text = count.ToString();
		}
		if (icon != null && gameObject.activeInHierarchy)
		{
			// Cancels any unfinished bounce so that only one routine moves the icon at a time.
			StopAllCoroutines();
			StartCoroutine(AnimateIconRoutine());
		}
	}
	private IEnumerator AnimateIconRoutine()
	{
		float timer = 0f;
		float duration = 0.6f;
		while (timer < duration)
		{
			timer += Time.deltaTime;
			float t = Mathf.Clamp01(timer / duration);
			// Lift is the curve value at t times 20 units, so a curve peak of 1 raises the icon by
			// 20.
			icon.localPosition = iconBasePosition + Vector3.up * SingletonMonoBehaviour<CollectiblesInventory>.instance.iconJump.Evaluate(t) * 20f;
			yield return null;
		}
	}
}
