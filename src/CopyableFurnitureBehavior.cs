/*
 * Empty MonoBehaviour base that furniture behaviours such as Painting derive from.
 */
using UnityEngine;

public class CopyableFurnitureBehavior : MonoBehaviour {

}
