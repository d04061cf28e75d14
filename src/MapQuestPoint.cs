/*
 * Holds only the Type enum for quest markers: none, treasure or question mark.
 */
using UnityEngine;

public class MapQuestPoint : MonoBehaviour
{
	public enum Type
	{
		None,
		Treasure,
		QuestionMark
	}
}
