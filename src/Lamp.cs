/*
 * Switches a lamp with electricity. Its child Light, found even if inactive, and the component's
 * enabled flag follow each electrify call.
 */
using UnityEngine;

[RequireComponent (typeof (Electrifiable))]
public class Lamp : LightSource {
	Light light;

	// Use this for initialization
	void Start () {
		light = GetComponentInChildren<Light>(true);
		enabled = false;
		GetComponent<Electrifiable>().OnSetElectrify += OnSetElectrify;
	}

	public void OnSetElectrify(bool setOn) {
		enabled = setOn;
		light.gameObject.SetActive(setOn);
	}
}
