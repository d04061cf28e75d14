/*
 * Damage direction indicator. Activate records the source position flattened to the ground plane
 * and shows the image. Update fades the image out over three seconds, grows it during the first
 * 0.2 s and rotates it to point at the source relative to the player's facing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HurtDirection : MonoBehaviour
{
	[HideInInspector]
	public Transform player;

	Vector3 targetPos;
	public Image image;
	float activateTime;

	public void Activate (Vector3 targetPos)
	{
		targetPos.y = 0.0f;
		this.targetPos = targetPos;
		gameObject.SetActive (true);
		activateTime = Time.time;
	}

	void Update ()
	{
		Color col = image.color;
		float sinceActivate = Time.time - activateTime;
		// Alpha holds at 0.5 until 2.5 s, then falls linearly to 0 at 3 s.
		col.a = Mathf.Clamp01 (3.0f - sinceActivate) * 0.5f;
		image.color = col;

		if (sinceActivate >= 3.0f) {
			gameObject.SetActive (false);
		}

		// Scale grows from 0.5 to 1.0 over the first 0.2 s.
		float targetScale = Mathf.Clamp01 (sinceActivate * 5.0f) * 0.5f + 0.5f;
		transform.localScale = Vector3.one * targetScale;

		Vector3 toPlayer = player.forward;
		toPlayer.y = 0.0f;

		Vector3 playerPos = player.position;
		playerPos.y = 0.0f;

		Vector3 toDamageSource = targetPos - playerPos;
		float angle = Vector3.Angle (toDamageSource, toPlayer);

		// Left or right
		if (Vector3.Cross (toDamageSource, toPlayer).y < 0.0f) {
			angle = -angle;
		}

		// A source straight ahead gives 0 before this offset, so the image is rotated to -45
		// degrees about z.
		angle -= 45.0f;
		transform.eulerAngles = Vector3.forward * angle;
	}
}
