/*
 * Component with an empty body, adding no fields or behaviour.
 */
using UnityEngine;

public class WarpHole : MonoBehaviour
{
}
