/*
 * Holds one tile per face of a block and returns the tile to draw for a given direction.
 * Subclasses such as BlockMulti fill the same protected fields.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockWall : Block
{
    protected Tile north;
    protected Tile east;
    protected Tile south;
    protected Tile west;
    protected Tile up;
    protected Tile down;

    public BlockWall() { }

    public BlockWall(BlockBrush brush)
    {
        north = brush.north;
        east = brush.east;
        south = brush.south;
        west = brush.west;
        up = brush.up;
        down = brush.down;
    }

    public override Tile TexturePosition(Direction direction)
    {
        switch (direction)
        {
            case Direction.north:
                return north;
            case Direction.east:
                return east;
            case Direction.south:
                return south;
            case Direction.west:
                return west;
            case Direction.up:
                return up;
            case Direction.down:
            // Any direction without its own case, Direction.none included, falls through to the
            // down tile.
            default:
                return down;
        }
    }
}
