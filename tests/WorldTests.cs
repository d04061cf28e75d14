/*
 * Tests terrain editing, chunk meshing, chunk materials, projectiles and the game-over flow
 * against a running scene. Each test drives the engine through GameTest's Run commands and checks
 * the scene, the log text Run returns or the status line. Find and Faces are helpers: Find locates
 * the first active component among the engine's objects, and Faces counts chunk mesh quads while
 * checking mesh consistency.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	/// <summary>
	/// Returns null when no active object carries a T.
	/// </summary>
	static T Find<T> () where T : Component
	{
		return EngineLoop.Objects.Select (go => go.GetComponent<T> ()).FirstOrDefault (c => c != null && c.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// A null materialId counts faces in every mesh of the chunk.
	/// </summary>
	static int Faces (Chunk chunk, string materialId = null)
	{
		int faces = 0;
		foreach (var mesh in chunk.meshData.meshes) {
			// Each face is a quad of 4 vertices and 6 triangle indices, so 2 faces give 8*6 = 12*4
			// = 48.
			Assert.Equal (mesh.Value.vertices.Count * 6, mesh.Value.triangles.Count * 4);
			Assert.Equal (mesh.Value.vertices.Count, mesh.Value.uv.Count);
			if (materialId == null || mesh.Key == materialId) {
				faces += mesh.Value.vertices.Count / 4;
			}
		}
		// The chunk's material list must follow the mesh keys in order, each mapped through
		// GetMaterial.
		Assert.Equal (chunk.meshData.meshes.Keys.Select (MultiMaterialManager.instance.GetMaterial), chunk.materials);
		return faces;
	}

	[Fact]
	public void EditTerrainReadsAndSetsTheBlockAtAHitOnAChunk ()
	{
		Chunk chunk = EngineLoop.Objects.Select (go => go.GetComponent<Chunk> ()).First (c => c != null && c.pos.Equals (new WorldPos (0, 0, 0)));
		// 2.7 and 4.05 divided by 0.45 give 6 and 9, matching block (6,0,9) and the 0.45 step used
		// below.
		RaycastHit hit = new RaycastHit { collider = chunk.gameObject.AddComponent<BoxCollider> (), point = new Vector3 (2.7f, 0.225f, 4.05f), normal = Vector3.up };
		Block floor = EditTerrain.GetBlock (hit);
		Assert.Same (World.instance.GetBlock (6, 0, 9), floor);
		Assert.IsType<BlockMulti> (floor);
		// Passing true selects the neighbour along the hit normal, which is air above the floor.
		Assert.IsType<BlockAir> (EditTerrain.GetBlock (hit, true));
		string top = floor.TexturePosition (Direction.up).materialId;
		int faces = Faces (chunk), topFaces = Faces (chunk, top);

		Assert.True (EditTerrain.SetBlock (hit, floor, true));
		Assert.Same (floor, World.instance.GetBlock (6, 1, 9));
		// The new cube shows its top and four sides (5 faces) and hides the floor's top face: 5 -
		// 1 = +4, while the top-material count stays unchanged.
		Assert.Equal (faces + 4, Faces (chunk));
		Assert.Equal (topFaces, Faces (chunk, top));
		// Moves the hit up one block so it lands on the placed cube, whose removal restores the
		// original count.
		hit.point += Vector3.up * 0.45f;
		Assert.True (EditTerrain.SetBlock (hit, new BlockAir ()));
		Assert.Equal (faces, Faces (chunk));

		// A collider that does not belong to a chunk makes both calls fail.
		hit.collider = Scene.player.GetComponent<Collider> ();
		Assert.False (EditTerrain.SetBlock (hit, floor));
		Assert.Null (EditTerrain.GetBlock (hit));
	}

	[Fact]
	public void ChunkMaterialsTakeTheirColoursFromTheMaterialId ()
	{
		MultiMaterialManager materials = MultiMaterialManager.instance;
		Material mat = materials.GetMaterial ("ABCdef");
		// The front colour comes from the character codes of the id's first three characters, and
		// the back colour from its last three.
		Assert.Equal ((Vector4)(Color)new Color32 (65, 66, 67, 255), mat.GetVector ("_FrontColor"));
		Assert.Equal ((Vector4)(Color)new Color32 (100, 101, 102, 255), mat.GetVector ("_BackColor"));
		Assert.Equal ("ABCdef", mat.name);
		// Repeated ids return the same cached material.
		Assert.Same (mat, materials.GetMaterial ("ABCdef"));
		Assert.Same (materials.defaultChunkMaterial, materials.GetMaterial (MultiMaterialManager.emptyId));
	}

	[Fact]
	public void ProjectileFliesPastItsShooterAndHitsThePlayersBody ()
	{
		LivingFurniture wardrobe = FurnitureTests.Living ("Wardrobe");
		Run ("click 0");
		ProjectileShooter shooter = wardrobe.GetComponentInChildren<ProjectileShooter> ();
		RoomStyle style = Scene.House.GetRoomsegment (wardrobe.transform.position).partOfRoom.GetRoomStyle ();
		shooter.SetStyle (style);
		shooter.transform.rotation = wardrobe.transform.rotation;
		shooter.Shoot ();
		Projectile shot = Find<Projectile> ();
		Assert.Contains (shot.propHolder.GetChild (0).name.Replace ("(Clone)", ""), style.propNames);
		Vector3 start = shot.transform.position, ahead = wardrobe.transform.forward;
		Run ("frames 10");
		// After 10 frames the shot has moved one unit along the wardrobe's forward axis.
		Assert.True (Vector3.Distance (start + ahead, shot.transform.position) < 1e-3f);
		// The player's body is placed 0.8 below the shot's next position so the shot hits it and
		// is destroyed.
		Scene.player.transform.position = shot.transform.position + ahead + Vector3.down * 0.8f;
		Run ("frames 10");
		Assert.True (shot == null);
		Assert.Contains ("life 0.80/1.00", Run ("status"));
		Assert.Equal (20, ParticlesManager.instance.GetParticleSystem ("projectileDestroy").emitCount);
		Assert.Equal (10, ParticlesManager.instance.GetParticleSystem ("sparks").emitCount);
	}

	[Fact]
	public void AttackedPlayerLosesLifeAndAtNoLifeTheGameIsOver ()
	{
		Run ("click 0");
		Run ("goto 3 0 0");
		Run (FurnitureTests.InFrontOf (FurnitureTests.Living (3, 0, 0), 0.6f));
		Assert.Contains ("life 0.80/1.00", Run ("frames 100") + Run ("status"));
		HurtDirection marker = Find<HurtDirection> ();
		Assert.Equal (135, marker.transform.eulerAngles.z, 2);
		GameController.instance.playerStats.kills = 2;
		GameController.instance.playerStats.eyes = 5;
		// Life set to the size of one earlier hit (1.00 to 0.80), so the next attack brings it to
		// zero.
		GameController.instance.playerLife.life = 0.2f;
		string log = Run ("frames 150");
		Assert.Contains ("[ui] GameOverHeader: GAME OVER", log);
		Assert.Contains ("[ui] Kills: 2", log);
		Assert.Contains ("[ui] Eyes: 5", log);
		Assert.Matches (@"\[ui\] Time: 0:0\d", log);
		Assert.Contains ("life 0.00/1.00, kills 2, eyes 5, keys 0, input gameover", Run ("status"));
		// Space does not leave game over; Return requests scene 0.
		Assert.DoesNotContain ("[scene]", Run ("key Space"));
		Assert.Contains ("[scene] asked for 0", Run ("key Return"));
	}

	[Fact]
	public void GameOverAlsoEndsWithEscapeOrARightClick ()
	{
		GameOver.instance.Activate ();
		Assert.Contains ("[scene] asked for 0", Run ("click 1"));
		// Rebuilds scene 1 with a fresh host so that the Escape case starts from a new game.
		Scene.Build (1);
		host = new Host ();
		Run ("frames 30");
		GameOver.instance.Activate ();
		Assert.Contains ("[scene] asked for 0", Run ("key Escape"));
	}
}
