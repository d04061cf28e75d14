/*
 * Keeps the registered houses and finds the one containing a point, falling back to the first
 * house, or null when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseManager : SingletonMonoBehaviour<HouseManager>
{
	List<House> houses = new List<House> ();

	void Start ()
	{
		// Requests the first house at the origin.
		HouseCreator.instance.CreateHouse (new WorldPos (0, 0, 0));
	}

	public void AddHouse (House house)
	{
		houses.Add (house);
	}

	public House GetHouseFromWorldPosition (Vector3 position)
	{
		foreach (House house in houses) {
			if (house.IsInHouse (position)) {
				return house;
			}
		}
		return houses.Count > 0 ? houses [0] : null;
	}
}
