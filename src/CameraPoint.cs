/*
 * Marker component whose transform gives a camera position and rotation.
 */
using UnityEngine;

public class CameraPoint : MonoBehaviour
{
}
