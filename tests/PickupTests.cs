/*
 * Helpers shared by the scene tests. Near picks the component of a type, with a matching name,
 * that lies closest to the player. Put spawns a resource 2.2 units above the player. Chair finds
 * destroyable furniture that holds a named prop. Emitted reads a particle system's emit count so
 * tests can compare it before and after an action. PickupTests covers presents, treasure pickups,
 * weapons, collectibles and quest items.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class SceneObjectTest : GameTest
{
	protected static T Near<T> (string name) where T : Component
	{
		// Distance is measured from the player's position at call time. First throws when nothing
		// matches.
		return EngineLoop.Objects.Select (g => g.GetComponent<T> ()).Where (c => c != null && c.name.Contains (name))
			.OrderBy (c => Vector3.Distance (c.transform.position, Scene.player.transform.position)).First ();
	}

	protected static T Put<T> (string resource) where T : Component
	{
		T t = UnityEngine.Object.Instantiate (Resources.Load<T> (resource));
		t.transform.position = Scene.player.transform.position + Vector3.up * 2.2f;
		return t;
	}

	protected static DestroyableFurniture Chair (string prop)
	{
		// The "?." with "== true" skips furniture that holds no Prop. An empty name matches any
		// furniture holding a prop.
		return EngineLoop.Objects.Select (g => g.GetComponent<DestroyableFurniture> ()).First (c => c != null && c.GetComponentInChildren<Prop> ()?.name.Contains (prop) == true);
	}

	protected static int Emitted (string particles)
	{
		return ParticlesManager.instance.GetParticleSystem (particles).emitCount;
	}
}

public class PickupTests : SceneObjectTest
{
	[Fact]
	public void KeyFromAPresentIsPickedUp ()
	{
		Run ("click 0");
		// Contents are set straight after spawning, before the present's first frame runs.
		Put<Present> ("Present").tempContents = "Props/Treasures/Key";
		Run ("frames 1");
		Run ("interact Present");
		Run ("frames 30");
		string shown = Run ("interact Key");
		Assert.Contains ("[ui] Message: Found a key", shown);
		Assert.Contains ("[ui] Keys: 1", shown);
		Assert.Equal (1, CollectiblesInventory.instance.GetNumberOfItems (CollectibleItemType.Key));
		// Once the key is picked up it is gone, so the host finds no Interactable of that name.
		Assert.Contains ("no Interactable named Key", Run ("interact Key"));
	}

	[Fact]
	public void ShoesSetTheSideJumpAndWeaponsIgnoreInteraction ()
	{
		ShoesPickup shoes = Put<ShoesPickup> ("Props/Treasures/Shoes");
		Run ("frames 1");
		// During its first frame the pickup gains a PickupParticles child.
		Assert.Equal ("PickupParticles(Clone)", shoes.transform.GetChild (0).name);
		Assert.Contains ("[ui] Message: Found jumping shoes", Run ("interact Shoes"));
		Assert.True (shoes == null);
		// Picking up the shoes sets the side jump to power 8 and duration 0.3.
		Assert.Equal (8, GameController.instance.playerStats.sideJump.power);
		Assert.Equal (0.3f, GameController.instance.playerStats.sideJump.duration);

		Weapon bat = Put<Weapon> ("Weapons/Bat");
		Run ("frames 1");
		// Interacting with a weapon gives no "Found" message and leaves the weapon in the scene.
		Assert.DoesNotContain ("Found a bat", Run ("interact Bat"));
		Assert.True (bat != null);
	}

	[Fact]
	public void HitPresentOpensAndItsWeaponBouncesWhereItWas ()
	{
		Run ("click 0");
		Run ("goto 4 0 1");
		Present present = Near<Present> ("Present");
		Vector3 at = present.transform.position;
		int confetti = Emitted ("presentConfetti"), hit = Emitted ("weaponHit");
		Run ("hit Present");
		Assert.True (present == null);
		// Hitting the present emits 10 confetti and 10 weaponHit particles.
		Assert.Equal (confetti + 10, Emitted ("presentConfetti"));
		Assert.Equal (hit + 10, Emitted ("weaponHit"));
		Weapon sword = Near<Weapon> ("Sword");
		Assert.True (sword.gameObject.activeInHierarchy);
		// The sword appears within 0.5 units horizontally of where the present stood. It starts
		// high and, 30 frames later, is more than 0.4 units lower with its collider on.
		Assert.Equal (at.x, sword.transform.position.x, 0.5f);
		Assert.Equal (at.z, sword.transform.position.z, 0.5f);
		float top = sword.transform.position.y;
		Run ("frames 30");
		Assert.True (top > sword.transform.position.y + 0.4f);
		Assert.True (sword.GetComponent<Collider> ().enabled);
	}

	[Fact]
	public void PresentsHideTheirContentsUntilOpened ()
	{
		Present empty = Put<Present> ("Present");
		Run ("frames 1");
		int objects = EngineLoop.Objects.Count ();
		Run ("interact Present");
		Assert.True (empty == null);
		// Opening an empty present removes three objects from the scene.
		Assert.Equal (objects - 3, EngineLoop.Objects.Count ());

		Present present = Put<Present> ("Present");
		present.tempContents = "Props/MedKit";
		Run ("frames 1");
		HealthProp kit = present.GetComponentInChildren<HealthProp> (true);
		// The kit stays inactive inside the present until the present opens. It is then active and
		// unparented.
		Assert.False (kit.gameObject.activeSelf);
		Run ("interact Present");
		Assert.True (kit.gameObject.activeInHierarchy);
		Assert.Null (kit.transform.parent);
	}

	[Fact]
	public void WeaponTakesAColourIsPickedUpDroppedAndBounced ()
	{
		Weapon sword = Put<Weapon> ("Weapons/Sword");
		Run ("frames 1");
		// The sword's material colour is one of its colour list.
		Assert.Contains (sword.renderers [0].material.color, sword.colors);

		sword.transform.parent = Scene.cam;
		sword.PickedUp ();
		Assert.Equal (Vector3.one, sword.transform.localScale);
		Assert.False (sword.GetComponent<Collider> ().enabled);

		// Dropping unparents the sword. Its up axis becomes horizontal (up.y is 0), its scale
		// becomes 0.8 and its collider is turned back on.
		sword.Drop ();
		Assert.Null (sword.transform.parent);
		Assert.Equal (0, sword.transform.up.y, 3);
		Assert.Equal (Vector3.one * 0.8f, sword.transform.localScale);
		Assert.True (sword.GetComponent<Collider> ().enabled);

		Vector3 ground = sword.transform.position;
		// The bounce lifts the sword more than 0.5 units within one frame. After 30 frames it is
		// back exactly at its resting position.
		sword.BaseBounceInPlace ();
		Run ("frames 1");
		Assert.True (sword.transform.position.y > ground.y + 0.5f);
		Run ("frames 30");
		Assert.True (ground == sword.transform.position);
	}

	[Fact]
	public void CollectibleFliesToTheCameraAndReportsItsEnd ()
	{
		Run ("click 0");
		// With the timestamp set to -1 and both coins collected in the same frame, the first coin
		// moves to (0, -0.2, 0.8) while the second stays at (0, 0, 1).
		Collectible.lastCollectibleTime = -1;
		Collectible first = Collect (), second = Collect ();
		bool over = false;
		first.OnAnimationOver += () => over = true;
		Assert.Same (Camera.main.transform, first.transform.parent);
		Assert.Equal (LayerMask.NameToLayer ("HandCamera"), first.gameObject.layer);
		Assert.False (first.GetComponent<Collider> ().enabled);
		Run ("frames 5");
		Assert.Equal (new Vector3 (0, -0.2f, 0.8f), first.transform.localPosition);
		Assert.Equal (new Vector3 (0, 0, 1), second.transform.localPosition);
		Run ("frames 25");
		// The animation ends between 30 and 50 frames, raising OnAnimationOver and destroying the
		// first coin.
		Assert.False (over);
		Run ("frames 20");
		Assert.True (over);
		Assert.True (first == null);
	}

	/// <summary>
	/// A bare coin with only a BoxCollider is enough for PickedUp, which turns that collider off.
	/// </summary>
	static Collectible Collect ()
	{
		GameObject coin = new GameObject ("Coin");
		coin.AddComponent<BoxCollider> ();
		Collectible collectible = coin.AddComponent<Collectible> ();
		collectible.PickedUp ();
		return collectible;
	}

	[Fact]
	public void UsedOrDestroyedQuestItemsAreReported ()
	{
		Run ("goto 4 0 1");
		QuestItem present = Near<Present> ("Present").GetComponent<QuestItem> ();
		QuestItem warp = Near<WarpHole> ("WarpHole").GetComponent<QuestItem> ();
		Run ("interact Present");
		// Using the present records it as the first quest item used. Calling Use on the warp hole
		// appends it second.
		Assert.Equal (new[] { present }, RoomController.instance.questItemsUsed);
		Assert.False (warp.IsUsed ());
		warp.Use ();
		Assert.True (warp.IsUsed ());
		Assert.Same (warp, RoomController.instance.questItemsUsed [1]);
	}
}
