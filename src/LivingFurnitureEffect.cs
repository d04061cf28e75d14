/*
 * Aura particles around a living piece. Start picks a random default tint from pickAColor.
 * ChangeColor either sets a tint at once or fades to it over time. Die detaches the effect, stops
 * emission, turns the live particles inward and enables the destroyer.
 */
using System.Collections;
using UnityEngine;

public class LivingFurnitureEffect : MonoBehaviour
{
	public ParticleSystem pSystem;
	public Color[] pickAColor;
	[HideInInspector]
	public Color defaultColor;
	public Color attackColor;
	private ParticleSystemRenderer ren;
	private ParticleSystem.Particle[] particles;
	public DestroyParticlesWhenOver destroyer;
	private void Start()
	{
		ren = GetComponent<ParticleSystemRenderer>();
		defaultColor = pickAColor[Random.Range(0, pickAColor.Length)];
		ChangeColor(defaultColor);
		pSystem.startColor = Color.white;
	}
	public void Begin()
	{
		pSystem.Emit(5);
		pSystem.Play();
	}
	public void ChangeColor(Color color)
	{
		// renderer.material gives this renderer its own material instance, so a tint does not
		// affect other auras.
		ren.material.SetColor("_TintColor", color);
	}
	public void ChangeColor(Color color, float changeTime)
	{
		// A new fade replaces any running one and starts from whatever tint is current.
		StopAllCoroutines();
		StartCoroutine(ChangeColorRoutine(color, changeTime));
	}
	private IEnumerator ChangeColorRoutine(Color color, float changeTime)
	{
		Color currentColor = ren.material.GetColor("_TintColor");
		float timer = 0f;
		// With a changeTime of zero or less, the loop never runs and the tint stays as it is.
		while (timer < changeTime)
		{
			timer += Time.deltaTime;
			float t = Mathf.Clamp01(timer / changeTime);
			ren.material.SetColor("_TintColor", Color.Lerp(currentColor, color, t));
			yield return null;
		}
	}
	public void Die()
	{
		// The buffer is only reallocated when it is missing or smaller than maxParticles.
		if (particles == null || particles.Length < pSystem.maxParticles)
		{
			particles = new ParticleSystem.Particle[pSystem.maxParticles];
		}
		pSystem.Stop();
		// Detaching lets the particles outlive the furniture that is being split apart.
		transform.parent = null;
		int particleCount = pSystem.GetParticles(particles);
		for (int i = 0; i < particleCount; i++)
		{
			Vector3 position = particles[i].position;
			position.y = 0f;
			Vector3 center = transform.position;
			center.y = 0f;
			Vector3 direction = (center - position).normalized;
			// The horizontal direction toward the center is written into the velocity's x and y,
			// at a speed of 2.
			direction.y = direction.z;
			direction.z = 0f;
			particles[i].velocity = direction * 2f;
		}
		pSystem.SetParticles(particles, particleCount);
		destroyer.enabled = true;
	}
}
