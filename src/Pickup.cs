/*
 * Item lying on the ground that shows a message and disappears when interacted with. Start gives
 * it a random yaw and a small random offset so repeated items don't line up. BounceInPlace drops
 * it from 0.6 units above its current spot along a shared curve and keeps its collider off until
 * it lands.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(HighlightInteractable))]
public class Pickup : MonoBehaviour
{
    public string message;

    private Interactable interactable;

    public float randomRotationMin = 0;
    public float randomRotationMax = 360;

    private Vector3 groundPosition;

	// Use this for initialization
	protected virtual void Start ()
    {
        interactable = GetComponent<Interactable>();
        interactable.OnInteraction += OnInteraction;

        // put at random rotation
        transform.localEulerAngles = Vector3.up * Random.Range(randomRotationMin, randomRotationMax);

        // randomize the position slightly
        float offsetMax = 0.15f;
        // Translate works in local space by default, so this offset of up to 0.15 on x and z
        // follows the random yaw just applied.
        transform.Translate(Random.Range(-offsetMax, offsetMax), 0, Random.Range(-offsetMax, offsetMax));
    }

    protected virtual void OnInteraction()
    {
        SingletonMonoBehaviour<MessageUI>.instance.ShowMessage(message);

        Destroy(gameObject);
    }

    public virtual void BounceInPlace()
    {
        StopAllCoroutines();
        StartCoroutine(BounceRoutine());
    }

    /// <summary>
    /// The collider is disabled during the bounce so the item cannot be picked up mid-air.
    /// </summary>
    IEnumerator BounceRoutine()
    {
        var coll = GetComponent<Collider>();

        if (coll)
        {
            coll.enabled = false;
        }

        var curve = SingletonMonoBehaviour<GameController>.instance.dropBounceCurve;

        float timer = 0;
        float duration = 0.5f;

        // The position at the start of the bounce becomes the resting point.
        groundPosition = transform.localPosition;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Height is (1 - curve value) × 0.6: a curve value of 0 puts the item 0.6 above the
            // resting point, and 1 puts it on the resting point.
            transform.localPosition = groundPosition + Vector3.up * (1 - curve.Evaluate(timer / duration)) * 0.6f;
            yield return null;
        }

        if (coll)
        {
            coll.enabled = true;
        }
    }
}
