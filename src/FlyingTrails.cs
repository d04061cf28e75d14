/*
 * Empty component; its presence on an object is all it adds.
 */
using UnityEngine;

public class FlyingTrails : MonoBehaviour
{
}
