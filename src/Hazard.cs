/*
 * Marker for objects that hurt the player; PlayerBody.Attacked reads its position.
 */
using UnityEngine;

public class Hazard : MonoBehaviour
{
}
