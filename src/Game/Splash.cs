using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;

namespace Game {
	
	/// <summary>
	/// Represents a splash screen to show the game logo for a while and load home screen in background.
	/// </summary>
	public class Splash : MonoBehaviour {

		[Tooltip("How many seconds to show the splash.")]
		public float duration;

		private void Start() {
			// Subscribes before loading so the Home load event is not missed.
			SceneManager.sceneLoaded += OnSceneLoaded;
			StartCoroutine(LoadHomeScreen());
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
			// Unloads build index 0, which assumes the splash scene is first in the build.
			SceneManager.UnloadSceneAsync(0);
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		private IEnumerator LoadHomeScreen() {
			yield return new WaitForSeconds(duration);
			// Additive, so the splash stays visible until Home finishes loading.
			SceneManager.LoadSceneAsync("Home", LoadSceneMode.Additive);
		}

	}
	
}
