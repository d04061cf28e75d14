/*
 * Describes a room's furniture and props as weighted entries with optional caps. CreateInstance
 * makes a runtime copy, so caps can be used up without changing the asset. The pickers filter
 * furniture by category and make a weighted random choice, optionally decrementing the chosen
 * entry's cap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomStyle : ScriptableObject
{
	public RoomTileSet tileSet;
	public ItemWeighting[] furniture;
	public ItemWeighting[] props;
	public string stairsResource = "SpiralStairs";
	/// <summary>
	/// Only filled in by CreateInstance, so it stays unset on the asset itself.
	/// </summary>
	public string[] propNames
	{
		get;
		private set;
	}
	public RoomStyle CreateInstance()
	{
		RoomStyle roomStyle = CreateInstance<RoomStyle>();
		roomStyle.tileSet = tileSet.CreateInstance();
		roomStyle.furniture = new ItemWeighting[furniture.Length];
		furniture.CopyTo(roomStyle.furniture, 0);
		roomStyle.props = new ItemWeighting[props.Length];
		props.CopyTo(roomStyle.props, 0);
		roomStyle.stairsResource = stairsResource;
		// Built from props at copy time. It is not rebuilt when DecreaseItemAmount shrinks props.
		roomStyle.propNames = new string[props.Length];
		for (int i = 0; i < props.Length; i++)
		{
			roomStyle.propNames[i] = props[i].name;
		}
		return roomStyle;
	}
	public string GetDestroyableFurniture(bool decrease = false)
	{
		float totalWeight = 0f;
		List<ItemWeighting> list = new List<ItemWeighting>();
		for (int i = 0; i < furniture.Length; i++)
		{
			if (furniture[i].destroyableFurniture)
			{
				list.Add(furniture[i]);
				totalWeight += furniture[i].weight;
			}
		}
		return GetWeightedItem(list.ToArray(), totalWeight, decrease);
	}
	public string GetHangingFurniture()
	{
		float totalWeight = 0f;
		List<ItemWeighting> list = new List<ItemWeighting>();
		for (int i = 0; i < furniture.Length; i++)
		{
			if (furniture[i].hangingFurniture)
			{
				list.Add(furniture[i]);
				totalWeight += furniture[i].weight;
			}
		}
		return GetWeightedItem(list.ToArray(), totalWeight, false);
	}
	public string GetFurniture(bool decrease = false, bool includeHanging = false)
	{
		float totalWeight = 0f;
		List<ItemWeighting> list = new List<ItemWeighting>();
		for (int i = 0; i < furniture.Length; i++)
		{
			if (includeHanging || !furniture[i].hangingFurniture)
			{
				list.Add(furniture[i]);
				totalWeight += furniture[i].weight;
			}
		}
		return GetWeightedItem(list.ToArray(), totalWeight, decrease);
	}
	/// <summary>
	/// Draws pick in the range 0 to totalWeight and walks the running sum, returning the first item
	/// whose upper bound reaches pick. With weights 1 and 3, the total is 4, and a pick of 2.5
	/// selects the second item. An empty list returns null.
	/// </summary>
	private string GetWeightedItem(ItemWeighting[] items, float totalWeight, bool decrease, bool isProp = false)
	{
		float pick = UnityEngine.Random.Range(0f, totalWeight);
		totalWeight = 0f;
		string itemName = null;
		for (int i = 0; i < items.Length; i++)
		{
			ItemWeighting itemWeighting = items[i];
			if (pick <= totalWeight + itemWeighting.weight)
			{
				itemName = itemWeighting.name;
				if (decrease)
				{
					DecreaseItemAmount(itemWeighting, isProp);
				}
				return itemName;
			}
			totalWeight += itemWeighting.weight;
		}
		return itemName;
	}
	/// <summary>
	/// A max of zero or less means the entry is uncapped and left as it is. Otherwise the cap drops
	/// by one and is written back to the entry with the same name. An entry reaching zero is
	/// removed from the array, so a max of 1 allows only one pick.
	/// </summary>
	private void DecreaseItemAmount(ItemWeighting fw, bool isProp = false)
	{
		if (fw.max <= 0)
		{
			return;
		}
		fw.max--;
		List<ItemWeighting> list = new List<ItemWeighting>(isProp ? props : furniture);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].name == fw.name)
			{
				if (fw.max <= 0)
				{
					list.RemoveAt(i);
				}
				else
				{
					list[i] = fw;
				}
				break;
			}
		}
		if (isProp)
		{
			props = list.ToArray();
		}
		else
		{
			furniture = list.ToArray();
		}
	}
	/// <summary>
	/// Only the first entry with a matching name is decremented.
	/// </summary>
	public void DecreaseFurnitureAmount(string name)
	{
		for (int i = 0; i < furniture.Length; i++)
		{
			ItemWeighting fw = furniture[i];
			if (fw.name == name)
			{
				DecreaseItemAmount(fw);
				break;
			}
		}
	}
	/// <summary>
	/// Unlike the furniture pickers, this one uses up caps by default.
	/// </summary>
	public string GetProp(bool decrease = true)
	{
		float totalWeight = 0f;
		List<ItemWeighting> list = new List<ItemWeighting>();
		for (int i = 0; i < props.Length; i++)
		{
			list.Add(props[i]);
			totalWeight += props[i].weight;
		}
		return GetWeightedItem(list.ToArray(), totalWeight, decrease, isProp: true);
	}
}
