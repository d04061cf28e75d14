/*
 * Covers how the player uses props and how furniture reacts to them: med kits, thrown and fragile
 * props, furniture doors, drawers, and destroyable furniture that breaks into trash. It uses the
 * SceneObjectTest helpers and compares particle emit counts before and after each action.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests : SceneObjectTest
{
	[Fact]
	public void MedKitHealsUpToTheMaximumAndIsUsedUp ()
	{
		LifeMeter life = GameController.instance.playerLife;
		life.life = 0.5f;
		HealthProp kit = Put<HealthProp> ("Props/MedKit");
		int health = Emitted ("health");
		Assert.Contains ("UsedUp", Run ("use MedKit"));
		// A kit raises life from 0.5 to 0.9, adding 0.4. A second kit at 0.9 stops at 1 rather
		// than reaching 1.3.
		Assert.Equal (0.9f, life.life, 4);
		Assert.Equal (health + 10, Emitted ("health"));
		Assert.True (kit == null);
		Put<HealthProp> ("Props/MedKit");
		Run ("use MedKit");
		Assert.Equal (1, life.life);

		Prop book = Put<Prop> ("Props/Book");
		// A prop that does not heal is thrown on use and stays in the scene.
		Assert.Contains (": Throw", Run ("use Book"));
		Assert.True (book != null);
	}

	[Fact]
	public void ThrownPropMakesLivingFurnitureDizzyAndBreaks ()
	{
		Run ("click 0");
		Run ("goto 1 0 0");
		LivingFurniture chair = Near<LivingFurniture> ("Chair");
		Prop book = Put<Prop> ("Props/Book");
		Run ("throw Book");
		// The book is moved into the chair's collider. One frame later the chair is dizzy, the
		// book is destroyed and 6 debris particles have been emitted.
		book.transform.position = chair.GetComponent<Collider> ().bounds.center;
		int debris = Emitted ("propDebris");
		Run ("frames 1");
		Assert.Equal (FurnitureMovement.State.Dizzy, chair.movement.state);
		Assert.True (book == null);
		Assert.Equal (debris + 6, Emitted ("propDebris"));
	}

	[Fact]
	public void OnlyAThrownFragilePropBreaksOnLanding ()
	{
		Run ("click 0");
		DestroyableFurniture chair = Chair ("Vase");
		Run (FurnitureTests.InFrontOf (chair, 0.5f));
		Prop vase = Near<Prop> ("Vase"), book = Near<Prop> ("Book");
		Collider seat = chair.GetComponent<Collider> ();
		Run ("throw Book");
		// Thrown from 0.5 units in front of the chair, the vase breaks and the book survives.
		Run ("throw Vase");
		Assert.True (vase == null);
		Assert.True (book != null);

		Prop other = Put<Prop> ("Props/Vase");
		Run ("frames 1");
		// A vase that is only made physical and dropped onto the seat, without being thrown,
		// survives.
		other.MakePhysical ();
		other.transform.position = seat.bounds.center;
		Run ("frames 2");
		Assert.True (other != null);
	}

	[Fact]
	public void FurnitureDoorOpensClosesAndAHitClosesIt ()
	{
		Run ("click 0");
		Run ("goto 1 0 2");
		FurnitureDoor leaf = Near<FurnitureDoor> ("WardrobeLeaf");
		Run ("interact WardrobeLeaf");
		Run ("frames 30");
		// After opening, the leaf stands at 270 degrees and its collider is a trigger. Closing
		// returns it to 0 with a solid collider.
		Assert.Equal (270, leaf.transform.localEulerAngles.y, 2);
		Assert.True (leaf.GetComponent<Collider> ().isTrigger);
		Run ("interact WardrobeLeaf");
		Run ("frames 30");
		Assert.Equal (0, leaf.transform.localEulerAngles.y, 2);
		Assert.False (leaf.GetComponent<Collider> ().isTrigger);
		// Hitting a closed leaf leaves it at 0. Hitting an open leaf closes it and disables its
		// Hitable.
		Run ("hit WardrobeLeaf");
		Run ("frames 30");
		Assert.Equal (0, leaf.transform.localEulerAngles.y, 2);
		Run ("interact WardrobeLeaf");
		Run ("frames 30");
		Run ("hit WardrobeLeaf");
		Run ("frames 30");
		Assert.Equal (0, leaf.transform.localEulerAngles.y, 2);
		Assert.False (leaf.GetComponent<Hitable> ().enabled);

		Run ("goto 1 0 0");
		leaf = Near<FurnitureDoor> ("WardrobeLeaf");
		Run ("interact WardrobeLeaf");
		Run ("hit WardrobeLeaf");
		// The leaf in segment (1,0,0) belongs to living furniture, so a hit leaves its Hitable
		// enabled.
		Assert.True (leaf.isLiving);
		Assert.True (leaf.GetComponent<Hitable> ().enabled);
	}

	[Fact]
	public void DrawerSlidesOutBackAndAHitClosesIt ()
	{
		Run ("click 0");
		Run ("goto 3 0 3");
		Furniture dresser = Put<Furniture> ("Furniture/Dresser");
		dresser.transform.position = Scene.player.transform.position;
		FurnitureDrawer drawer = dresser.GetComponentInChildren<FurnitureDrawer> ();
		// The drawer is pushed 0.1 out before its first frame, so 0.1 becomes its closed position
		// and opening slides it 1 unit further, to 1.1.
		drawer.transform.localPosition += Vector3.forward * 0.1f;
		Run ("frames 1");
		Run ("interact " + drawer.name);
		Run ("frames 25");
		Assert.Equal (1.1f, drawer.transform.localPosition.z, 3);
		Run ("interact " + drawer.name);
		Run ("frames 25");
		Assert.Equal (0.1f, drawer.transform.localPosition.z, 3);
		Run ("interact " + drawer.name);
		Run ("frames 25");
		// Hitting the open drawer returns it to 0.1 with a solid collider.
		Run ("hit " + drawer.name);
		Run ("frames 25");
		Assert.Equal (0.1f, drawer.transform.localPosition.z, 3);
		Assert.False (drawer.GetComponent<Collider> ().isTrigger);
	}

	[Fact]
	public void HitDestroyableFurnitureSplitsIntoTrashAndFreesItsProps ()
	{
		Run ("click 0");
		DestroyableFurniture chair = Chair ("");
		Run (FurnitureTests.InFrontOf (chair, 0.5f));
		Prop prop = chair.GetComponentInChildren<Prop> ();
		int trash = EngineLoop.Objects.Count (g => g.GetComponent<Trash> ()), dust = Emitted ("breakDust"), debris = Emitted ("woodDebris");
		// The hit destroys the chair and adds 4 Trash objects, 40 dust and 15 wood debris
		// particles. The held prop is unparented and falls freely.
		Assert.Contains (": Default", Run ("hit Chair"));
		Assert.True (chair == null);
		Assert.Equal (trash + 4, EngineLoop.Objects.Count (g => g.GetComponent<Trash> ()));
		Assert.Equal (dust + 40, Emitted ("breakDust"));
		Assert.Equal (debris + 15, Emitted ("woodDebris"));
		Assert.Null (prop.transform.parent);
		Assert.False (prop.GetComponent<Rigidbody> ().isKinematic);

		Run ("goto 3 0 0");
		DestroyableFurniture living = Near<DestroyableFurniture> ("(L)");
		// Living destroyable furniture, marked "(L)", survives the same hit.
		Run ("hit (L)");
		Assert.True (living != null);
	}
}
