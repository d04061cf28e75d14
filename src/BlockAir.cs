/// <summary>
/// Block type that is not solid on any side.
/// </summary>
[System.Serializable]
public class BlockAir : Block
{
    public override bool IsSolid(Direction direction)
    {
        return false;
    }
}
