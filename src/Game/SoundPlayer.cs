/*
 * Maps sound name keys to the audio clips assigned in the inspector, so the base sound player can
 * look up an effect by name.
 */
using UnityEngine;

namespace Game {
	/// <summary>
	/// Represents a sound player to play sound effects and music.
	/// </summary>
	public class SoundPlayer : Core.Audio.SimpleSoundPlayer {

		/// <summary>
		/// These strings are the keys callers pass to the player. Each one must match a case in
		/// GetSoundBy, or the lookup finds no clip.
		/// </summary>
		public const string ROTATION = "rotation";
		public const string SHOOT = "shoot";
		public const string WEAPON_BACK = "weapon_back";
		public const string KILL = "kill";
		public const string GAME_OVER = "game_over";
		public const string EAT_STATIC_FOOD = "eat_static_food";
		public const string EAT_MOVING_FOOD = "eat_moving_food";
		public const string EAT_SHIP_FOOD = "eat_ship_food";

		/// <summary>
		/// Each clip field pairs with one key above. A field left unassigned makes its key resolve
		/// to null, just like an unknown name.
		/// </summary>
		[Tooltip("A sound which is played when the user ship is rotating.")]
		public AudioClip rotationSound;

		[Tooltip("A sound which is played when the user ship is shooting.")]
		public AudioClip shootSound;

		[Tooltip("A sound which is played when the user ship weapon is connecting back to the ship tail.")]
		public AudioClip weaponBackSound;

		[Tooltip("A sound which is played when the user ship has killed an enemy ship.")]
		public AudioClip killSound;

		[Tooltip("A sound which is played when the user ship has been killed.")]
		public AudioClip gameOverSound;

		[Tooltip("A sound which is played when the user ship has eaten a static food.")]
		public AudioClip eatStaticFoodSound;

		[Tooltip("A sound which is played when the user ship has eaten a moving food.")]
		public AudioClip eatMovingFoodSound;

		[Tooltip("A sound which is played when the user ship has eaten a food.left by a killed ship.")]
		public AudioClip eatShipFoodSound;

		/// <summary>
		/// This returns null for any name not listed and for a listed name whose clip is unset. The
		/// comparison is an exact, case-sensitive string match.
		/// </summary>
		protected override AudioClip GetSoundBy(string name) {
			switch(name) {
				case ROTATION: return rotationSound;
				case SHOOT: return shootSound;
				case WEAPON_BACK: return weaponBackSound;
				case KILL: return killSound;
				case GAME_OVER: return gameOverSound;
				case EAT_STATIC_FOOD: return eatStaticFoodSound;
				case EAT_MOVING_FOOD: return eatMovingFoodSound;
				case EAT_SHIP_FOOD: return eatShipFoodSound;
				default: return null;
			}
		}

	}

}
