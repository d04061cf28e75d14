/*
 * Lets objects take hits. Start moves the object to the "Hitable" layer, and Hit passes a HitData
 * to OnHit subscribers and returns their reaction.
 */
using UnityEngine;

public class HitData
{
	public Transform hitBy;
	public Vector3 hitPos;
	public float strength = 1.0f;
}

public class Hitable : MonoBehaviour
{
	public const string layerName = "Hitable";

	void Start ()
	{
		gameObject.layer = LayerMask.NameToLayer (layerName);
	}


	public enum HitResult
	{
		Default,
		Stagger,
		Electric,
		None
	}

	public delegate HitResult OnHitDelegate (HitData hitData);

	public event OnHitDelegate OnHit;

	/// <summary>
	/// Lets callers find out whether any handler is attached before calling Hit.
	/// </summary>
	public bool HasDelegate ()
	{
		return OnHit != null;
	}

	public virtual HitResult Hit (HitData hitData)
	{
		// With several subscribers, the value from the last handler invoked is returned.
		return OnHit (hitData);
	}
}

public class SingleHitable : Hitable
{
}
