/// <summary>
/// Turns directions into related directions and grid offsets. Opposite swaps north with south, east
/// with west and up with down. CW steps horizontally north, east, south, west and back to north,
/// and CCW takes three CW steps, so CCW(north) is west. Rotation leaves up, down and none as they
/// are, and Opposite leaves none. DirToPos returns the matching WorldPos unit offset, or a zero
/// offset for none.
/// </summary>
public static class DirectionHelper
{
    public static Direction Opposite(Direction dir)
    {
        switch (dir)
        {
            case Direction.north: return Direction.south;
            case Direction.east: return Direction.west;
            case Direction.south: return Direction.north;
            case Direction.west: return Direction.east;
            case Direction.up: return Direction.down;
            case Direction.down: return Direction.up;
            default: return dir;
        }
    }

    public static Direction CW(Direction dir)
    {
        switch (dir)
        {
            case Direction.north: return Direction.east;
            case Direction.east: return Direction.south;
            case Direction.south: return Direction.west;
            case Direction.west: return Direction.north;
            default: return dir;
        }
    }

    public static Direction CCW(Direction dir)
    {
        return CW(CW(CW(dir)));
    }

    public static WorldPos DirToPos(Direction dir)
    {
        switch (dir)
        {
            case Direction.north: return WorldPos.north;
            case Direction.east: return WorldPos.east;
            case Direction.south: return WorldPos.south;
            case Direction.west: return WorldPos.west;
            case Direction.up: return WorldPos.up;
            case Direction.down: return WorldPos.down;
            default: return new WorldPos(0, 0, 0);
        }
    }
}
