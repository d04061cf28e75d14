/*
 * Swaps this object for several physics-driven Trash pieces placed around the given transform,
 * then destroys it.
 */
using UnityEngine;

public class SplitableToTrash : MonoBehaviour
{
	public int pieces = 4;

	public void Split (Transform splitTransform, bool trashIsBox)
	{
		Vector3 extents = GetComponent<Collider> ().bounds.extents;
		// Extents are half sizes, so box pieces are half the object on each axis; flat pieces are
		// 0.05 high and a quarter of its depth.
		Vector3 size = trashIsBox ? extents : new Vector3 (extents.x, 0.05f, extents.z * 0.5f);

		for (int i = 0; i < pieces; i++) {
			// The offset also sets each piece's outward push of 2 units per second.
			Vector3 offset = new Vector3 (Random.Range (-extents.x, extents.x), Random.Range (-extents.y, extents.y), Random.Range (-extents.z, extents.z)) * 0.5f;

			GameObject trash = new GameObject ("Trash");
			trash.AddComponent<Trash> ();
			trash.AddComponent<BoxCollider> ().size = size;
			trash.transform.position = splitTransform.position + offset;
			trash.transform.rotation = transform.rotation;
			trash.AddComponent<Rigidbody> ().AddForce (offset.normalized * 2.0f, ForceMode.VelocityChange);
		}

		Destroy (gameObject);
	}
}
