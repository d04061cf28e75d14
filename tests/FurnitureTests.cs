/*
 * Drives living furniture through the headless game and then reads component state directly. Each
 * test gets a scene rebuilt from seed 1 by GameTest and issues text commands through Run. Time
 * moves only through "frames N", so every asserted state depends on the exact frame counts given.
 * Living finds a piece by segment or by name. InFrontOf turns a point ahead of a component into an
 * "at" command, and KillRoomTests and PropTests reuse it.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using State = FurnitureMovement.State;

public class FurnitureTests : GameTest
{
	/// <summary>
	/// Takes the living furniture at index 0 of the segment at these segment coordinates, so it
	/// throws if that segment holds none.
	/// </summary>
	public static LivingFurniture Living (int x, int floor, int z)
	{
		return Scene.House.data.GetRoom (new WorldPos (x, floor, z)).livingFurniture [0];
	}

	/// <summary>
	/// Cast flattens the three-dimensional segments array so every segment is scanned. First throws
	/// when no name contains the text, and with several matches the array order decides.
	/// </summary>
	public static LivingFurniture Living (string name)
	{
		return Scene.House.data.segments.Cast<RoomSegment> ().SelectMany (s => s.livingFurniture).First (lf => lf.name.Contains (name));
	}

	/// <summary>
	/// Builds a teleport command for a point ahead of the component along its forward axis. For
	/// example, a piece at (1, 0, 2) facing +z with ahead 0.6 gives "at 1 0 2.6".
	/// </summary>
	public static string InFrontOf (Component c, float ahead)
	{
		Vector3 p = c.transform.position + c.transform.forward * ahead;
		// InvariantCulture keeps the decimal separator a dot whatever the machine's culture, so
		// the coordinates come out the same on every machine.
		return string.Format (CultureInfo.InvariantCulture, "at {0} {1} {2}", p.x, p.y, p.z);
	}

	[Fact]
	public void LivingFurnitureWakesChasesAndAttacksThePlayer ()
	{
		// far sits one segment further along z than chair.
		LivingFurniture chair = Living (3, 0, 0), far = Living (3, 0, 1);
		Run ("click 0");
		// Before the player comes near, the chair component is disabled and its movement is
		// asleep.
		Assert.False (chair.enabled);
		Assert.Equal (State.Sleeping, chair.movement.state);
		Run ("goto 3 0 0");
		// The player stops briefly in front of far, which wakes it too, and then stands before the
		// chair. Sixty frames later the chair is preparing an attack while far is still chasing
		// with nonzero velocity.
		Run (InFrontOf (far, 0.6f));
		Run (InFrontOf (chair, 0.6f));
		Assert.Equal (State.Wakeup, chair.movement.state);
		Assert.True (chair.enabled);
		Run ("frames 60");
		Assert.Equal (State.AttackPreparation, chair.movement.state);
		Assert.Equal (State.ChasingTarget, far.movement.state);
		Assert.NotEqual (Vector3.zero, far.GetComponent<Rigidbody> ().velocity);
		Run ("frames 40");
		// Forty frames later the player's life has dropped from 1.00 to 0.80.
		Assert.Contains ("life 0.80/1.00", Run ("status"));
	}

	[Fact]
	public void WeaponHitsCostHealthKnockBackAndKill ()
	{
		LivingFurniture chair = Living (3, 0, 0);
		Run ("click 0");
		Run ("goto 3 0 0");
		Run ("frames 5");
		// The first hit lands and pushes the chair back along negative x and negative z.
		Assert.Contains (": Default", Run ("hit 0)/(L)"));
		Vector3 v = chair.GetComponent<Rigidbody> ().velocity;
		Assert.True (v.x < 0 && v.z < 0);
		// A second hit in the same frame returns None. After 10 frames a hit lands again and kills
		// the chair.
		Assert.Contains (": None", Run ("hit 0)/(L)"));
		Run ("frames 10");
		Assert.Contains (": Default", Run ("hit 0)/(L)"));
		Assert.Equal (State.Death, chair.movement.state);
		Assert.Contains ("kills 1", Run ("status"));
		Run ("frames 10");
		// Unity's overloaded == reports a destroyed object as null, so this shows the chair was
		// destroyed within 10 frames of dying.
		Assert.True (chair == null);
		// The death leaves two FleeingEye objects and four Trash objects in the scene.
		Assert.Equal (2, EngineLoop.Objects.Count (go => go.GetComponent<FleeingEye> () != null));
		Assert.Equal (4, EngineLoop.Objects.Count (go => go.GetComponent<Trash> () != null));
	}

	[Fact]
	public void WeakPointStaggersFromTheFrontAndSleepersWakeHit ()
	{
		LivingFurniture wardrobe = Living ("Wardrobe");
		Run ("frames 10");
		HitData hit = new HitData { hitBy = Scene.player.transform, hitPos = wardrobe.transform.position };
		// The player is turned to face against the wardrobe's forward direction. The hit returns
		// Stagger, emits 4 stagger particles and leaves the wardrobe asleep.
		Scene.player.transform.rotation = wardrobe.transform.rotation * Quaternion.Euler (0, 180, 0);
		Assert.Equal (Hitable.HitResult.Stagger, wardrobe.hitable.Hit (hit));
		Assert.Equal (4, ParticlesManager.instance.GetParticleSystem ("stagger").emitCount);
		Assert.Equal (State.Sleeping, wardrobe.movement.state);
		// With the player facing the same way as the wardrobe, the hit is ordinary. It wakes the
		// wardrobe into Hit and starts its aura, and after 30 frames the wardrobe is Idle.
		Scene.player.transform.rotation = wardrobe.transform.rotation;
		Assert.Equal (Hitable.HitResult.Default, wardrobe.hitable.Hit (hit));
		Assert.Equal (State.Hit, wardrobe.movement.state);
		Assert.True (wardrobe.auraEffect.pSystem.isPlaying);
		Run ("frames 30");
		Assert.Equal (State.Idle, wardrobe.movement.state);
	}

	[Fact]
	public void PropHitMakesDizzyAndFlyingFurnitureFall ()
	{
		LivingFurniture clock = Living ("WallClock");
		Assert.IsType<FlyingMovement> (clock.movement);
		Assert.IsType<FlyingDoorShootMovement> (Living ("WallCabinet").movement);
		Assert.IsType<FurnitureMovement> (Living ("Chair").movement);
		Run ("click 0");
		Run (InFrontOf (clock, 2));
		Rigidbody body = clock.GetComponent<Rigidbody> ();
		// While it flies, the clock floats: gravity is off and the body is not kinematic.
		Assert.False (body.useGravity || body.isKinematic);
		Prop prop = EngineLoop.Objects.Select (go => go.GetComponent<Prop> ()).First (p => p != null);
		// The prop is thrown and then moved into the clock's collider centre, so the impact
		// happens on the next frame.
		prop.Throw (Vector3.forward);
		prop.transform.position = clock.GetComponent<Collider> ().bounds.center;
		Run ("frames 1");
		Assert.Equal (State.Dizzy, clock.movement.state);
		// While dizzy the clock falls under gravity, the prop is destroyed, and every eye plays
		// its Dizzy animation.
		Assert.True (body.useGravity);
		Assert.True (prop == null);
		Assert.All (clock.GetComponentsInChildren<FurnitureEye> (), e => Assert.Equal ("Dizzy", e.triggerAnimator.current));
		Run ("frames 100");
		// After 100 frames the clock has recovered and floats again.
		Assert.NotEqual (State.Dizzy, clock.movement.state);
		Assert.False (body.useGravity);
	}

	[Fact]
	public void DoorShootingFurnitureChargesAndShootsAProp ()
	{
		LivingFurniture wardrobe = Living ("Wardrobe");
		Assert.IsType<DoorShootMovement> (wardrobe.movement);
		Run ("click 0");
		// Standing close wakes the wardrobe, and stepping back to 2 units ahead leaves the player
		// at shooting range.
		Run (InFrontOf (wardrobe, 0.5f));
		Run (InFrontOf (wardrobe, 2));
		Run ("frames 40");
		ProjectileShooter shooter = wardrobe.GetComponentInChildren<ProjectileShooter> ();
		Assert.Equal (State.AttackPreparation, wardrobe.movement.state);
		// After 40 frames the wardrobe is charging. After 40 more the charge particles stop and a
		// projectile exists carrying a Prop.
		Assert.True (shooter.chargeParticles.isPlaying);
		Run ("frames 40");
		Assert.False (shooter.chargeParticles.isPlaying);
		Projectile shot = EngineLoop.Objects.Select (go => go.GetComponent<Projectile> ()).First (p => p != null);
		Assert.NotNull (shot.propHolder.GetComponentInChildren<Prop> ());
		Run ("frames 20");
		// The shot reaches the player within 20 frames and lowers life to 0.80.
		Assert.Contains ("life 0.80/1.00", Run ("status"));
	}

	[Fact]
	public void StretchAndBendReachMaterialsAndEyesAndTheAuraChangesAndScatters ()
	{
		LivingFurniture chair = Living (3, 0, 0);
		LivingFurnitureAnimator anim = chair.GetComponentInChildren<LivingFurnitureAnimator> ();
		// The animator values reach the material floats within 10 frames.
		anim.stretch = 0.5f;
		anim.bend = 0.25f;
		Run ("frames 10");
		Material mat = chair.GetComponent<Renderer> ().material;
		Assert.Equal (0.5f, mat.GetFloat ("_Stretch"));
		Assert.Equal (0.25f, mat.GetFloat ("_Bend"));
		foreach (FurnitureEye eye in chair.GetComponentsInChildren<FurnitureEye> ()) {
			Vector3 m = eye.meshOffset;
			// Expected eye offset for stretch 0.5 and bend 0.25. For example, meshOffset (0.2, 1,
			// 0.4) gives y = 1.5 - 0.05 = 1.45 and an offset of (0.525625 - 0.1, 0.45, -0.2) =
			// (0.425625, 0.45, -0.2).
			float y = m.y * 1.5f - m.x * m.y * 0.25f;
			Vector3 want = eye.defaultPosition + new Vector3 (y * y * 0.25f - m.x * 0.5f, y - m.y, m.z * -0.5f);
			// The nonzero check keeps an eye with a zero offset from passing without testing the
			// formula.
			Assert.True (Vector3.Distance (want, eye.transform.parent.localPosition) < 1e-4f && m != Vector3.zero);
		}

		LivingFurnitureEffect aura = chair.auraEffect;
		Material tint = aura.GetComponent<ParticleSystemRenderer> ().material;
		Assert.Equal (aura.defaultColor, tint.GetColor ("_TintColor"));
		// Ten frames into the change the tint lies strictly between the two colours. Twenty frames
		// later it has reached the attack colour.
		aura.ChangeColor (aura.attackColor, 0.5f);
		Run ("frames 10");
		Color now = tint.GetColor ("_TintColor");
		Assert.False (now.Equals (aura.defaultColor) || now.Equals (aura.attackColor));
		Run ("frames 20");
		Assert.Equal (aura.attackColor, tint.GetColor ("_TintColor"));

		HitData hit = new HitData { hitBy = Scene.player.transform, hitPos = chair.transform.position };
		// The first direct hit makes the aura hold 5 particles.
		chair.hitable.Hit (hit);
		Assert.Equal (5, aura.pSystem.particleCount);
		Run ("frames 12");
		// The second hit comes 12 frames after the first, later than the 10-frame gap after which
		// the weapon test lands again. Afterwards the aura is detached from the chair and stopped,
		// while its destroyer keeps the 5 particles alive until the aura is destroyed within 50
		// frames.
		chair.hitable.Hit (hit);
		Run ("frames 10");
		Assert.Null (aura.transform.parent);
		Assert.False (aura.pSystem.isPlaying);
		Assert.True (aura.destroyer.enabled && aura.pSystem.particleCount == 5);
		Run ("frames 50");
		Assert.True (aura == null);
	}
}
