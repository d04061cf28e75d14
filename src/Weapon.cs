/*
 * Gives a pickup a random palette color on start, applied to each listed renderer, then runs an
 * overridable setup hook. Picking up restores unit scale and disables the collider. Drop and
 * LyingDownState tip the weapon onto its side about a point half its height up, give it a random
 * heading and shrink it to 0.8, passing the pivot shift between them through baseOffset.
 */
using UnityEngine;
using System.Collections;

public class Weapon : Pickup {
	public float strength = 1f;
	public float reach = 1f;
	public float weight = 1f;
	public float speed = 1f;
	public Color[] colors;
	public Renderer[] renderers;
    [HideInInspector]
    public float precision;
    public string[] namePart1;
    public string[] namePart2;
    public string[] namePart3;
	
	Collider coll;
	Color color;

	Vector3 baseOffset;

	void Awake () {
		this.coll = GetComponent<Collider>();
		SetBaseYOffset();
	}
	
	IEnumerator Start () {
		this.Setup();
		yield return null;
	}
	
	void Setup () {
		if(colors != null && colors.Length > 0) {
			// Integer Random.Range excludes its max, so the index runs from 0 to Length - 1.
			this.color = colors[Random.Range(0, colors.Length)];
			ChangeColor();
		}
		
		OnSetup();
	}
	
	public void PickedUp () {
		Collider collider = GetComponent<Collider>();

		this.transform.localScale = Vector3.one;
		if(collider) collider.enabled = false;
	}

	void SetBaseYOffset () {
	}
	
	public void Drop (bool unparent = true) {
		if(unparent) this.transform.parent = null;
		this.transform.rotation = Quaternion.identity;
		this.coll.enabled = true;

		// Half the collider's height; rotating about a point this far above the pivot tips the
		// weapon over around its middle.
		float height = coll.bounds.extents.y;
		Vector3 rotationOrigin = this.transform.position + Vector3.up * height;
		
		RaycastHit hit;
		if(Physics.Raycast(rotationOrigin, Vector3.down, out hit)) {
			transform.position = hit.point + Vector3.up * (baseOffset.y - height);
			rotationOrigin = this.transform.position + Vector3.up * height;
		}
		
		Vector3 startPos = this.transform.position;
		
		transform.RotateAround(rotationOrigin, Vector3.right, 90);
		transform.RotateAround(rotationOrigin, Vector3.up, Random.Range(0f, 360));
		
		Vector3 diff = this.transform.position - startPos;
		// Keeps the sideways shift the rotation caused, so a shift of (0.3, -0.5, 0.2) with
		// baseOffset.y 0.1 becomes (0.3, 0.1, 0.2).
		diff.y = baseOffset.y;
		baseOffset = diff;
		
		this.transform.localScale = Vector3.one * 0.8f;
	}

	void LyingDownState () {
		this.transform.rotation = Quaternion.identity;
		
		float height = coll.bounds.extents.y;
		Vector3 rotationOrigin = this.transform.position + Vector3.up * height;
		Vector3 endPos = this.transform.position;

		Vector3 offset = this.baseOffset;
		// After tipping about the x axis, the collider's half-depth becomes its resting height
		// above the ground.
		offset.y = coll.bounds.extents.z;
		baseOffset = offset;
		
		transform.RotateAround(rotationOrigin, Vector3.right, 90);
		transform.RotateAround(rotationOrigin, Vector3.up, Random.Range(0f, 360));
		
		this.transform.position = endPos - this.transform.up * height + baseOffset;
		
		this.transform.localScale = Vector3.one * 0.8f;
	}
	
	/// <summary>
	/// Bounces without laying the weapon down first, re-enabling the collider that PickedUp turned
	/// off.
	/// </summary>
	public void BaseBounceInPlace () {
		coll.enabled = true;
		base.BounceInPlace();
	}
	
	public override void BounceInPlace () {
		LyingDownState();
		base.BounceInPlace();
	}

	public void CopyTransformation (Weapon copyThis) {
		this.transform.position = copyThis.transform.position;
		this.transform.rotation = copyThis.transform.rotation;
	}
	
	protected virtual void OnSetup () {
	}
	
	void ChangeColor () {
		foreach(Renderer rend in renderers) {
			rend.material.color = color;
		}
	}
}
