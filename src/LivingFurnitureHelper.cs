/*
 * Scene-wide holder of the prefabs and materials that living furniture uses. Whenever
 * RoomController reports a new room segment, it activates the living furniture of that segment's
 * room. It also provides a signed angle test.
 */
using UnityEngine;

public class LivingFurnitureHelper : SingletonMonoBehaviour<LivingFurnitureHelper>
{
	public LivingFurnitureEffect livingFurnitureParticlesPrefab;
	public Material livingFurnitureMaterial;
	public FurnitureEye eyePrefab;
	public LivingFurnitureAnimator animatorPrefab;
	public Projectile projectilePrefab;
	public ProjectileShooter projectileShooterPrefab;
	public FleeingEye fleeingEyePrefab;
	public PhysicMaterial flyingFurnitureMaterial;
	public FlyingTrails flyingTrails;
	private void Start()
	{
		SingletonMonoBehaviour<RoomController>.instance.OnEnterNewRoom += EnterNewRoomSegment;
	}
	private void EnterNewRoomSegment(RoomSegment segment)
	{
		segment.partOfRoom.ActivateLivingFurniture();
	}
	public static bool isLookingAt(Vector3 targetDir, Vector3 currentDir, float angleSpan)
	{
		float angle;
		return isLookingAt(targetDir, currentDir, angleSpan, out angle);
	}
	public static bool isLookingAt(Vector3 targetDir, Vector3 currentDir, float angleSpan, out float angle)
	{
		// The angle is negative when the cross product's y is positive. The test passes when its
		// absolute value is under angleSpan, so 30 degrees off with a span of 45 returns true.
		angle = Vector3.Angle(targetDir, currentDir);
		if (Vector3.Cross(targetDir, currentDir).y > 0f)
		{
			angle = -angle;
		}
		return Mathf.Abs(angle) < angleSpan;
	}
}
