/*
 * A Door whose normal unlock always fails; only Unlock opens it and lights its lamps.
 */
using UnityEngine;

public class ElectricLockDoor : Door {
	public Light lampLight;
	public Light lampLight2;
	public Renderer lampRenderer;

	protected override bool TryUnlock() {
		return false;
	}

	public void Unlock() {
		locked = false;
		lampLight.gameObject.SetActive(true);
		lampLight2.gameObject.SetActive(true);
		// The lamp mesh takes the first light's colour.
		lampRenderer.material.color = lampLight.color;
		Debug.Log("unlocked electric door");
	}
}
