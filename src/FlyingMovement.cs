/// <summary>
/// Furniture movement that reports useGravity as false.
/// </summary>
public class FlyingMovement : FurnitureMovement
{
    public override bool useGravity => false;
}
