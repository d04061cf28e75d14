/*
 * Marks a space of a given block size and asks a FurnitureCreator to fill it from a corner.
 */
using UnityEngine;

public class FurnitureSpace : MonoBehaviour {
	public WorldPos size;

	public virtual void FillFurnitureSpace(WorldPos corner, FurnitureCreator furnitureCreator) {
		FillFurnitureSpace(corner, furnitureCreator, size);
	}

	protected void FillFurnitureSpace(WorldPos corner, FurnitureCreator furnitureCreator, WorldPos size) {
		// The creator takes the sizes in x, z, y order.
		furnitureCreator.FillFurnitureSpace(corner, size.x, size.z, size.y);
	}
}
