/*
 * Opens and closes a hinged furniture door by animating its local rotation. Interaction toggles it
 * through Open, and a hit closes it unless isLiving is set. The Hitable is enabled only while the
 * door is open, so hits register only then. Each move stops any running animation before
 * OpenRoutine eases from the current angle to the target over half a second. The collider acts as
 * a trigger while the door moves and becomes solid again only when the door ends up closed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Interactable))]
[RequireComponent (typeof (Hitable))]
public class FurnitureDoor : MonoBehaviour {
	bool isOpen;
	Hitable hitable;
	[HideInInspector]
	public bool isLiving;
	[HideInInspector]
	public Direction rotateDirection = Direction.up;

	void Start() {
		GetComponent<Interactable>().OnInteraction += OnInteraction;
		hitable = GetComponent<Hitable>();
		hitable.OnHit += OnHit;
		hitable.enabled = false;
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
			StopAllCoroutines();
			// Closing always returns to angle 0, and this sound plays at lower volume than in
			// Open.
			StartCoroutine(OpenRoutine(GameController.instance.closeCurve, 0));
			AudioHub.instance.Play("furnitureDoorClose", transform.position, 0.2f);
		}
	}

	IEnumerator OpenRoutine(AnimationCurve curve, float endAngle) {
		Vector3 rot = transform.localEulerAngles;
		float startAngle = rot.y;
		if (rotateDirection == Direction.east) {
			startAngle = rot.x;
		}
		// Euler angles come back in the range 0 to 360, so 270 becomes -90 and the lerp to 0 takes
		// the short way.
		if (startAngle > 180) {
			startAngle -= 360;
		}
		float duration = 0.5f;
		float timer = 0f;

		GetComponent<Collider>().isTrigger = true;

		// The clamp keeps the last frame, where the timer passes the duration, evaluating the
		// curve at exactly 1.
		while (timer <= duration) {
			timer += Time.deltaTime;
			float time = Mathf.Clamp01(timer / duration);
			float actualValue = curve.Evaluate(time);

			// The whole local rotation is replaced by the direction vector scaled by the eased
			// angle.
			rot = DirectionHelper.DirToPos(rotateDirection).ToVector3() * Mathf.LerpUnclamped(startAngle, endAngle, actualValue);
			transform.localEulerAngles = rot;
			yield return null;
		}

		if (!isOpen) {
			GetComponent<Collider>().isTrigger = false;
		}
	}

	public void Open() {
		AnimationCurve curve = isOpen ? GameController.instance.closeCurve : GameController.instance.openCurve;
		// Opening turns to -90 for Direction.up and to 90 for any other direction; closing returns
		// to 0.
		float endAngle = isOpen ? 0 : (rotateDirection == Direction.up ? -90 : 90);

		isOpen = !isOpen;
		hitable.enabled = isOpen;

		if (isOpen) {
			AudioHub.instance.Play("furnitureDoorOpen", transform.position);
		} else {
			AudioHub.instance.Play("furnitureDoorClose", transform.position);
		}

		StopAllCoroutines();
		StartCoroutine(OpenRoutine(curve, endAngle));
	}
}
