/*
 * Plays a sound effect through a given source by overwriting that source's clip and volume.
 */
using UnityEngine;

public class AudioManager : SingletonOverScenes<AudioManager>
{
	public void PlayWithSource (AudioHub.SoundEffect sound, AudioSource source)
	{
		source.clip = sound.clip;
		source.volume = sound.volume;
		source.Play ();
	}
}
