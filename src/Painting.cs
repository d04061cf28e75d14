/*
 * Waits until the end of the first frame, then gives the child renderer at index rendererChild a
 * random texture from resourceFolder.
 */
using UnityEngine;
using System.Collections;

public class Painting : CopyableFurnitureBehavior {
	MeshRenderer paintingRenderer;
	public int rendererChild = 1;
	public string resourceFolder = "Paintings";

	IEnumerator Start() {
		yield return new WaitForEndOfFrame();
		paintingRenderer = GetComponentsInChildren<MeshRenderer>()[rendererChild];
		paintingRenderer.material.mainTexture = UniqueResourceManager.instance.GetRandomResource<Texture>(resourceFolder);
	}
}
