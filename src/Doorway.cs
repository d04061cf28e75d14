/*
 * Plain data record for a doorway: door kind, door object, position and one-way direction.
 */
using UnityEngine;

public class Doorway
{
    public enum DoorType { None, Default, ElectricLocked }
    public DoorType type;
    public Door door;

    public WorldPos position;
    public Direction oneway = Direction.none;

    public string debug = string.Empty;
}
