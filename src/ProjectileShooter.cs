/*
 * Charges and fires projectiles. StartCharge enables the component, restarts the charge particles
 * at half speed and plays the charge sound. While enabled, Update raises the playback speed. Shoot
 * stops charging, puffs smoke and spawns a projectile at its own pose, which carries a prop from
 * the style given to SetStyle.
 */
using System.Collections;
using UnityEngine;

public class ProjectileShooter : MonoBehaviour
{
	public ParticleSystem chargeParticles;
	public ParticleSystem shootSmokeParticles;
	private RoomStyle style;
	public AudioSource chargeSource;
	public void StartCharge()
	{
		enabled = true;
		chargeParticles.Clear();
		chargeParticles.time = 0f;
		chargeParticles.playbackSpeed = 0.5f;
		chargeParticles.Play();
		SingletonOverScenes<AudioManager>.instance.PlayWithSource(SingletonMonoBehaviour<AudioHub>.instance.GetSoundEffect("projectileCharge"), chargeSource);
	}
	public void Stop()
	{
		chargeParticles.playbackSpeed = 1f;
		chargeParticles.Stop();
		enabled = false;
		chargeSource.Stop();
	}
	public void SetStyle(RoomStyle roomStyle)
	{
		style = roomStyle;
	}
	public void Shoot()
	{
		Stop();
		shootSmokeParticles.Emit(20);
		SingletonMonoBehaviour<AudioHub>.instance.Play("projectileShoot", transform.position);
		Projectile projectile = Object.Instantiate(SingletonMonoBehaviour<LivingFurnitureHelper>.instance.projectilePrefab);
		projectile.transform.position = transform.position;
		projectile.transform.rotation = transform.rotation;
		// Passing the parent lets the projectile ignore the colliders of the furniture holding
		// this shooter.
		projectile.parent = transform.parent;
		// SetStyle must have been called with an instance from RoomStyle.CreateInstance, because
		// SetProp reads propNames.
		projectile.SetProp(style);
	}
	private IEnumerator DelayedDelete()
	{
		yield return new WaitForSeconds(3f);
		Object.Destroy(gameObject);
	}
	private void Update()
	{
		// Adds 1 per second, so after 1.5 seconds of charging the speed is 2.0.
		chargeParticles.playbackSpeed += Time.deltaTime;
	}
}
