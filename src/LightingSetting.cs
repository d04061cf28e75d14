/*
 * Serializable bundle of ambient sky, equator and ground colours and intensities.
 */
using UnityEngine;

[System.Serializable]
public class LightingSetting
{
    public Color skyColor;
    public Color equatorColor;
    public Color groundColor;
    public float ambientIntensity = 1;
    public float reflectionIntensity = 1;
}
