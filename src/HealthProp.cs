/*
 * Usable prop that emits health particles, plays a sound and adds amount to the player's life
 * meter. It then destroys itself and reports itself used up.
 */
using UnityEngine;

public class HealthProp : Prop
{
	public float amount = 0.4f;

	public override UseResult TryUse ()
	{
		ParticleSystem particles = SingletonMonoBehaviour<ParticlesManager>.instance.GetParticleSystem ("health");
		particles.Emit (10);

		SingletonMonoBehaviour<AudioHub>.instance.Play ("healthUp");
		SingletonMonoBehaviour<GameController>.instance.playerLife.Add (amount);
		Destroy (gameObject);
		return UseResult.UsedUp;
	}

	/// <summary>
	/// Makes the inventory HUD show the health icon while this prop is selected.
	/// </summary>
	public override InventoryHUD.InventoryIcon inventoryIcon {
		get {
			return InventoryHUD.InventoryIcon.Health;
		}
	}
}
