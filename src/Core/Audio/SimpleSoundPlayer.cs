/*
 * Keeps one persistent sound player across scenes: the first instance becomes main and later ones
 * destroy themselves. PlaySound gets a clip from the subclass, plays it on the shared AudioSource
 * and can call back when it ends.
 */
using UnityEngine;
using System.Collections;

namespace Core.Audio
{
	[RequireComponent(typeof(AudioSource))]
	public abstract class SimpleSoundPlayer : MonoBehaviour
	{
		public delegate void OnSoundFinishedDelegate ();

		public static SimpleSoundPlayer main;
		/// <summary>
		/// Defaults to true, so nothing plays until mute is cleared.
		/// </summary>
		[Tooltip("Used to disable sounds play.")]
		public bool mute = true;

		private AudioSource source;
		
		void Awake ()
		{
			// Any later instance destroys its own object, so main keeps pointing at the first
			// player.
			if (main != null) {
				Destroy (gameObject);
				return;
			}
			main = this;
			source = GetComponent<AudioSource> ();
			DontDestroyOnLoad (gameObject);
		}
		
		/// <summary>
		/// Sounds play only while mute is false; otherwise the callback fires at once, and a missing
		/// clip does the same.
		/// </summary>
		public void PlaySound (string name, OnSoundFinishedDelegate OnSoundFinished = null, float volume = 1f)
		{
			if (!mute) {
				AudioClip clip = GetSoundBy (name);
				if (clip != null) {
					source.PlayOneShot (clip, volume);
					// The wait lasts clip.length, measured by WaitForSeconds in scaled time.
					if (OnSoundFinished != null)
						StartCoroutine (WaitForSoundEnd (clip.length, OnSoundFinished));
				} else {
					if (OnSoundFinished != null)
						OnSoundFinished ();
				}
			} else {
				if (OnSoundFinished != null)
					OnSoundFinished ();
			}
		}

		private IEnumerator WaitForSoundEnd (float duration, OnSoundFinishedDelegate OnSoundFinished)
		{
			yield return new WaitForSeconds (duration);
			OnSoundFinished ();
		}
		
		protected abstract AudioClip GetSoundBy(string name);
		
	}
}
