/*
 * Component with an empty body; SplitableToTrash adds it to each piece it spawns.
 */
using UnityEngine;

public class Trash : MonoBehaviour
{
}
