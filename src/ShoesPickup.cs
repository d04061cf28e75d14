/*
 * Equipment pickup that gives the player a side jump with the inspector-set power and duration,
 * then runs the base pickup behaviour.
 */
using UnityEngine;

public class ShoesPickup : EquipmentPickup
{
	public float duration;
	public float power;

	protected override void OnInteraction ()
	{
		PlayerStats.SideJumpPower sideJumpPower = new PlayerStats.SideJumpPower () {
			duration = duration,
			power = power
		};

		SingletonMonoBehaviour<GameController>.instance.playerStats.SetSideJump (sideJumpPower);

		base.OnInteraction ();
	}
}
