/// <summary>
/// Two containers hold one value per face for six faces: BlockBrush holds a Block.Tile per face,
/// and BlockBrush2 holds a Wallpaper per face, read and written by Direction. SetForWall fills a
/// BlockBrush2 for one wall of a room segment. The face opposite the wall gets the segment's own
/// wallpaper for that wall. The other faces take the wallpaper that neighbouring house positions
/// show back toward this segment, or a new Wallpaper when the neighbour lies outside the house.
/// GetTile then reads single tiles from a face's wallpaper.
/// </summary>
public class BlockBrush
{
    public Block.Tile north;
    public Block.Tile east;
    public Block.Tile south;
    public Block.Tile west;
    public Block.Tile up;
    public Block.Tile down;
}

public class BlockBrush2
{
    public Wallpaper north;
    public Wallpaper east;
    public Wallpaper south;
    public Wallpaper west;
    public Wallpaper up;
    public Wallpaper down;

    /// <summary>
    /// A direction that matches none of the six faces, such as Direction.none, leaves every face
    /// unchanged.
    /// </summary>
    public void Set(Direction dir, Wallpaper setTo)
    {
        if (dir == Direction.north) { north = setTo; }
        if (dir == Direction.east) { east = setTo; }
        if (dir == Direction.south) { south = setTo; }
        if (dir == Direction.west) { west = setTo; }
        if (dir == Direction.up) { up = setTo; }
        if (dir == Direction.down) { down = setTo; }
    }

    public Wallpaper GetWallpaper(Direction dir)
    {
        if (dir == Direction.north) { return north; }
        if (dir == Direction.east) { return east; }
        if (dir == Direction.south) { return south; }
        if (dir == Direction.west) { return west; }
        if (dir == Direction.up) { return up; }
        if (dir == Direction.down) { return down; }

        // Any direction outside the six faces logs a warning and falls back to the down face
        // instead of failing.
        UnityEngine.Debug.LogWarning("Invalid direction supplied: " + dir);
        return down;
    }

    public Block.Tile GetTile(Direction dir, int x, int y)
    {
        Wallpaper paper = GetWallpaper(dir);
        // The last argument is true only for the north and west faces.
        return paper.GetTile(x, y, dir == Direction.north || dir == Direction.west);
    }

    public void SetForWall(RoomSegment seg, Direction wallAtDir, HouseData house)
    {
        Set(DirectionHelper.Opposite(wallAtDir), seg.partOfRoom.GetRoomTileSet().GetWallpaper(wallAtDir));

        bool dirIsUpDown = wallAtDir == Direction.up || wallAtDir == Direction.down;
        Direction getAdjWallpaperDir = wallAtDir;
        // For a floor or ceiling wall, north serves as the reference, so the four side faces and
        // the up or down face all come from neighbours; otherwise up and down come from neighbours
        // and the sides are found relative to the wall.
        if (dirIsUpDown)
        {
            SetTileToAdjacentRoom(seg, wallAtDir, house);
            getAdjWallpaperDir = Direction.north;
            SetTileToAdjacentRoom(seg, DirectionHelper.Opposite(getAdjWallpaperDir), house);
        }
        else
        {
            SetTileToAdjacentRoom(seg, Direction.up, house);
            SetTileToAdjacentRoom(seg, Direction.down, house);
        }

        SetTileToAdjacentRoom(seg, DirectionHelper.CW(getAdjWallpaperDir), house);
        SetTileToAdjacentRoom(seg, DirectionHelper.CCW(getAdjWallpaperDir), house);
        SetTileToAdjacentRoom(seg, getAdjWallpaperDir, house);
    }

    private void SetTileToAdjacentRoom(RoomSegment thisSeg, Direction adjacentAtDir, HouseData house)
    {
        WorldPos bwp = DirectionHelper.DirToPos(adjacentAtDir);

        Wallpaper wp;
        if (house.InRange(thisSeg.position + bwp))
        {
            // The neighbour's wallpaper is read from its side facing back toward this segment, the
            // opposite of adjacentAtDir.
            wp = house.GetRoom(thisSeg.position + bwp).partOfRoom.GetRoomTileSet().GetWallpaper(DirectionHelper.Opposite(adjacentAtDir));
        }
        else
        {
            wp = new Wallpaper();
        }

        Set(adjacentAtDir, wp);
    }
}
