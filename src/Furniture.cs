/*
 * Places and colours a piece of furniture. Start shifts it by meshOffset, optionally gives it a
 * random yaw, and pushes it forward by distanceFromWall. It then waits until the end of the frame
 * to run Recolor and Init. Recolor sets baseColor and passes it to any child LivingFurniture's
 * eyes. ReleaseProps lets subclasses turn held props into physical objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Furniture : Cullable {
	public WorldPos size;
	public Vector3 meshOffset;
	public bool randomRotation;
	public int hangingHeight;
	public Transform[] propPositions;
	public Transform[] closedPropPositions;
	public Transform[] eyePositions;
	public Renderer[] recolorables;
	public Color[] recolors;
	public bool weakPoint;
	public bool presetBaseColor;
	public Color baseColor;
	public bool neverLiving;
	[Tooltip("Use this for furniture falling through floor. 0.02 is usually enough.")]
	public float distanceFromWall;
	public bool trashIsBox;
	[Tooltip("Health if living. If set to below 0 the default health for this furniture type will be used.")]
	public float health = -1;

	protected virtual void Start() {
		transform.position += meshOffset;

		if (randomRotation) {
			transform.localEulerAngles = Vector3.up * Random.Range(0, 360f);
		}

		// Translate works in local space by default, so the push follows the furniture's own
		// forward after any random rotation.
		transform.Translate(Vector3.forward * distanceFromWall);
		StartCoroutine(LateStart());
	}

	/// <summary>
	/// Left empty and without a base call, so Cullable's Awake does not run for furniture.
	/// </summary>
	protected override void Awake() {
	}

	IEnumerator LateStart() {
		yield return new WaitForEndOfFrame();
		Recolor();
		Init();
	}

	private void Recolor() {
		// One colour is chosen for all recolorables, so the pieces stay matched.
		if (recolors.Length > 0 && recolorables.Length > 0) {
			Color recolor = recolors[Random.Range(0, recolors.Length)];
			foreach (Renderer r in recolorables) {
				r.material.color = recolor;
			}

			if (!presetBaseColor) {
				baseColor = recolor;
			}
		} else if (!presetBaseColor){
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh mesh = mf.mesh;
			int colorIndex = 0;
			baseColor = mesh.colors[colorIndex];
		}

		LivingFurniture lf = GetComponentInChildren<LivingFurniture>();
		if (lf) {
			lf.RecolorEyes(baseColor);
		}
	}

	protected void ReleaseProps() {
		foreach (Transform pos in propPositions) {
			// Only the first child under each prop position is checked for a Prop.
			if (pos.childCount > 0) {
				Prop prop = pos.GetChild(0).GetComponent<Prop>();
				if (prop) {
					prop.MakePhysical();
					RemoveFromList(prop.transform, true);
				}
			}
		}
	}
}
