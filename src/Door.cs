/*
 * Runs a door that opens on interaction. A plain door swings open, while a locked one spends a key
 * from the collectibles inventory. A one-way doorway gets three plank blockers, and all of them
 * must be gone before the door opens. Opening disables the collider and turns it 90 degrees in a
 * coroutine. Close turns it back to the yaw captured in Start and re-enables the collider at the
 * end. LockByForce sits above both states: it adds a barrier material and particles, and while it
 * is set every interaction is refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Door : Cullable {
	public Interactable interactable;
	bool open = false;
	public Collider coll;
	public bool locked = false;
	private bool lockedByForce = false;
	public Direction direction;
	public RoomSegment parentSegment;
	public Color[] colors;
	public TriggerAnimator triggerAnimator;
	private float closedRot;
	[HideInInspector]
	public Vector3 centerPoint;
	private ParticleSystem forceParticles;
	public AudioSource audioSource;

	private List<GameObject> blockers = new List<GameObject>();

	void Start() {
		interactable.OnInteraction += OnInteraction;
		// The colors array must hold at least one entry, otherwise the random index is out of
		// range.
		coll.GetComponent<Renderer>().material.color = colors[Random.Range(0, colors.Length)];
		// The yaw before any opening, which CloseRoutine uses as its target.
		closedRot = coll.transform.eulerAngles.y;
		centerPoint = coll.bounds.center;

		Direction oneway = parentSegment.doorways[direction].oneway;
		if (oneway != Direction.none) {
			GameObject prefab = Resources.Load<GameObject>("Doors/Plank");

			// The planks sit at heights 0.75, 1.5 and 2.25 above the door. Each is shifted 0.9
			// toward the clockwise neighbour of direction, then pushed half a world cell against
			// oneway and turned to face that way.
			for (int i = 0; i < 3; i++) {
				GameObject newBlocker = Instantiate(prefab);
				Vector3 pos = transform.position + Vector3.up * 0.75f * (i + 1);
				pos += DirectionHelper.DirToPos(DirectionHelper.CW(direction)).ToVector3() * 0.9f;

				Vector3 newForward = -DirectionHelper.DirToPos(oneway).ToVector3();
				pos += newForward * World.halfSize;

				newBlocker.transform.position = pos;
				newBlocker.transform.forward = newForward;
				newBlocker.transform.Rotate(Vector3.forward * Random.Range(-8f, 8f), Space.Self);

				// Parenting keeps the planks with the door. The list lets OnInteraction see
				// whether any plank still exists.
				newBlocker.transform.parent = transform;
				blockers.Add(newBlocker);
			}
		}
	}

	void OnInteraction() {
		// This is checked before the open flag, so a forced lock answers every interaction.
		if (lockedByForce) {
			LockIndication(false);
			MessageUI.instance.ShowMessage("Blocked by a mysterious force");
			return;
		}

		if (open) {
			return;
		}

		if (locked) {
			if (!TryUnlock()) {
				LockIndication();
			}
		} else {
			Direction oneway = parentSegment.doorways[direction].oneway;
			if (oneway != Direction.none) {
				// cleared becomes true as soon as one plank is still alive, because a destroyed
				// Unity object compares equal to null. When that happens the door refuses to open.
				bool cleared = false;
				if (blockers.Count > 0) {
					for (int i = 0; i < blockers.Count; i++) {
						if (blockers[i] != null) {
							cleared = true;
							break;
						}
					}
				}

				if (cleared) {
					RoomSegment currentSegment = GameController.instance.GetPlayerCurrentSegment();
					// Example: the player stands in parentSegment and direction is not oneway, so
					// true != false and the message reads "Blocked from other side".
					if ((currentSegment == parentSegment) != (direction == oneway)) {
						MessageUI.instance.ShowMessage("Blocked from other side");
					} else {
						MessageUI.instance.ShowMessage("Blocked");
					}

					LockIndication(false);
					return;
				}
			}

			AudioHub.instance.PlayOneShot("openDoor", audioSource);
			Open();
		}
	}

	private void LockIndication(bool showMessage = true) {
		if (showMessage) {
			MessageUI.instance.ShowMessage("Locked");
		}

		RoomController.instance.InteractedWithLockedDoor(this);
		triggerAnimator.Trigger("Locked", true);
		AudioHub.instance.PlayOneShot("lockedDoor", audioSource);
	}

	/// <summary>
	/// Needs at least one key. It unlocks, spends the key and opens. Returning false leaves the
	/// caller to show the locked indication.
	/// </summary>
	protected virtual bool TryUnlock() {
		if (CollectiblesInventory.instance.GetNumberOfItems(CollectibleItemType.Key) > 0) {
			locked = false;
			MessageUI.instance.ShowMessage("Unlocked door with key");
			RoomController.instance.UnlockedDoor(this);
			CollectiblesInventory.instance.SubtractItem(CollectibleItemType.Key, 1);
			RoomController.instance.InteractedWithLockedDoor(this);
			Open();
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Setting open blocks further interactions, and disabling the collider lets the player pass
	/// during the swing.
	/// </summary>
	void Open() {
		open = true;
		coll.enabled = false;
		StartCoroutine(OpenRoutine());
		triggerAnimator.Trigger("Open", false);
		RoomController.instance.OpenedDoor(this);
	}

	public void Close() {
		if (open) {
			// Stops a running OpenRoutine so the two coroutines do not both write the rotation.
			StopAllCoroutines();
			StartCoroutine(CloseRoutine());
		}
	}

	IEnumerator OpenRoutine() {
		float startY = coll.transform.eulerAngles.y;
		// The target is relative to the current yaw, not to closedRot.
		float endY = startY + 90;
		float timer = 0f;
		float duration = 0.8f;
		AnimationCurve curve = GameController.instance.openDoorCurve;
		while (timer < duration) {
			timer += Time.deltaTime;
			float time = Mathf.Clamp01(timer / duration);

			Vector3 rot = coll.transform.eulerAngles;
			// LerpUnclamped lets curve values outside 0..1 overshoot the end angle.
			rot.y = Mathf.LerpUnclamped(startY, endY, curve.Evaluate(time));
			coll.transform.eulerAngles = rot;
			yield return null;
		}
	}

	IEnumerator CloseRoutine() {
		open = false;
		float startY = coll.transform.eulerAngles.y;
		float endY = closedRot;
		float timer = 0f;
		float duration = 0.45f;
		AnimationCurve curve = GameController.instance.closeCurve;
		while (timer < duration) {
			timer += Time.deltaTime;
			float time = Mathf.Clamp01(timer / duration);

			Vector3 rot = coll.transform.eulerAngles;
			rot.y = Mathf.LerpUnclamped(startY, endY, curve.Evaluate(time));
			coll.transform.eulerAngles = rot;
			yield return null;
		}

		// The collider becomes solid again only after the swing back has finished.
		coll.enabled = true;
	}

	public void CloseSound() {
		AudioHub.instance.PlayOneShot("closeDoor", audioSource);
	}

	public void LockByForce(bool locked, WorldPos dirIn = null) {
		lockedByForce = locked;
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer r in renderers) {
			// Renderers whose name contains "_nc" keep their materials. Every other renderer keeps
			// only its first material, with barrierMaterial added as a second while locked.
			if (r.name.Contains("_nc")) continue;
			int count = locked ? 2 : 1;
			Material[] mats = new Material[count];
			mats[0] = r.materials[0];
			if (locked) {
				mats[1] = KillRoomController.instance.barrierMaterial;
			}
			r.materials = mats;
		}

		if (locked) {
			forceParticles = Instantiate(KillRoomController.instance.barrierParticlesPrefab);
			forceParticles.transform.position = centerPoint;
			forceParticles.Emit(10);
			forceParticles.Play();
			if (dirIn != null) {
				// dirIn, when given, aims the particles.
				forceParticles.transform.forward = dirIn.ToVector3();
			}
		} else if (forceParticles != null) {
			// Unlocking hands the particle object to DestroyParticlesWhenOver to stop and remove
			// it.
			forceParticles.gameObject.AddComponent<DestroyParticlesWhenOver>().StopAndDestroy();
		}
	}
}
