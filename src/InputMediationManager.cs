/*
 * Routes input through named InputMediator components that wrap Unity's Input calls and return 0
 * or false while disabled. The manager enables only mediators whose id matches the requested one,
 * starting with the first in the array, so callers holding a mediator get real input only while it
 * is current.
 */
using UnityEngine;

public class InputMediationManager : SingletonMonoBehaviour<InputMediationManager>
{
	public InputMediator[] inputMediators;
	string currentMediator;

	void Start ()
	{
		// An empty array throws here.
		SetCurrentMediator (inputMediators [0].id);
	}

	public void SetCurrentMediator (string id)
	{
		foreach (InputMediator inputMediator in inputMediators) {
			// An id that matches nothing disables every mediator.
			inputMediator.enabled = inputMediator.id == id;
		}
	}

	public InputMediator GetMediator (string id)
	{
		foreach (InputMediator inputMediator in inputMediators) {
			if (inputMediator.id == id) {
				return inputMediator;
			}
		}

		// Unknown ids log an error and return null, so callers must check the result.
		Debug.LogError ("Incorrect id supplied for InputMediator: " + id);
		return null;
	}
}

public class InputMediator : MonoBehaviour
{
	public string id;

	public float GetAxis (string axisName)
	{
		// This is the component's enabled flag, which SetCurrentMediator toggles.
		if (enabled) {
			return Input.GetAxis (axisName);
		}

		return 0.0f;
	}

	public float GetAxisRaw (string axisName)
	{
		if (enabled) {
			return Input.GetAxisRaw (axisName);
		}

		return 0.0f;
	}

	public bool GetButton (string buttonName)
	{
		if (enabled) {
			return Input.GetButton (buttonName);
		}

		return false;
	}

	public bool GetButtonDown (string buttonName)
	{
		if (enabled) {
			return Input.GetButtonDown (buttonName);
		}

		return false;
	}

	public bool GetButtonUp (string buttonName)
	{
		if (enabled) {
			return Input.GetButtonUp (buttonName);
		}

		return false;
	}

	public bool GetKeyDown (KeyCode keyCode)
	{
		if (enabled) {
			return Input.GetKeyDown (keyCode);
		}

		return false;
	}
}
