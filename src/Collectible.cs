/*
 * Moves a picked-up item into the camera's view and animates it away. PickedUp disables its
 * collider, moves it to the HandCamera layer and parents it to the main camera. A coroutine then
 * settles it in front of the view, drifts it up, drops it out of sight, fires OnAnimationOver and
 * destroys it. A static timestamp shared by all instances offsets a pickup made within 0.4 s of
 * the previous one.
 */
using UnityEngine;
using System.Collections;

public class Equipment : SingletonMonoBehaviour<Equipment>
{
	public Transform pickupParticlesPrefab;
}

public class Collectible : MonoBehaviour
{
	public static float lastCollectibleTime = 0;

	public System.Action OnCollidedWithPlayer;
	public System.Action OnAnimationOver;

	public void PickedUp ()
	{
		GetComponent<Collider> ().enabled = false;

		MyExtensions.SetLayerOfChildren (gameObject, LayerMask.NameToLayer ("HandCamera"));

		transform.parent = Camera.main.transform;

		// Calculate if this is one of many pickup animations playing at the same time
		int activeCollectibleAnimations = 0;
		float time = Time.time;
		// There are only two slots: a pickup right after another gets 1, and a third in quick
		// succession also gets 1, not 2.
		if (time < lastCollectibleTime + 0.4f) {
			activeCollectibleAnimations = 1;
		}

		lastCollectibleTime = time;

		StartCoroutine (PickUpAnimationRoutine (activeCollectibleAnimations));
	}

	IEnumerator PickUpAnimationRoutine (int activeCollectibleAnimations)
	{
		Vector3 target = new Vector3 (0.0f, -0.2f, 0.8f);
		// An offset of 1 moves the target to (0, 0, 1.0), so a second pickup sits higher and
		// further away instead of overlapping the first.
		target.z += (0.2f) * activeCollectibleAnimations;
		target.y += (0.2f) * activeCollectibleAnimations;

		float timer = 0.0f;
		float duration = 0.1f;

		while (timer < duration) {
			timer += Time.deltaTime;
			float t = Mathf.Clamp01 (timer / duration);
			transform.localPosition = Vector3.Lerp (transform.localPosition, target, t);
			yield return null;
		}

		timer = 0.0f;
		duration = 0.3f;

		while (timer < duration) {
			timer += Time.deltaTime;
			transform.localPosition += Vector3.up * Time.deltaTime * 0.04f;
			yield return null;
		}

		float jumpSpeed = 3.0f;

		// Speed starts at +3 and drops by 30 per second, so the item rises for about 0.1 s and
		// then falls past y = -1 in camera space.
		while (transform.localPosition.y > -1.0f) {
			jumpSpeed -= Time.deltaTime * 30.0f;
			transform.localPosition += Vector3.up * jumpSpeed * Time.deltaTime;
			yield return null;
		}

		if (OnAnimationOver != null) {
			OnAnimationOver ();
		}

		Destroy (gameObject);
	}

	public void CollidedWithPlayer ()
	{
		if (OnCollidedWithPlayer != null) {
			OnCollidedWithPlayer ();
		}
	}
}
