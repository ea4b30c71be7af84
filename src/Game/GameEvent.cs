/*
 * String keys for events sent through the game's Notify and ListenTo calls. They are grouped by
 * prefix into game, ship, corpse, food, fleet, NPC, player-fleet, store and level events. Senders
 * and listeners match on the string value. A key must therefore be the same on both sides, and two
 * fields sharing one value would act as a single event.
 */
namespace Game
{
    /// <summary>
    /// The fields are static and not readonly, so code could reassign them while running; a key
    /// changed after a listener subscribed would no longer reach that listener.
    /// </summary>
    public static class GameEvent
    {
        public static string GAME_OVER = "Game.Over";
        public static string LEADERS_LIST_UPDATED = "Game.LeadersListUpdated";
        public static string SPLIT_FLEET = "Game.SplitFleet";
        
        public static string SHIP_DESTROYED = "Ship.Destroyed";
        
        public static string CORPSE_DESTROYED = "Corpse.Destroyed";
        public static string CORPSE_DISAPPEAR = "Corpse.Disappear";
        
        public static string FOOD_DESTROYED = "Food.Destroyed";
        
        public static string FLEET_SIZE_CHANGED = "Fleet.SizeChanged";

        public static string NPC_FLEET_SPAWN = "NPCFleet.Spawn";

        public static string USER_FLEET_ENTER_DANGER_ZONE = "Game.UserFleet.DangerZone.Enter";
        public static string USER_FLEET_EXIT_DANGER_ZONE = "Game.UserFleet.DangerZone.Leave";
        public static string USER_FLEET_DESTROY_COOLDOWN_CHANGED = "Game.UserFleet.DestroyCooldownChanged";
        public static string USER_FLEET_SIZE_UPDATED = "Game.UserFleet.SizeUpdated";
        public static string USER_FLEET_SCORES_CHANGED = "Game.UserFleet.ScoresChanged";
        public static string USER_FLEET_RESPAWN = "Game.UserFleet.Respawn";
        public static string USER_FLEET_COLOR_CHANGED = "Game.UserFleet.ColorChanged";
        public static string USER_FLEET_SPLIT = "Game.UserFlee.Split";
        public static string USER_FLEET_RELOAD_PROGRESS_CHANGED = "Game.UserFleet.Reload.ProgressChanged";
        public static string USER_FLEET_DESTROYED_ENEMY = "Game.UserFleet.DestroyedEnemy";

        public static string ADS_REMOVED = "Game.Ads.Removed";
        public static string COINS_AMOUNT_CHANGED = "Game.Coins.AmountChanged";
        
        public static string LEVEL_EXIT = "Level.Exit";
    }
}
