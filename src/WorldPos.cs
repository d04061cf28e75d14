/*
 * Integer grid coordinate with value equality and hashing, so World can key chunks by it; the
 * direction properties and operators each return a new instance.
 */
using UnityEngine;

[System.Serializable]
public class WorldPos
{
    /// <summary>
    /// Fields stay mutable, so changing one after the object is used as a dictionary key leaves it
    /// unfindable by that key.
    /// </summary>
    public int x;
    public int y;
    public int z;

    public WorldPos() { }

    public WorldPos(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public WorldPos(WorldPos other) : this(other.x, other.y, other.z) { }

    /// <summary>
    /// North is +z and east is +x; south and west are their negatives.
    /// </summary>
    public static WorldPos north { get { return new WorldPos(0, 0, 1); } }
    public static WorldPos east { get { return new WorldPos(1, 0, 0); } }
    public static WorldPos south { get { return new WorldPos(0, 0, -1); } }
    public static WorldPos west { get { return new WorldPos(-1, 0, 0); } }
    public static WorldPos up { get { return new WorldPos(0, 1, 0); } }
    public static WorldPos down { get { return new WorldPos(0, -1, 0); } }

    public static WorldPos operator +(WorldPos a, WorldPos b)
    {
        return new WorldPos(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static WorldPos operator -(WorldPos a, WorldPos b)
    {
        return new WorldPos(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static WorldPos operator *(WorldPos a, int b)
    {
        return new WorldPos(a.x * b, a.y * b, a.z * b);
    }

    public Vector3 ToVector3()
    {
        return new Vector3(x, y, z);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }

    public override bool Equals(object obj)
    {
        WorldPos other = obj as WorldPos;
        // Null and objects of other types compare unequal.
        return other != null && other.x == x && other.y == y && other.z == z;
    }

    public override int GetHashCode()
    {
        // Each axis is scaled by its own multiplier and XORed, so equal positions hash alike, as
        // Equals requires.
        return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
    }
}
