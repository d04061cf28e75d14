/*
 * Looks up sound effects by name and plays them on the hub's own AudioSource, at a world position
 * now or after a delay, or on a source the caller passes in.
 */
using System.Collections;
using UnityEngine;

public class AudioHub : SingletonMonoBehaviour<AudioHub>
{
	[System.Serializable]
	public class SoundEffect
	{
		public string name;
		public AudioClip clip;
		public float volume = 1.0f;
	}

	public SoundEffect[] soundEffects;

	/// <summary>
	/// Linear scan in which the first entry with the name wins; an unknown name logs a warning and
	/// returns null, which every Play method treats as doing nothing.
	/// </summary>
	public SoundEffect GetSoundEffect (string name)
	{
		foreach (SoundEffect sound in soundEffects) {
			if (sound.name == name) {
				return sound;
			}
		}

		Debug.LogWarning ("No sound effect named " + name);
		return null;
	}

	public void Play (string name)
	{
		SoundEffect sound = GetSoundEffect (name);
		if (sound != null) {
			GetComponent<AudioSource> ().PlayOneShot (sound.clip, sound.volume);
		}
	}

	/// <summary>
	/// Final volume is the effect's volume times the argument, e.g. 0.8 and 0.5 give 0.4; a
	/// positive delay waits in a coroutine on this hub.
	/// </summary>
	public void Play (string name, Vector3 position, float delay = 0, float volume = 1)
	{
		SoundEffect sound = GetSoundEffect (name);
		if (sound == null) {
			return;
		}

		if (delay > 0) {
			StartCoroutine (PlayDelayed (sound, position, delay, volume));
		} else {
			AudioSource.PlayClipAtPoint (sound.clip, position, sound.volume * volume);
		}
	}

	IEnumerator PlayDelayed (SoundEffect sound, Vector3 position, float delay, float volume)
	{
		yield return new WaitForSeconds (delay);
		AudioSource.PlayClipAtPoint (sound.clip, position, sound.volume * volume);
	}

	public void PlayOneShot (string name, AudioSource source)
	{
		SoundEffect sound = GetSoundEffect (name);
		if (sound != null) {
			source.PlayOneShot (sound.clip, sound.volume);
		}
	}
}
