/*
 * Moves a cullable out of every segment of its old room into one target segment.
 */
using UnityEngine;

public class OcclusionCullingManager : SingletonMonoBehaviour<OcclusionCullingManager>
{
	public void ChangePlace (Cullable c, Room fromRoom, RoomSegment toSegment)
	{
		foreach (RoomSegment seg in fromRoom.segments) {
			seg.cullables.Remove (c);
		}
		toSegment.cullables.Add (c);
	}
}
