/*
 * Moves the camera to a CameraPoint in world space and back to the parent and local pose it had in
 * Start; Start must run before DefaultPoint.
 */
using UnityEngine;

public class CameraController : SingletonMonoBehaviour<CameraController>
{
	public Transform cam;

	Transform defaultParent;
	Vector3 defaultPosition;
	Quaternion defaultRotation;

	void Start ()
	{
		defaultParent = cam.parent;
		defaultPosition = cam.localPosition;
		defaultRotation = cam.localRotation;
	}

	public void MoveToPoint (CameraPoint point)
	{
		cam.parent = null;
		cam.position = point.transform.position;
		cam.rotation = point.transform.rotation;
	}

	public void DefaultPoint ()
	{
		cam.parent = defaultParent;
		cam.localPosition = defaultPosition;
		cam.localRotation = defaultRotation;
	}
}
