/*
 * Builds the player's fleet from the profile's chosen ship, colour, nickname and ship bonus, then
 * keeps it inactive. It places the fleet on the level when the fleet reports it is ready, and
 * again on each respawn event. Start creates the one fleet instance that every spawn reuses.
 * SpawnFleet resizes that fleet, registers it with the environment, puts it in its birth state and
 * drops it at a random point inside the moving area. The stick is set up from the same profile
 * before the fleet exists.
 */
namespace Game.Fleets.User
{
    using UnityEngine;
    using Core;

    /// <summary>
    /// The main ship spawner for user.
    /// </summary>
    public class UserFleetSpawner : BaseGameEntity
    {
        [Tooltip("Fleet prefabs to create a fleet ship.")]
        public UserFleet[] userFleetsPrefabs;

        [Tooltip("The stick which steers the user fleet.")]
        public Core.UI.Controllers.Stick stick;

        private UserFleet userFleet;

        private void Awake()
        {
            // Paired with the Ignore in OnDestroy, so a destroyed spawner receives no more respawn
            // callbacks.
            this.ListenTo(GameEvent.USER_FLEET_RESPAWN, OnUserFleetRespawn);
        }

        private void OnDestroy()
        {
            this.Ignore(GameEvent.USER_FLEET_RESPAWN, OnUserFleetRespawn);
        }

        private void Start()
        {
            // The stick follows the controls saved in the settings.
            stick.fixPosition = Profiles.Profile.main.fixedControls;
            if (!Profiles.Profile.main.useLeftStick)
                stick.UseRightScreenSide();

            // The profile's ship index must fall inside the prefab array, or this lookup throws.
            UserFleet fleetPrefab = userFleetsPrefabs[Profiles.Profile.main.selectedShipIndex];
            userFleet = Instantiate<UserFleet>(fleetPrefab);
            userFleet.transform.parent = transform;
            userFleet.SetName(GetFleetName());
            userFleet.Init(GetFleetColor(), Config.main.initialShipsNumber + Profiles.Profile.main.shipsBonus);
            // The fleet stays hidden until OnFleetReady fires; that callback, not Start, performs
            // the first spawn.
            userFleet.gameObject.SetActive(false);
            userFleet.OnFleetReady += (f) => { SpawnFleet(); };
        }

        private static Color GetFleetColor()
        {
            return Config.main.shipsColors[Profiles.Profile.main.selectedColorIndex];
        }

        private void OnUserFleetRespawn()
        {
            SpawnFleet();
        }

        private void SpawnFleet()
        {
            userFleet.SetSize(Profiles.Profile.main.shipsBonus + Config.main.initialShipsNumber);
            // The bonus is spent on this spawn only, so a later respawn gets just the initial
            // count unless something sets the bonus again.
            Profiles.Profile.main.shipsBonus = 0;
            Environment.main.RegisterNewFleet(userFleet);
            userFleet.birthState.Enter();
            userFleet.position = GetSpawnPosition(userFleet.radius);
            userFleet.SetMovingDirection(Vector2.up);
            userFleet.gameObject.SetActive(true);

            if (Profiles.Profile.main.autoFire)
            {
                userFleet.StartShoot();
            }
        }

        private string GetFleetName()
        {
            var nickname = Profiles.Profile.main.nickname;

            return nickname;
        }

        private Vector3 GetSpawnPosition(float fleetRadius)
        {
            // Leaves a margin of two fleet radii inside the area edge. With an area size of 100
            // and a radius of 3, the fleet lands between 0 and 44 units from the centre.
            float maxRange = Config.main.levelMovingAreaSize * 0.5f - 2f * fleetRadius;
            float distance = UnityEngine.Random.Range(0f, maxRange);

            return (Vector3)UnityEngine.Random.insideUnitCircle.normalized * distance;
        }
    }
}
