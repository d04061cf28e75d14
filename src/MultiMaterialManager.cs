/*
 * Hands out chunk materials keyed by a material id string. It creates each material once by
 * cloning the default chunk material and caches it for later calls. The id itself encodes the
 * colours: its first three characters give the front colour and the next three the back colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiMaterialManager : SingletonMonoBehaviour<MultiMaterialManager>
{
    public const string emptyId = " ";

    public Material defaultChunkMaterial;
    private Dictionary<string, Material> materials = new Dictionary<string, Material>();

    public Material GetMaterial(string materialId)
    {
        // Trim runs before the emptiness check, so a null id throws, while a blank id such as
        // emptyId maps to the shared default material.
        if (string.IsNullOrEmpty(materialId.Trim()))
        {
            return defaultChunkMaterial;
        }

        if (!materials.ContainsKey(materialId))
        {
            Material newMat = new Material(defaultChunkMaterial);
            Color backColor = GetColorFromMaterialId(materialId, false);
            Color frontColor = GetColorFromMaterialId(materialId, true);

            newMat.SetVector("_BackColor", backColor);
            newMat.SetVector("_FrontColor", frontColor);
            newMat.name = materialId;

            materials.Add(materialId, newMat);
        }

        return materials[materialId];
    }

    private Color GetColorFromMaterialId(string materialId, bool front)
    {
        int loc = front ? 0 : 3;
        // Each character's code becomes one byte channel; for example, "ABCxyz" gives front
        // (65,66,67) and back (120,121,122). Ids shorter than six characters make Substring throw
        // ArgumentOutOfRangeException, and codes above 255 wrap on the byte cast.
        string colorId = materialId.Substring(loc, 3);
        Color32 color = new Color32((byte)colorId[0], (byte)colorId[1], (byte)colorId[2], 255);
        return color;
    }
}
