/*
 * Slides a drawer along its local z axis. Interacting toggles it between its starting position and
 * one unit further out. Hitable is enabled only while the drawer is open, so a hit closes it
 * unless isLiving is set. Both directions run through one coroutine, which makes the collider a
 * trigger for the move and makes it solid again only if the drawer ended closed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Hitable))]
[RequireComponent (typeof (Interactable))]
public class FurnitureDrawer : MonoBehaviour {
	bool isOpen;
	Hitable hitable;
	[HideInInspector]
	public bool isLiving;
	Vector3 defaultPos;
	[HideInInspector]
	public Direction rotateDirection = Direction.up;

	void Start() {
		GetComponent<Interactable>().OnInteraction += OnInteraction;
		hitable = GetComponent<Hitable>();
		hitable.OnHit += OnHit;
		// Disabled at start because the drawer begins closed.
		hitable.enabled = false;
		defaultPos = transform.localPosition;
	}

	private void OnInteraction() {
		Open();
	}

	private Hitable.HitResult OnHit(HitData hitData) {
		if (!isLiving) {
			Close();
		}

		return Hitable.HitResult.Default;
	}

	public void Close() {
		if (isOpen) {
			isOpen = false;
			hitable.enabled = false;
			// Stopping the running move lets the close start from wherever the drawer currently
			// is.
			StopAllCoroutines();
			StartCoroutine(OpenRoutine(GameController.instance.closeDrawerCurve, defaultPos.z));
		}
	}

	IEnumerator OpenRoutine(AnimationCurve curve, float endPos) {
		Vector3 pos = transform.localPosition;
		float startPos = pos.z;
		float duration = 0.4f;
		float timer = 0f;

		GetComponent<Collider>().isTrigger = true;

		while (timer <= duration) {
			timer += Time.deltaTime;
			float time = Mathf.Clamp01(timer / duration);
			float actualValue = curve.Evaluate(time);

			pos.z = Mathf.LerpUnclamped(startPos, endPos, actualValue);
			transform.localPosition = pos;
			yield return null;
		}

		if (!isOpen) {
			GetComponent<Collider>().isTrigger = false;
		}
	}

	public void Open() {
		// Curve and target are chosen from the state before toggling. Example: with defaultPos.z
		// 0, a closed drawer heads to 1 and an open one heads back to 0.
		AnimationCurve curve = isOpen ? GameController.instance.closeDrawerCurve : GameController.instance.openDrawerCurve;
		float endPos = isOpen ? defaultPos.z : defaultPos.z + 1;

		isOpen = !isOpen;
		hitable.enabled = isOpen;

		AudioHub.instance.Play(isOpen ? "furnitureDrawerOpen" : "furnitureDrawerClose", transform.position);

		StopAllCoroutines();
		StartCoroutine(OpenRoutine(curve, endPos));
	}
}
