/// <summary>
/// A door shooter like DoorShootMovement whose useGravity is false.
/// </summary>
public class FlyingDoorShootMovement : DoorShootMovement
{
    public override bool useGravity => false;
}
