/// <summary>
/// Collectible item kinds; Key is the only value, linked to the key counter in Scene.
/// </summary>
public enum CollectibleItemType
{
	Key
}
