/*
 * Keeps a pool of three inactive HurtDirection indicators parented to this object and passes each
 * hit to the next one in turn, so successive hits go to different indicators.
 */
using UnityEngine;
using UnityEngine.UI;

public class HurtDirectionHandler : SingletonMonoBehaviour<HurtDirectionHandler>
{
	public HurtDirection hurtDirectionPrefab;

	HurtDirection[] hurtDirections;
	int currentDirection = 0;

	// Use this for initialization
	void Start ()
	{
		int numberOfHurtDirections = 3;
		hurtDirections = new HurtDirection[numberOfHurtDirections];

		for (int i = 0; i < numberOfHurtDirections; i++) {
			HurtDirection dir = Instantiate (hurtDirectionPrefab);
			dir.transform.SetParent (transform);
			dir.transform.localPosition = Vector3.zero;
			dir.transform.localScale = Vector3.one;
			dir.player = SingletonMonoBehaviour<GameController>.instance.player;
			dir.gameObject.SetActive (false);
			hurtDirections [i] = dir;
		}
	}

	public void Activate (Vector3 targetPos)
	{
		// Advances before use, so the first hit uses index 1, and the modulo wraps 2 back to 0.
		currentDirection++;

		currentDirection %= hurtDirections.Length;

		hurtDirections [currentDirection].Activate (targetPos);
	}
}
