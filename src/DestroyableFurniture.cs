/*
 * Makes a piece of furniture breakable. Start finds or adds a Hitable and a SplitableToTrash
 * component and subscribes to hits. Each hit, or a direct Hit call, releases props and splits the
 * object at a transform derived from its collider, then plays dust, debris and sounds.
 */
using UnityEngine;

public class DestroyableFurniture : Furniture {
	private SplitableToTrash splitable;
	private Hitable hitable;

	protected override void Start() {
		base.Start();
		hitable = GetComponent<Hitable>();
		if (hitable == null) {
			hitable = gameObject.AddComponent<Hitable>();
		}

		splitable = GetComponent<SplitableToTrash>();
		if (splitable == null) {
			splitable = gameObject.AddComponent<SplitableToTrash>();
		}

		if (!hitable.HasDelegate()) {
			hitable.OnHit += OnHit;
		}
	}

	public void Hit() {
		// Passes null hit data, which is allowed because OnHit never reads its argument.
		OnHit(null);
	}

	private Hitable.HitResult OnHit(HitData hitData) {
		ReleaseProps();

		Collider coll = GetComponent<Collider>();
		Transform split = SplitterTransform.instance.GetTransformed(coll);

		splitable.Split(split, trashIsBox);

		ParticlesManager.instance.EmitAtPosition("breakDust", split.position, 40);
		ParticlesManager.instance.EmitAtPosition("woodDebris", split.position, 15, baseColor);
		AudioHub.instance.Play("furnitureHit", transform.position);
		AudioHub.instance.Play("furnitureBreak", split.position);

		return Hitable.HitResult.Default;
	}

	public void RemoveHitListener() {
		hitable.OnHit -= OnHit;
	}
}
