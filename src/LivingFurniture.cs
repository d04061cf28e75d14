/*
 * Turns a piece of furniture into an enemy. Start runs once: it disables the component, sets up an
 * inert kinematic rigidbody, hooks hit handling, picks a movement component from the hanging
 * height and any doors, and spawns the aura, the vertex animator and the eyes. Activate later
 * makes the body dynamic and lets FixedUpdate drive the movement. Hits reduce health, and at zero
 * a delayed death splits the piece into trash, makes the eyes flee and counts a kill. HitByProp
 * dazes the piece without doing damage.
 */
using System.Collections;
using UnityEngine;

public class LivingFurniture : MonoBehaviour
{
	private Rigidbody body;
	public Hitable hitable;
	public SplitableToTrash splitable;
	/// <summary>
	/// Taken from Furniture.health in Start, with a fallback when it is not positive. Each accepted
	/// hit removes half of its strength.
	/// </summary>
	private float health;
	/// <summary>
	/// Time of the last damaging hit. Any hit within 0.2 seconds of it is ignored.
	/// </summary>
	private float lastHitTime;
	[HideInInspector]
	public LivingFurnitureEffect auraEffect;
	private LivingFurnitureAnimator anim;
	public FurnitureMovement movement;
	private FurnitureEye[] eyes;
	/// <summary>
	/// Holds Color's default value until RecolorEyes is called. It tints the hit debris, the death
	/// debris and the fleeing eyes.
	/// </summary>
	private Color eyeColor;
	private Cullable cullable;
	/// <summary>
	/// Room recorded by OnCull, compared on later calls to notice when the piece has moved into
	/// another room.
	/// </summary>
	private Room inRoom;
	private bool weakPoint;
	[HideInInspector]
	public bool isInKillRoom;
	private Vector3 startPosition;
	private bool trashIsBox;
	/// <summary>
	/// Acts only while disabled, so repeated calls do nothing once the piece is active. It relies
	/// on Start having assigned body and movement. Velocities are zeroed so the piece starts at
	/// rest. On a first activation, pitch and roll are cleared and the piece returns to where it
	/// stood in Start.
	/// </summary>
	public void Activate(bool isInKillRoom = false, bool firstActivation = true)
	{
		if (!enabled)
		{
			enabled = true;
			if (isInKillRoom)
			{
				this.isInKillRoom = true;
				movement.IsInKillRoom(true);
			}
			body.useGravity = movement.useGravity;
			body.isKinematic = false;
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			if (firstActivation)
			{
				Vector3 localEulerAngles = transform.localEulerAngles;
				localEulerAngles.x = 0f;
				localEulerAngles.z = 0f;
				transform.localEulerAngles = localEulerAngles;
				transform.position = startPosition;
			}
		}
	}
	private void Start()
	{
		// Stays disabled until Activate. This also keeps FixedUpdate from driving movement before
		// then.
		enabled = false;
		startPosition = transform.position;
		SetMaterial();
		// CreateBody reads enabled, which is false at this point, so the body starts kinematic and
		// without gravity.
		CreateBody();
		hitable = GetComponent<Hitable>();
		if (hitable == null)
		{
			hitable = gameObject.AddComponent<Hitable>();
		}
		hitable.OnHit += OnHit;
		DestroyableFurniture destroyable = GetComponent<DestroyableFurniture>();
		if (destroyable != null)
		{
			destroyable.RemoveHitListener();
		}
		else
		{
			health = 2f;
		}
		Furniture furniture = GetComponent<Furniture>();
		// A positive Furniture.health always wins. Otherwise health falls back to 2 without a
		// DestroyableFurniture and 1 with one.
		health = furniture.health;
		if (health <= 0f)
		{
			if (destroyable == null)
			{
				health = 2f;
			}
			else
			{
				health = 1f;
			}
		}
		weakPoint = furniture.weakPoint;
		trashIsBox = furniture.trashIsBox;
		splitable = GetComponent<SplitableToTrash>();
		if (splitable == null)
		{
			splitable = gameObject.AddComponent<SplitableToTrash>();
		}
		auraEffect = Object.Instantiate(SingletonMonoBehaviour<LivingFurnitureHelper>.instance.livingFurnitureParticlesPrefab);
		auraEffect.transform.parent = transform;
		Bounds bounds = GetComponent<Collider>().bounds;
		Vector3 size = bounds.size;
		auraEffect.transform.position = bounds.center;
		// The aura covers the collider's footprint with a 0.24 margin on x and z. A 1 by 2
		// footprint gives a scale of 1.24 by 2.24.
		auraEffect.transform.localScale = new Vector3(size.x + 0.24f, 1f, size.z + 0.24f);
		// Must run before the animator is attached, because movement is only assigned here.
		PickMovement();
		anim = Object.Instantiate(SingletonMonoBehaviour<LivingFurnitureHelper>.instance.animatorPrefab);
		anim.Init(transform);
		movement.furnitureAnimator = anim;
		// isInKillRoom is public, so it may be set before Start. It is applied again here once
		// movement exists.
		if (isInKillRoom)
		{
			movement.IsInKillRoom(true);
		}
		// Runs after anim is created, because CreateEyes hands the eyes to anim.SetEyes.
		CreateEyes();
		name = "(L) " + name + "   t:" + Time.realtimeSinceStartup;
	}
	/// <summary>
	/// The first call only records the current room. Later calls move the cullable in the occlusion
	/// manager when the room at the piece's position has changed.
	/// </summary>
	private void OnCull(bool isActive)
	{
		RoomSegment roomsegment = SingletonMonoBehaviour<RoomController>.instance.currentHouse.GetRoomsegment(transform.position);
		Room partOfRoom = roomsegment.partOfRoom;
		if (inRoom == null)
		{
			inRoom = partOfRoom;
			return;
		}
		if (partOfRoom != inRoom)
		{
			SingletonMonoBehaviour<OcclusionCullingManager>.instance.ChangePlace(cullable, inRoom, roomsegment);
			inRoom = partOfRoom;
		}
	}
	/// <summary>
	/// Four outcomes. A positive hanging height chooses flying movement, and doors choose door
	/// shooting from a randomly picked door. Hanging with doors combines both, and neither gives
	/// the basic movement.
	/// </summary>
	private void PickMovement()
	{
		FurnitureDoor[] doors = GetComponentsInChildren<FurnitureDoor>();
		bool hasDoors = doors != null && doors.Length > 0;
		Furniture furniture = GetComponent<Furniture>();
		if (furniture.hangingHeight > 0)
		{
			if (hasDoors)
			{
				FlyingDoorShootMovement flyingDoorShootMovement = gameObject.AddComponent<FlyingDoorShootMovement>();
				flyingDoorShootMovement.door = doors[Random.Range(0, doors.Length)];
				movement = flyingDoorShootMovement;
			}
			else
			{
				movement = gameObject.AddComponent<FlyingMovement>();
			}
		}
		else if (hasDoors)
		{
			DoorShootMovement doorShootMovement = gameObject.AddComponent<DoorShootMovement>();
			doorShootMovement.door = doors[Random.Range(0, doors.Length)];
			movement = doorShootMovement;
		}
		else
		{
			movement = gameObject.AddComponent<FurnitureMovement>();
		}
	}
	private void CreateEyes()
	{
		FurnitureEye eyePrefab = SingletonMonoBehaviour<LivingFurnitureHelper>.instance.eyePrefab;
		// One brow index is drawn and shared by every eye of this piece.
		int index = Random.Range(0, eyePrefab.brows.Length);
		Furniture furniture = GetComponent<Furniture>();
		int eyeCount = furniture.eyePositions.Length;
		eyes = new FurnitureEye[eyeCount];
		// One eye is made per Furniture.eyePositions entry. It is parented there with its local
		// transform reset, so it sits exactly on the marker.
		for (int i = 0; i < eyeCount; i++)
		{
			FurnitureEye furnitureEye = Object.Instantiate(eyePrefab);
			furnitureEye.transform.parent = furniture.eyePositions[i];
			furnitureEye.transform.localPosition = Vector3.zero;
			furnitureEye.transform.localRotation = Quaternion.identity;
			furnitureEye.transform.localScale = Vector3.one;
			furnitureEye.Init(index);
			eyes[i] = furnitureEye;
		}
		anim.SetEyes(eyes);
	}
	private void SetMaterial()
	{
		Material livingFurnitureMaterial = SingletonMonoBehaviour<LivingFurnitureHelper>.instance.livingFurnitureMaterial;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers)
		{
			// Only renderers whose shared material has no main texture get the living material.
			// Textured renderers keep theirs.
			if (renderer.sharedMaterial.mainTexture == null)
			{
				renderer.material = livingFurnitureMaterial;
			}
		}
	}
	private void CreateBody()
	{
		body = GetComponent<Rigidbody>();
		if (body == null)
		{
			body = gameObject.AddComponent<Rigidbody>();
		}
		body.drag = 1f;
		body.angularDrag = 0.1f;
		Bounds bounds = GetComponent<Collider>().bounds;
		Vector3 center = bounds.center - transform.position;
		center = body.centerOfMass;
		// Keeps the x and z of the center of mass and sets its local height to 0.2.
		center.y = 0.2f;
		body.centerOfMass = center;
		if (!enabled)
		{
			body.useGravity = false;
			body.isKinematic = true;
		}
	}
	/// <summary>
	/// Ignored once the piece is dead. The daze lasts 2 seconds by default, 5 while preparing an
	/// attack and 8 while attacking. The aura is reset to its default color.
	/// </summary>
	public void HitByProp()
	{
		if (movement.state == FurnitureMovement.State.Death)
		{
			return;
		}
		auraEffect.ChangeColor(auraEffect.defaultColor);
		float duration = 2f;
		if (movement.state == FurnitureMovement.State.Attacking)
		{
			duration = 8f;
		}
		if (movement.state == FurnitureMovement.State.AttackPreparation)
		{
			duration = 5f;
		}
		SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureDizzyHit", transform.position + Vector3.up);
		StartCoroutine(DizzyRoutine(duration));
	}
	/// <summary>
	/// Dazes the movement and the eyes, waits for the given duration, then clears the daze.
	/// </summary>
	private IEnumerator DizzyRoutine(float duration)
	{
		movement.Dizzy(dizzy: true);
		if (eyes != null)
		{
			foreach (FurnitureEye furnitureEye in eyes)
			{
				furnitureEye.SetDizzy(on: true);
			}
		}
		yield return new WaitForSeconds(duration);
		movement.Dizzy(dizzy: false);
		if (eyes != null)
		{
			foreach (FurnitureEye furnitureEye in eyes)
			{
				furnitureEye.SetDizzy(on: false);
			}
		}
	}
	private Hitable.HitResult OnHit(HitData hitData)
	{
		// The debounce and the death check come first and return None without touching health.
		if (lastHitTime > Time.time - 0.2f || movement.state == FurnitureMovement.State.Death)
		{
			return Hitable.HitResult.None;
		}
		// When the attacker's facing is more than 50 degrees from this piece's facing, the hit
		// staggers the attacker and does no damage. lastHitTime is not updated in that case.
		if (weakPoint)
		{
			if (Vector3.Angle(transform.forward, hitData.hitBy.forward) > 50f)
			{
				SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("stagger", hitData.hitPos, 4);
				return Hitable.HitResult.Stagger;
			}
		}
		lastHitTime = Time.time;
		// A hit of strength 2 removes 1 health, so the fallback health of 2 survives exactly one
		// such hit.
		health -= hitData.strength * 0.5f;
		ParticleSystem particleSystem = SingletonMonoBehaviour<ParticlesManager>.instance.GetParticleSystem("woodDebrisHit");
		particleSystem.transform.position = hitData.hitPos;
		particleSystem.transform.LookAt(hitData.hitBy.position);
		Vector3 eulerAngles = particleSystem.transform.eulerAngles;
		eulerAngles.z = -90f;
		particleSystem.transform.eulerAngles = eulerAngles;
		particleSystem.startColor = eyeColor;
		particleSystem.Emit(10);
		Bounds bounds = GetComponent<Collider>().bounds;
		Vector3 center = bounds.center;
		Vector3 toHitter = (hitData.hitBy.position - transform.position).normalized;
		// Hit effects appear one unit from the collider's center, in the direction of the hitter.
		Vector3 hitEffectPos = center + toHitter;
		if (health > 0f)
		{
			SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("weaponHit", hitEffectPos, 10);
			SingletonMonoBehaviour<AudioHub>.instance.Play("furnitureHit", center);
			SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureOuch", center);
			movement.Hit();
			// Flattens the direction to horizontal and then adds a 0.2 upward tilt. The impulse of
			// 5 pushes away from the hitter, but not while attacking.
			toHitter.y = 0f;
			toHitter.Normalize();
			toHitter.y = 0.2f;
			if (movement.state != FurnitureMovement.State.Attacking)
			{
				body.AddForce(-toHitter * 5f, ForceMode.Impulse);
			}
			return Hitable.HitResult.Default;
		}
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("weaponHit", hitEffectPos, 10);
		SingletonMonoBehaviour<AudioHub>.instance.Play("furnitureHit", center);
		SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureOuch", center);
		movement.Hit(death: true);
		if (cullable != null)
		{
			// Unsubscribes so that a dead piece is no longer moved between rooms.
			cullable.OnCull -= OnCull;
		}
		// The kill is counted and reported right away, while the visual break follows after a
		// short delay.
		StartCoroutine(DelayedDeath(hitEffectPos));
		SingletonMonoBehaviour<GameController>.instance.playerStats.kills++;
		SingletonMonoBehaviour<KillRoomController>.instance.FurnitureDefeated(this);
		return Hitable.HitResult.Default;
	}
	/// <summary>
	/// Waits 0.15 seconds, then detaches the aura, releases the eyes, splits the collider into
	/// trash and plays the break effects.
	/// </summary>
	private IEnumerator DelayedDeath(Vector3 explodePos)
	{
		yield return new WaitForSeconds(0.15f);
		auraEffect.Die();
		FleeEyes();
		Collider coll = GetComponent<Collider>();
		Transform split = SingletonMonoBehaviour<SplitterTransform>.instance.GetTransformed(coll);
		splitable.Split(split, trashIsBox);
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("breakDust", split.position, 40);
		ParticleSystem ps = SingletonMonoBehaviour<ParticlesManager>.instance.GetParticleSystem("furnitureKilledShine");
		ps.transform.position = explodePos;
		int lightStreaks = 5;
		for (int streaks = 0; streaks < lightStreaks; streaks++)
		{
			// Five streaks fan across 180 degrees, at rotations of -90, -54, -18, 18 and 54
			// degrees.
			ps.startRotation = (-90f + 180f / lightStreaks * streaks) * Mathf.Deg2Rad;
			ps.Emit(1);
		}
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("furnitureKilledSmoke", explodePos, 20);
		SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("woodDebris", split.position, 15, eyeColor);
		SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureDies", explodePos);
		SingletonMonoBehaviour<AudioHub>.instance.Play("furnitureBreak", explodePos);
	}
	/// <summary>
	/// Spawns one fleeing eye at each eye's pose, tinted with eyeColor.
	/// </summary>
	private void FleeEyes()
	{
		FleeingEye fleeingEyePrefab = SingletonMonoBehaviour<LivingFurnitureHelper>.instance.fleeingEyePrefab;
		for (int i = 0; i < eyes.Length; i++)
		{
			FurnitureEye furnitureEye = eyes[i];
			FleeingEye fleeingEye = Object.Instantiate(fleeingEyePrefab);
			fleeingEye.transform.position = furnitureEye.transform.position;
			fleeingEye.transform.rotation = furnitureEye.transform.rotation;
			fleeingEye.Recolor(eyeColor);
		}
	}
	public void RecolorEyes(Color color)
	{
		// The color is stored even when no eyes exist yet, so later debris and fleeing eyes still
		// use it.
		eyeColor = color;
		if (eyes == null)
		{
			return;
		}
		foreach (FurnitureEye furnitureEye in eyes)
		{
			furnitureEye.Recolor(color);
		}
	}
	private void FixedUpdate()
	{
		// Movement stops being driven once the state is Death.
		if (transform != null && movement.state != FurnitureMovement.State.Death)
		{
			movement.UpdateMovement();
		}
	}
}
