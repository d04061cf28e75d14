/// <summary>
/// Serializable weight, cap and furniture flags attached to an item name.
/// </summary>
[System.Serializable]
public struct ItemWeighting
{
	public string name;
	public float weight;
	public int max;
	public bool destroyableFurniture;
	public bool hangingFurniture;
}
