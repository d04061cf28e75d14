/// <summary>
/// Holds eleven shared name strings as public static fields; since none is const or readonly, any
/// code can reassign one, and every later reader then sees the new value.
/// </summary>
public class FurnitureAnimations
{
	public static string idle = "Idle";
	public static string Hit = "Hit";
	public static string stepLeft = "StepLeft";
	public static string stepRight = "StepRight";
	public static string chargeAttack = "ChargeAttack";
	public static string Jump = "Jump";
	public static string Shoot = "Shoot";
	public static string Dizzy = "Dizzy";
	public static string Sleep = "Sleep";
	public static string Wakeup = "Wakeup";
	public static string RunStep = "RunStep";
}
