/*
 * Asset holding wall, floor and ceiling wallpaper plus skirting settings; GetWallpaper gives
 * ceiling for up, floor for down and wall for any other direction.
 */
using UnityEngine;

public class RoomTileSet : ScriptableObject
{
	public Wallpaper wall = new Wallpaper ();
	public Wallpaper floor = new Wallpaper ();
	public Wallpaper ceiling = new Wallpaper ();
	public bool hasSkirting;
	public Color skirtingColor;
	public float skirtingHeight;

	public RoomTileSet CreateInstance ()
	{
		RoomTileSet tileSet = CreateInstance<RoomTileSet> ();
		// Wallpapers are classes, so the copy shares them with this asset.
		tileSet.wall = wall;
		tileSet.floor = floor;
		tileSet.ceiling = ceiling;
		tileSet.hasSkirting = hasSkirting;
		tileSet.skirtingColor = skirtingColor;
		tileSet.skirtingHeight = skirtingHeight;
		return tileSet;
	}

	public Wallpaper GetWallpaper (Direction dir)
	{
		if (dir == Direction.up) {
			return ceiling;
		}
		if (dir == Direction.down) {
			return floor;
		}
		return wall;
	}
}
