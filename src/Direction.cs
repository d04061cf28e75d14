/// <summary>
/// Six grid directions plus none, which DirectionHelper leaves unchanged.
/// </summary>
public enum Direction
{
    north,
    east,
    south,
    west,
    up,
    down,
    none
}
