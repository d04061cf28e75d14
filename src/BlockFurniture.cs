/// <summary>
/// Block type that reports no solid side in any direction.
/// </summary>
[System.Serializable]
public class BlockFurniture : Block
{
    public override bool IsSolid(Direction direction)
    {
        return false;
    }
}
