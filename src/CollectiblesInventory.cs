/*
 * Counts collected items per type and mirrors each count onto an inspector-assigned UI counter.
 * Start builds a type-to-counter lookup from connectedCounters. Each add or subtract then pushes
 * the new total to the matching counter, if there is one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class CounterInventoryConnection
{
	public CollectibleItemType inventoryItem;
	public Counter counter;
}

public class CollectiblesInventory : SingletonMonoBehaviour<CollectiblesInventory>
{
	public CounterInventoryConnection[] connectedCounters;
	public AnimationCurve iconJump;

	Dictionary<CollectibleItemType, int> itemCount = new Dictionary<CollectibleItemType, int> ();
	Dictionary<CollectibleItemType, Counter> counters = new Dictionary<CollectibleItemType, Counter> ();

	void Start ()
	{
		foreach (CounterInventoryConnection counterConnection in connectedCounters) {
			// Dictionary.Add throws if two connections name the same item type.
			counters.Add (counterConnection.inventoryItem, counterConnection.counter);
		}

		UpdateCounters ();
	}

	public void AddItem (CollectibleItemType item, int amount = 1)
	{
		if (!itemCount.ContainsKey (item)) {
			itemCount.Add (item, amount);
		} else {
			itemCount [item] += amount;
		}

		UpdateCounter (item);
	}

	public void SubtractItem (CollectibleItemType item, int amount = 1)
	{
		if (itemCount.ContainsKey (item)) {
			int number = itemCount [item] - amount;
			// Clamped so counts never go negative: holding 2 and subtracting 5 leaves 0.
			number = Mathf.Max (number, 0);
			itemCount [item] = number;
		} else {
			Debug.LogWarning ("Tried to subtract from item that didn't exist");
		}

		// Also runs for an item that was never added, whose counter then shows 0.
		UpdateCounter (item);
	}

	public void UpdateCounter (CollectibleItemType item)
	{
		if (counters.ContainsKey (item)) {
			counters [item].Set (GetNumberOfItems (item));
		}
	}

	public void UpdateCounters ()
	{
		foreach (KeyValuePair<CollectibleItemType,Counter> dictionaryPair in counters) {
			UpdateCounter (dictionaryPair.Key);
		}
	}

	/// <summary>
	/// Types never added report 0 instead of throwing.
	/// </summary>
	public int GetNumberOfItems (CollectibleItemType item)
	{
		if (itemCount.ContainsKey (item)) {
			return itemCount [item];
		}

		return 0;
	}
}
