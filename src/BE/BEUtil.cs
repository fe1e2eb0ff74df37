using UnityEngine;

namespace BE {

	/// <summary>
	/// Plays the game's sounds on its AudioSource, by index into sounds.
	/// </summary>
	public class BEUtil : MonoBehaviour {

		public static BEUtil instance;

		public AudioClip[] sounds;

		private AudioSource audioSource;

		protected void Awake() {
			instance = this;
			audioSource = GetComponent<AudioSource>();
		}

		public void SoundPlay(int index) {
			audioSource.PlayOneShot(sounds[index]);
		}
	}
}
