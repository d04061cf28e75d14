/*
 * Switches a Light on when LightManager reports darkness above 0.8 and off when it falls below
 * 0.2, with a short flicker when switching on. The gap between the two thresholds means a darkness
 * value hovering in between never toggles the light back and forth.
 */
using System.Collections;
using UnityEngine;

public class Flashlight : MonoBehaviour
{
    Light lightComponent;
    LightManager manager;

    bool isOn;

	// Use this for initialization
	void Start () {
        lightComponent = GetComponent<Light>();
        // Starts dark so the first Update decides the state from the current darkness.
        lightComponent.enabled = false;
        manager = SingletonMonoBehaviour<LightManager>.instance;
    }
	
	// Update is called once per frame
	void Update () {

        if (!isOn && manager.GetDarkness() > 0.8f)
        {
            TurnOn();
        }

        if (isOn && manager.GetDarkness() < 0.2f)
        {
            TurnOff();
        }
	}

    void TurnOff()
    {
        // Ends any flicker still in progress so it cannot re-enable the light after it is switched
        // off.
        StopAllCoroutines();
        isOn = false;
        lightComponent.enabled = false;
    }

    void TurnOn()
    {
        isOn = true;
        StartCoroutine(TurnOnProcess());
    }

    /// <summary>
    /// Flicker sequence: on 0.1 s, off 0.2 s, on 0.03 s, off 0.05 s, then stays on.
    /// </summary>
    IEnumerator TurnOnProcess()
    {
        lightComponent.enabled = true;
        yield return new WaitForSeconds(0.1f);

        lightComponent.enabled = false;
        yield return new WaitForSeconds(0.2f);

        lightComponent.enabled = true;
        yield return new WaitForSeconds(0.03f);

        lightComponent.enabled = false;
        yield return new WaitForSeconds(0.05f);

        lightComponent.enabled = true;
    }
}
