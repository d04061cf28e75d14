// Stand-in for the Unity engine: audio sources count what they play (nothing is heard).
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public static List<AudioClip> playedAtPoint = new List<AudioClip> ();
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public int playCount { get; private set; }

		public void Play () {
			// Unlike Unity, stays true until Stop.
			isPlaying = true;
			playCount++;
		}

		public void Stop () { isPlaying = false; }

		public void PlayOneShot (AudioClip clip, float volumeScale) { playCount++; }

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume) { playedAtPoint.Add (clip); }
	}
}
