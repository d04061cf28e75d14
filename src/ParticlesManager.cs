/*
 * Finds named particle systems and emits from them at a position by moving the shared system
 * there.
 */
using UnityEngine;

public class ParticlesManager : SingletonMonoBehaviour<ParticlesManager>
{
	public ParticleSystem[] particleSystems;

	/// <summary>
	/// Returns the first system whose object name matches; otherwise it logs a warning and returns
	/// null, which makes both emit methods do nothing.
	/// </summary>
	public ParticleSystem GetParticleSystem (string name)
	{
		foreach (ParticleSystem ps in particleSystems) {
			if (ps.gameObject.name == name) {
				return ps;
			}
		}

		Debug.LogWarning ("No particle system named " + name);
		return null;
	}

	public void EmitAtPosition (string name, Vector3 position, int count)
	{
		ParticleSystem ps = GetParticleSystem (name);
		if (ps != null) {
			ps.transform.position = position;
			ps.Emit (count);
		}
	}

	public void EmitAtPosition (string name, Vector3 position, int count, Color color)
	{
		ParticleSystem ps = GetParticleSystem (name);
		if (ps != null) {
			ps.transform.position = position;
			// The start colour stays set, so later emits through the other overload keep this
			// colour.
			ps.startColor = color;
			ps.Emit (count);
		}
	}
}
