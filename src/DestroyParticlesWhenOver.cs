/*
 * Stops its particle system and destroys the object once no particles remain alive; Update polls
 * this each frame while the component is enabled.
 */
using UnityEngine;

public class DestroyParticlesWhenOver : MonoBehaviour
{
	public void StopAndDestroy ()
	{
		GetComponent<ParticleSystem> ().Stop ();
		enabled = true;
	}

	void Update ()
	{
		ParticleSystem particleSystem = GetComponent<ParticleSystem> ();
		if (!particleSystem.IsAlive ()) {
			Destroy (gameObject);
		}
	}
}
