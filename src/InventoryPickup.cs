/*
 * Pickup that first adds one of its item type to the collectibles inventory, then runs the base
 * pickup behaviour.
 */
using UnityEngine;

public class InventoryPickup : Pickup
{
	public CollectibleItemType itemType;

	protected override void OnInteraction ()
	{
		SingletonMonoBehaviour<CollectiblesInventory>.instance.AddItem (itemType);
		base.OnInteraction ();
	}
}
