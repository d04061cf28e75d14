/*
 * Draws the inventory strip. The frame marks the selected slot, with up to four images on each
 * side of it. Whichever slot is the empty one is greyed, and a throw or health icon is shown for
 * the current item.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryHUD : SingletonMonoBehaviour<InventoryHUD>
{
	public enum InventoryIcon
	{
		None,
		Throw,
		Health
	}
	
	public Image frame;
	public Image[] items;
	public Image[] itemsAbove;
	public Image[] itemsBelow;
	public Sprite emptyItem;
	public Sprite fullItem;
	public RectTransform itemSelection;

	public Image inventoryIcon;
	public Sprite throwIcon;
	public Sprite healthIcon;
	
	public void UpdateInventory (int length, int currentIndex, int emptyIndex, InventoryIcon icon)
	{
		// Example: length 5 with currentIndex 1 gives one slot before it and three after it.
		int numberOfItemAbove = currentIndex;
		int numberOfItemBelow = length - currentIndex - 1;

		// Both image arrays must hold at least four entries; each side shows at most four
		// neighbours.
		for (int i = 0; i < 4; i++) {
			Image itemAbove = itemsAbove [i];
			// itemsAbove[i] stands for slot currentIndex + i + 1, so it shows only while that many
			// later slots exist.
			itemAbove.gameObject.SetActive ((i < numberOfItemBelow));
			itemAbove.color = emptyIndex == currentIndex + i + 1 ? Color.grey : Color.white;
		}

		for (int i = 0; i < 4; i++) {
			Image itemBelow = itemsBelow [i];
			itemBelow.gameObject.SetActive ((i < numberOfItemAbove));
			// itemsBelow[i] stands for slot currentIndex - (i + 1).
			itemBelow.color = emptyIndex == currentIndex  - (i + 1)? Color.grey : Color.white;
		}

		frame.color = emptyIndex == currentIndex ? Color.grey : Color.white;

		// For None the icon is hidden and its sprite is left as it was.
		inventoryIcon.gameObject.SetActive (icon != InventoryIcon.None);

		if (icon == InventoryIcon.Health) {
			inventoryIcon.sprite = healthIcon;
		} else if (icon == InventoryIcon.Throw) {
			inventoryIcon.sprite = throwIcon;
		}

		inventoryIcon.SetNativeSize ();
	}
}
