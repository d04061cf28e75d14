/*
 * Takes damage from hazards; on the first failed Subtract it marks the player dead and starts the
 * game over, and it ignores later attacks.
 */
using UnityEngine;

public class PlayerBody : MonoBehaviour
{
	public float damage = 0.2f;
	bool dead;

	public void Attacked (Hazard hazard)
	{
		if (dead) {
			return;
		}

		HurtDirectionHandler.instance.Activate (hazard.transform.position);

		if (!GameController.instance.playerLife.Subtract (damage)) {
			dead = true;
			GameOver.instance.Activate ();
		}
	}
}
