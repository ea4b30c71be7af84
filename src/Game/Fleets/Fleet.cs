/*
 * Runs a fleet of ships as one moving, shooting body, with abstract hooks through which subclasses
 * supply the color, removal from the level, and the reload and danger-zone waits. The work is
 * handed to a private state object: an invisible state that only counts ships, or a visible state
 * that spawns real ships from a pool, keeps them in a formation and moves them each physics step.
 * SetShipsPool swaps between the two states and carries the ship count across. Two coroutines
 * started in OnEnable handle repeated shooting and the gradual loss of ships while most of them
 * are in a danger zone. Kill clears the score counters.
 */
using System.Collections;
using Core;
using Core.Security;
using Game.Foods;
using UnityEngine;

namespace Game.Fleets
{
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(CircleCollider2D))]
	public abstract class Fleet : GameEntity2D
	{
		[Tooltip("Prefab to create fleet ships.")]
		public Ship shipPrefab;

		[Tooltip("Prefab to create fleet ships corpses after the fleet split.")]
		public ShipCorpse shipCorpsePrefab;

		public Vector2 movingDirection { get; private set; }

		// Total number of ships killed by the fleet during of the game.
		public EncryptedInt totalKilledShips { get; private set; }

		// Number of fleets the current fleet destroyed.
		public EncryptedInt totalDestroyedFleets { get; private set; }

		public EncryptedInt scores { get; protected set; }

		public int award { get; set; }

		public int size => state.fleetSize;
		public float radius => fleetCollider.radius;

		/// <summary>
		/// Every size, radius, movement and shooting call goes through whichever state is current.
		/// </summary>
		private Fleet.FleetState state;
		/// <summary>
		/// Heading of movingDirection in degrees, measured from the +x axis; the initial (0,1)
		/// gives 90.
		/// </summary>
		private float movingOrientation =>
				Mathf.Atan2(movingDirection.y, movingDirection.x) * Mathf.Rad2Deg;
		public Vector3 velocity => rigidBody.velocity;

		private Rigidbody2D rigidBody;
		private bool shooting;
		private CircleCollider2D fleetCollider;
		private bool dangerZoneCoroutineRunning;
		private FleetNameText nameText;
		/// <summary>
		/// Decides on each kill whether the fleet may grow; it is reset whenever a ship is lost or
		/// the fleet is killed.
		/// </summary>
		private FleetIncreaseMechanics increaseMechanics = new FleetIncreaseMechanics();

		public abstract Color color { get; }

		protected abstract void RemoveFromLevel();

		protected abstract IEnumerator WaitForReloadEnd();

		protected abstract IEnumerator WaitForDestroy();

		protected override void Awake()
		{
			base.Awake();
			rigidBody = GetComponent<Rigidbody2D>();
			fleetCollider = GetComponent<CircleCollider2D>();
			nameText = GetComponentInChildren<FleetNameText>();
			// The invisible state is set before anything reads size or radius. The award defaults
			// to the configured score for destroying a fleet, and the fleet starts out heading
			// along +y.
			state = new InvisibleFleetState(this, 0);

			ResetResults();

			award = Config.main.scoresForDestroyedFleet;
			movingDirection = new Vector2(0f, 1f);
		}

		protected void SetShipsPool(ShipsPool pool)
		{
			// The new state is built from the old state's size before the old state exits, because
			// exiting a visible state hides its ships. The collider is then resized to the new
			// formation, or to zero when invisible.
			var oldState = state;
			state = pool == null
					? (FleetState)new InvisibleFleetState(this, oldState.fleetSize)
					: new VisibleFleetState(this, oldState.fleetSize, pool);
			oldState.Exit();
			fleetCollider.radius = state.fleetRadius;
		}

		public void SetName(string name)
		{
			this.name = name;
			nameText.Setup(name);
		}

		public void SetPlaceInLeaderBoard(int place)
		{
			nameText.SetPlace(place);
		}

		protected virtual void OnEnable()
		{
			// Each enable starts fresh shooting and danger-zone coroutines; Unity stops a
			// GameObject's coroutines when it is deactivated, as Kill does.
			state.OnEnable();
			StartCoroutine(PerformShoot());
			StartCoroutine(ProcessFleetInDangerZone());
		}

		protected virtual void OnDisable()
		{
			// If the object goes inactive between the loop's enter and exit hooks, the loop never
			// reaches OnExitDangerZone, so it is called here. Shooting is also turned off, so the
			// next enable waits for StartShoot.
			if (dangerZoneCoroutineRunning)
			{
				OnExitDangerZone();
			}

			shooting = false;
		}

		public void KillNewObject()
		{
			// Ships are added only while the fleet is active and, past the small-fleet threshold,
			// only on the kills FleetIncreaseMechanics allows.
			if (gameObject.activeInHierarchy && increaseMechanics.CanAddNewShip(size))
			{
				AddShip();
			}
		}

		public void SetSize(int totalShips)
		{
			// Clearing first makes the result totalShips rather than an addition to the current
			// count, unless the pool runs out in the visible state.
			state.ClearShips();

			for (var i = 0; i < totalShips; i++)
			{
				AddShip();
			}
		}

		protected virtual void AddShip()
		{
			state.AddShip();
			// The radius comes from the formation chosen for the new size, so the collider grows
			// with the fleet.
			fleetCollider.radius = state.fleetRadius;
		}

		protected virtual void OnShipRemoved()
		{
			// Losing a ship restarts the kill count toward the next growth, and the collider
			// follows the smaller formation.
			increaseMechanics.Reset();
			fleetCollider.radius = state.fleetRadius;
		}

		public void Kill()
		{
			// The subclass removal runs before the counters are cleared, and deactivation then
			// stops both coroutines. A visible fleet also ends this way when its last ship is
			// hidden.
			RemoveFromLevel();
			ResetResults();
			increaseMechanics.Reset();
			gameObject.SetActive(false);
		}

		private void ResetResults()
		{
			totalKilledShips = new EncryptedInt(0);
			totalDestroyedFleets = new EncryptedInt(0);
			scores = new EncryptedInt(0);
		}

		private void FixedUpdate()
		{
			state.MoveFleet();
		}

		public void SetMovingDirection(Vector2 direction)
		{
			// Changes of one degree or less are ignored, so small input jitter does not mark the
			// formation for reordering.
			if (Vector3.Angle(movingDirection, direction) > 1f)
			{
				movingDirection = direction.normalized;
				state.RotateFleet();
				OnMovingDirectionChanged();
			}
		}

		protected virtual void OnMovingDirectionChanged()
		{
		}

		public void StartShoot()
		{
			shooting = true;
		}

		public void StopShoot()
		{
			shooting = false;
		}

		private IEnumerator PerformShoot()
		{
			while (true)
			{
				// Waits until shooting is on, fires every ship once, then waits for the subclass's
				// reload, so holding shooting on fires once per reload.
				yield return new WaitWhile(() => !shooting);
				state.PerformShoot();
				yield return WaitForReloadEnd();
			}
		}

		protected bool IsFleetInDangerZone()
		{
			return state.IsFleetInDangerZone();
		}

		private IEnumerator ProcessFleetInDangerZone()
		{
			while (true)
			{
				// After the enter hook and the subclass's WaitForDestroy delay, ships are
				// destroyed one at a time while the fleet stays in the zone. The gap between kills
				// shrinks by a step and is clamped at zero: a max cooldown of 1 and a step of 0.25
				// give gaps of 1, 0.75, 0.5, 0.25, then 0.
				yield return new WaitUntil(() => IsFleetInDangerZone());
				OnEnterDangerZone();

				yield return WaitForDestroy();
				var duration = Config.main.maxCooldownBetweenShipDestroy;

				while (IsFleetInDangerZone())
				{
					state.KillShipInDangerZone();
					yield return new WaitForSeconds(duration);
					duration -= Config.main.destroyShipCooldownDecreaseStep;

					if (duration < 0f)
					{
						duration = 0f;
					}
				}

				OnExitDangerZone();
			}
		}

		protected virtual void OnEnterDangerZone()
		{
			dangerZoneCoroutineRunning = true;
		}


		protected virtual void OnExitDangerZone()
		{
			dangerZoneCoroutineRunning = false;
		}

		public virtual void IncreaseKilledShipsNumber()
		{
			// Each killed ship adds one to the tally plus the configured per-ship score. A
			// destroyed fleet adds the score passed in by the caller.
			totalKilledShips += 1;
			scores += Config.main.scoresForKilledShip;
		}

		public virtual void IncreaseDestroyedFleetsNumber(int scoresForDestroyedFleet)
		{
			totalDestroyedFleets += 1;
			scores += scoresForDestroyedFleet;
		}

		public void Split()
		{
			state.Split();
		}

		#region States

		/// <summary>
		/// Base for the two fleet states; hooks that only the visible state needs have empty
		/// defaults.
		/// </summary>
		private abstract class FleetState : MessengerHandler
		{
			protected Fleet fleet { get; private set; }

			protected FleetState(Fleet fleet)
			{
				this.fleet = fleet;
			}

			public abstract int fleetSize { get; }

			public abstract float fleetRadius { get; }

			public virtual void Exit()
			{
			}

			public virtual void MoveFleet()
			{
			}

			public virtual void RotateFleet()
			{
			}

			public virtual void PerformShoot()
			{
			}

			public virtual void KillShipInDangerZone()
			{
			}

			public virtual void OnEnable()
			{
			}

			public abstract void ClearShips();

			public abstract void AddShip();

			public abstract bool IsFleetInDangerZone();

			public abstract void Split();
		}

		/// <summary>
		/// Used when there is no ships pool: keeps only a ship count, has zero radius and is never
		/// in a danger zone.
		/// </summary>
		private class InvisibleFleetState : FleetState
		{
			private int totalShipsInFleet;

			public InvisibleFleetState(Fleet fleet, int totalShipsInFleet) : base(fleet)
			{
				this.totalShipsInFleet = totalShipsInFleet;
			}

			public override int fleetSize => totalShipsInFleet;

			public override float fleetRadius => 0f;

			public override void AddShip()
			{
				totalShipsInFleet++;
			}

			public override void ClearShips()
			{
				totalShipsInFleet = 0;
			}

			public override bool IsFleetInDangerZone()
			{
				return false;
			}

			public override void Split()
			{
				// Removes half the ships, rounded down, so 7 becomes 4, the same count
				// FleetSplitter removes from a visible fleet.
				totalShipsInFleet -= totalShipsInFleet / 2;
			}
		}

		private class VisibleFleetState : FleetState
		{
			private ShipsPool shipsPool;
			private bool hasExtraSpeed;
			private float currentSpeed;
			private Formations.FormationScheme currentFormation;
			private bool formationDirty;
			private float currentShipsOrientation;

			/// <summary>
			/// Speed falls linearly for each ship over the initial number. For example, fleetSpeed
			/// 5, initial 3, slowdown 0.1 and 8 ships give 5 − 5 × 0.1 = 4.5.
			/// </summary>
			private float wholeFleetSpeed
			{
				get
				{
					if (fleetSize <= Config.main.initialShipsNumber)
					{
						return Config.main.fleetSpeed;
					}

					return Config.main.fleetSpeed -
					       (fleetSize - Config.main.initialShipsNumber) * Config.main.shipSlowDownContribution;
				}
			}

			/// <summary>
			/// Ships in slot order; ReorderShips permutes this list so that index i matches
			/// formation slot i.
			/// </summary>
			private readonly System.Collections.Generic.List<Ship> fleetShips =
					new System.Collections.Generic.List<Ship>(40);

			/// <summary>
			/// Ships reported by their own events as inside a danger zone; a ship is also removed
			/// here when it is hidden.
			/// </summary>
			private readonly System.Collections.Generic.List<Ship> shipsInDangerZone =
					new System.Collections.Generic.List<Ship>(40);

			public VisibleFleetState(Fleet fleet, int totalShipsInFleet, ShipsPool pool) : base(fleet)
			{
				// The formation and orientation are set before any ship spawns, so each new ship
				// takes the fleet's current heading.
				currentSpeed = Config.main.fleetSpeed;
				shipsPool = pool;
				UpdateFormation();
				currentShipsOrientation = fleet.orientation;

				for (var i = 0; i < totalShipsInFleet; i++)
				{
					AddShip();
				}
			}

			public override void Exit()
			{
				base.Exit();
				// Exit hides all ships, so the old state must not be used after SetShipsPool
				// replaces it.
				ClearShips();
			}

			public override int fleetSize => fleetShips.Count;

			public override float fleetRadius => currentFormation.radius;

			public override void AddShip()
			{
				// If the pool returns null, nothing changes and the size stays below what was
				// requested. Otherwise a formation is picked for the new count and marked for
				// reordering, and the speed follows the size unless the split boost is active.
				var ship = SpawnNewShip();

				if (ship != null)
				{
					fleetShips.Add(ship);
					UpdateFormation();
					formationDirty = true;

					if (!hasExtraSpeed)
					{
						currentSpeed = wholeFleetSpeed;
					}

					Notify(GameEvent.FLEET_SIZE_CHANGED, fleet);
				}
			}

			public override void ClearShips()
			{
				// Walks from the end, so a ship leaving fleetShips during Hide does not shift the
				// entries still to visit. TryKillFleet is unhooked first, so clearing during a
				// state swap or SetSize does not end in fleet.Kill.
				for (var i = fleetShips.Count - 1; i >= 0; i--)
				{
					fleetShips[i].OnShipHidden -= TryKillFleet;
					fleetShips[i].Hide(false);
				}
			}

			private void UpdateFormation()
			{
				currentFormation = Formations.FormationsManager.main.GetSchemeFor(fleetSize);
			}

			private Ship SpawnNewShip()
			{
				var newShip = shipsPool.GetObject();

				if (newShip != null)
				{
					newShip.transform.position = fleet.position;
					newShip.orientation = currentShipsOrientation;
					newShip.SetParentFleet(fleet);
					newShip.Colorize(fleet.color);
					// OnShipHidden is subscribed before TryKillFleet, and multicast delegates run
					// in subscription order, so the ship has already left fleetShips when
					// TryKillFleet checks for an empty fleet.
					newShip.OnShipHidden += OnShipHidden;
					newShip.OnShipHidden += TryKillFleet;
					newShip.OnShipEnterDangerZone += AddShipFromDangerZone;
					newShip.OnShipExitDangerZone += RemoveShipFromDangerZone;
					newShip.gameObject.SetActive(true);
				}

				return newShip;
			}

			private void OnShipHidden(Ship ship)
			{
				// Takes the ship out of both lists, picks a formation for the new count, unhooks
				// the ship's events and detaches it. The fleet then resets its growth counter and
				// collider radius.
				fleetShips.Remove(ship);
				RemoveShipFromDangerZone(ship);
				UpdateFormation();
				formationDirty = true;

				if (!hasExtraSpeed)
				{
					currentSpeed = wholeFleetSpeed;
				}

				ship.OnShipEnterDangerZone -= AddShipFromDangerZone;
				ship.OnShipExitDangerZone -= RemoveShipFromDangerZone;
				ship.OnShipHidden -= OnShipHidden;
				ship.SetParentFleet(null);
				fleet.OnShipRemoved();
			}

			private void TryKillFleet(Ship ship)
			{
				ship.OnShipHidden -= TryKillFleet;

				// Only the hide that empties the list kills the fleet; the handler unhooks itself
				// either way, so it runs once per ship.
				if (fleetShips.Count == 0)
				{
					fleet.Kill();
				}
			}

			public override void MoveFleet()
			{
				base.MoveFleet();
				RotateShips();
				MoveShips();
			}

			public override void RotateFleet()
			{
				base.RotateFleet();
				formationDirty = true;
			}

			private void RotateShips()
			{
				// The ships' current heading as a unit vector; the sign of the cross product's z
				// gives the turn direction.
				var shipMovingDirection = Quaternion.Euler(0f, 0f, currentShipsOrientation) * Vector3.right;
				var angle = Vector3.Angle(fleet.movingDirection, shipMovingDirection);

				if (angle > 0f)
				{
					if (Vector3.Cross(fleet.movingDirection, shipMovingDirection).z > 0f)
					{
						angle = -angle;
					}

					var angularSpeed = Mathf.Sign(angle) * Config.main.shipAngularSpeed;

					// Turns at shipAngularSpeed each fixed step and snaps when less than one step
					// is left. At 180°/s and 0.02 s per step that is 3.6° a step, so a 2° gap
					// snaps at once.
					if (Mathf.Abs(angle) < Mathf.Abs(angularSpeed) * Time.fixedDeltaTime)
					{
						currentShipsOrientation = fleet.movingOrientation;
					}
					else
					{
						currentShipsOrientation += angularSpeed * Time.fixedDeltaTime;
					}

					foreach (var ship in fleetShips)
					{
						ship.orientation = currentShipsOrientation;
					}
				}
			}

			private void MoveShips()
			{
				// Every ship first gets the shared fleet velocity, and OrganizeShips then adds a
				// correction toward its slot, so this order matters.
				for (var i = 0; i < fleetShips.Count; i++)
				{
					fleetShips[i].velocity = fleet.movingDirection * currentSpeed;
				}

				// Slots are reassigned only after a size or direction change, not every step.
				if (formationDirty)
				{
					currentFormation.ReorderShips(fleetShips, fleet.position,
							Quaternion.Euler(0f, 0f, fleet.movingOrientation));
					formationDirty = false;
				}

				currentFormation.OrganizeShips(fleetShips, fleet.position,
						Quaternion.Euler(0f, 0f, fleet.movingOrientation));
				// The fleet body moves at the same velocity, so its position, used as the
				// formation center, keeps pace with the ships.
				fleet.rigidBody.velocity = fleet.movingDirection * currentSpeed;
			}

			public override void PerformShoot()
			{
				base.PerformShoot();

				foreach (var ship in fleetShips)
				{
					ship.Shoot();
				}
			}

			private void AddShipFromDangerZone(Ship ship)
			{
				if (!shipsInDangerZone.Contains(ship))
				{
					shipsInDangerZone.Add(ship);
				}
			}

			public override bool IsFleetInDangerZone()
			{
				// Needs a strict majority: with 5 ships, 5/2 = 2, so 3 must be in the zone. An
				// empty fleet is never in the zone.
				return shipsInDangerZone.Count > fleetShips.Count / 2;
			}

			public void RemoveShipFromDangerZone(Ship ship)
			{
				shipsInDangerZone.Remove(ship);
			}

			public override void KillShipInDangerZone()
			{
				base.KillShipInDangerZone();
				// Called only while the fleet is in the danger zone, where the majority rule keeps
				// this list non-empty.
				var index = Random.Range(0, shipsInDangerZone.Count);
				shipsInDangerZone[index].Hide(true);
			}

			public override void Split()
			{
				// Ignored during the boost and for a fleet of one ship. The SPLIT_FLEET listener
				// hides half the ships, rounded down, from the end of the list, and the fleet then
				// moves at extra speed for a configured time.
				if (!hasExtraSpeed && fleetShips.Count > 1)
				{
					fleet.Notify(GameEvent.SPLIT_FLEET, fleetShips, fleet.shipCorpsePrefab, fleet.color);
					fleet.StartCoroutine(MoveWithExtraSpeed());
				}
			}

			private IEnumerator MoveWithExtraSpeed()
			{
				// While hasExtraSpeed is set, gaining or losing ships leaves currentSpeed alone;
				// at the end the speed is recomputed from the current size.
				hasExtraSpeed = true;
				currentSpeed = Config.main.fleetExtraSpeed;
				yield return new WaitForSeconds(Config.main.fleetExtraMoveDuration);
				currentSpeed = wholeFleetSpeed;
				hasExtraSpeed = false;
			}

			public override void OnEnable()
			{
				// Re-enabling drops any unfinished boost, whose coroutine stopped with the object,
				// and places ships in their slots at once instead of letting them glide there.
				hasExtraSpeed = false;
				currentSpeed = wholeFleetSpeed;
				UpdateFormation();
				currentFormation.ArrangeShips(fleetShips, fleet.position, fleet.rotation);
			}
		}

		#endregion
	}
}
