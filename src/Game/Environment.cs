/*
 * Coordinates the level: tracks the user fleet, feeds the leaderboard and reports scores through
 * FenneRa's progress. Fleets join via RegisterNewFleet, which hooks destruction handlers, adds
 * them to the leaderboard and, for the user fleet, points the follow camera at it and shows the
 * leaderboard. When the user fleet dies, the camera is detached, the leaderboard hidden, final
 * scores reported, and GAME_OVER sent after a delay.
 */
using Core.Audio;
using Core.Security;
using System.Collections;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof (Foods.FoodSpawner))]
    [RequireComponent(typeof(LeaderBoard))]
    public class Environment : Core.BaseGameEntity
    {
        private Core.Cameras.ShakingFollowCamera followCamera;
        private LeaderBoard leaderBoard;

        [Tooltip("Pause in seconds before to show the game over widget after the killing of the user ship.")]
        public float cooldownBeforeGameOver = 2.0f;

        /// <summary>
        /// Board indices passed to ReportScore: 0 scores, 1 fleet size, 2 killed ships, 3 destroyed
        /// fleets.
        /// </summary>
        private const int SCORES_LEADER_BOARD_INDEX = 0;
        private const int FLEET_SIZE_LEADER_BOARD_INDEX = 1;
        private const int SHIP_KILLED_LEADER_BOARD_INDEX = 2;
        private const int FLEET_KILLED_LEADER_BOARD_INDEX = 3;

        public static Environment main { private set; get; }
        public Fleets.User.UserFleet userFleet { private set; get; }
        public Foods.FoodSpawner foodSpawner { private set; get; }

        private void Awake()
        {
            // Overwritten by each Awake, so the most recently woken Environment is main.
            main = this;
            foodSpawner = GetComponent<Foods.FoodSpawner>();
            leaderBoard = GetComponent<LeaderBoard>();

            ListenTo<Fleets.Fleet>(GameEvent.FLEET_SIZE_CHANGED, OnFleetSizeChanged);
        }

        private void Start()
        {
            // RegisterUserFleet dereferences this camera, so the user fleet must be registered
            // after this Start has run.
            followCamera = Camera.main.GetComponent<Core.Cameras.ShakingFollowCamera>();
        }

        private void OnDestroy()
        {
            Ignore<Fleets.Fleet>(GameEvent.FLEET_SIZE_CHANGED, OnFleetSizeChanged);
        }

        private void OnFleetSizeChanged(Fleets.Fleet fleet)
        {
            // Only the user fleet's size is reported; NPC size changes, and changes while no user
            // fleet is registered, are ignored.
            if (fleet == userFleet)
            {
                FenneRa.FenneRaInstance.main.progress.ReportScore(userFleet.size, FLEET_SIZE_LEADER_BOARD_INDEX);
            }
        }

        public void RegisterNewFleet(Fleets.Fleet fleet)
        {
            // Any fleet that is not a UserFleet takes the NPC path.
            if (fleet is Game.Fleets.User.UserFleet)
            {
                RegisterUserFleet(fleet as Fleets.User.UserFleet);
            }
            else
            {
                RegisterNPCFleet(fleet as Fleets.NPC.NPCFleet);
            }

            // Every registered fleet enters the leaderboard and is removed again by its matching
            // destroyed handler.
            leaderBoard.AddFleet(fleet);
        }

        private void RegisterUserFleet(Fleets.User.UserFleet fleet)
        {
            userFleet = fleet;

            // Setup camera just after the user fleet spawning.
            followCamera.target = fleet.transform;
            userFleet.OnUserFleetDestroyed += OnUserFleetDestroyed;
            // We should not show the leaderboard when there is no user fleet on the level.
            leaderBoard.enabled = true;
        }

        private void RegisterNPCFleet(Fleets.NPC.NPCFleet fleet)
        {
            fleet.OnNpcFleetDestroyed += OnNpcFleetDestroyed;
        }

        private void OnUserFleetDestroyed(Fleets.User.UserFleet fleet)
        {
            // Detach the camera and stop to show the leader board.
            followCamera.target = null;
            leaderBoard.RemoveFleet(fleet);
            leaderBoard.enabled = false;
            // Unsubscribes through the field while it still holds the destroyed fleet; once it is
            // null, OnFleetSizeChanged stops reporting.
            userFleet.OnUserFleetDestroyed -= OnUserFleetDestroyed;
            userFleet = null;

            // Play game over sound.
            SimpleSoundPlayer.main.PlaySound("game_over", null, 1.0f);

            // Scores are read from the fleet argument because userFleet was just cleared.
            StartCoroutine(WaitForGameOver(fleet.scores, fleet.totalKilledShips, fleet.totalDestroyedFleets));
        }

        private void OnNpcFleetDestroyed(Fleets.NPC.NPCFleet fleet)
        {
            fleet.OnNpcFleetDestroyed -= OnNpcFleetDestroyed;
            leaderBoard.RemoveFleet(fleet);
        }

        private IEnumerator WaitForGameOver(EncryptedInt scores, EncryptedInt totalKilledShips, EncryptedInt totalDestroyedFleets)
        {
            FenneRa.FenneRaInstance.main.progress.ReportScore(scores.value, SCORES_LEADER_BOARD_INDEX);
            FenneRa.FenneRaInstance.main.progress.ReportScore(totalKilledShips.value, SHIP_KILLED_LEADER_BOARD_INDEX);
            FenneRa.FenneRaInstance.main.progress.ReportScore(totalDestroyedFleets.value, FLEET_KILLED_LEADER_BOARD_INDEX);

            // The three reports go out at once; only GAME_OVER waits, 2 seconds by default.
            yield return new WaitForSeconds(cooldownBeforeGameOver);
            Notify<EncryptedInt, EncryptedInt, EncryptedInt>(GameEvent.GAME_OVER, scores, totalKilledShips, totalDestroyedFleets);
        }
    }
}
