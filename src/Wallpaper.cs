/// <summary>
/// Repeating width-by-height tile pattern; GetTile wraps coordinates (x -1 with width 3 gives 2),
/// and flip mirrors x.
/// </summary>
[System.Serializable]
public class Wallpaper
{
    public int width = 1;
    public int height = 1;
    public Block.Tile[] tiles = { new Block.Tile() };

    public Block.Tile GetTile(int x, int y, bool flip)
    {
        x = ((x % width) + width) % width;
        y = ((y % height) + height) % height;
        if (flip)
        {
            x = width - 1 - x;
        }
        return tiles[y * width + x];
    }
}
