/*
 * Tracks the user's session time and latest score from game events, and classifies the user as
 * Novice, Midcore or Hardcore. Awake subscribes to the events and sets the score thresholds.
 * OnEnable resets the counters, and respawn re-enables the component. Update adds time only while
 * the component is enabled. Game over disables it and folds the session into the profile averages
 * before saving. Both classifiers blend the current value with the profile average once it passes
 * the novice threshold.
 */
using Game.Profiles;
using Core.Security;

namespace Game.Simulation {
	
	/// <summary>
	/// Represents a statistics of user and game.
	/// </summary>
	public class Statistics : Core.Singleton<Statistics> {

		/// <summary>
		/// These are 90 and 120 seconds.
		/// </summary>
		private float noviceSessionDuration = 60f * 1.5f; // seconds
		private float midcoreSessionDuration = 60f * 2; // seconds

		private float sessionDuration;
		private EncryptedInt currentUserScores;
		private int noviceScoresLevel;
		private int midcoreScoresLevel;

		protected override void Awake() {
			base.Awake();

			ListenTo (GameEvent.USER_FLEET_RESPAWN, OnNewSessionStarted);
			ListenTo<EncryptedInt>(GameEvent.USER_FLEET_SCORES_CHANGED, OnUserScoresChanged);
			ListenTo<EncryptedInt, EncryptedInt, EncryptedInt>(GameEvent.GAME_OVER, OnSessionEnded);

			// These thresholds are worth 10 and 20 killed ships.
			noviceScoresLevel = Config.main.scoresForKilledShip * 10;
			midcoreScoresLevel = Config.main.scoresForKilledShip * 20;
		}
		
		private void OnEnable() {
			this.sessionDuration = 0f;
			this.currentUserScores = new EncryptedInt(0);
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			Ignore (GameEvent.USER_FLEET_RESPAWN, OnNewSessionStarted);
			Ignore<EncryptedInt>(GameEvent.USER_FLEET_SCORES_CHANGED, OnUserScoresChanged);
			Ignore<EncryptedInt, EncryptedInt, EncryptedInt>(GameEvent.GAME_OVER, OnSessionEnded);
		}

		private void OnNewSessionStarted() {
			// Re-enabling a disabled component makes Unity call OnEnable, which resets the
			// duration and score for the new session.
			enabled = true;
		}

		private void OnUserScoresChanged(EncryptedInt scores) {
			currentUserScores = new EncryptedInt(scores.value);
		}

		private void OnSessionEnded(EncryptedInt scores, EncryptedInt totalKilledShips, EncryptedInt totalDestroyedFleets) {
			enabled = false;

			// calculate avg user statistics
			Profile.main.avgScores = (((EncryptedInt)Profile.main.avgScores + currentUserScores) / 2).value;
			// Each new session counts for half: an average of 100 s and a 60 s session give 80 s.
			Profile.main.avgSessionDuration = (Profile.main.avgSessionDuration + sessionDuration) * 0.5f;
			Profile.main.lastScores = scores;
			if (scores > Profile.main.bestScores)
				Profile.main.bestScores = scores;
			Profile.main.Save();
		}

		private void Update() {
			sessionDuration += UnityEngine.Time.deltaTime;
		}

		/// <summary>
		/// Returns a user level.
		/// </summary>
		public UserLevel GetUserLevelByScores() {
			int userScores = currentUserScores.value;
			if (userScores > noviceScoresLevel) {
				// Example: with 10 points per ship the thresholds are 100 and 200. A current score
				// of 150 and an average of 50 give 100, which is Midcore.
				userScores = (((EncryptedInt)Profile.main.avgScores + currentUserScores) / 2).value;
			}

			if (userScores < noviceScoresLevel) {
				return UserLevel.Novice;
			} else if (userScores < midcoreScoresLevel) { 
				return UserLevel.Midcore;
			}
			
			return UserLevel.Hardcore;
		}

		/// <summary>
		/// Returns a user level.
		/// </summary>
		public UserLevel GetUserLevelBySessionDuration() {
			float noobDuration = sessionDuration;
			if (noobDuration > noviceSessionDuration) {
				// Example: a 100 s session and a 200 s average give 150 s, which reaches 120 and
				// so returns Hardcore.
				noobDuration = (Profile.main.avgSessionDuration + sessionDuration) * 0.5f;
			}

			if (noobDuration < noviceSessionDuration) {
				return UserLevel.Novice;
			} else if (noobDuration < midcoreSessionDuration) {
				return UserLevel.Midcore;
			}

			return UserLevel.Hardcore;
		}

	}
	
}
