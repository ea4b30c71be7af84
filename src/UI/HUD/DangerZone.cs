namespace UI.HUD
{
    using Core;
    using Game;
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// Used to show cooldown when user fleet enters danger zone.
    /// </summary>
    public class DangerZone : BaseGameEntity
    {
        /// <summary>
        /// Text ui control to show the cooldown time before the fleet destruction.
        /// </summary>
        [Tooltip("Text ui control to show the cooldown time before the fleet destruction.")]
        public Text cooldownControl;
        
        /// Occurs when an instance of the component is being created.
        private void Awake()
        {
            // The overlay subscribes before hiding itself. The handlers on this object can then
            // show it again.
            this.ListenTo(GameEvent.USER_FLEET_ENTER_DANGER_ZONE, new System.Action<float>(this.OnUserFleetEnterDangerZone));
            this.ListenTo(GameEvent.USER_FLEET_EXIT_DANGER_ZONE, new System.Action(this.OnUserFleetExitDangerZone));
            this.ListenTo(GameEvent.USER_FLEET_DESTROY_COOLDOWN_CHANGED, new System.Action<float>(this.OnUserFleetDestroyCooldownChanged));
            this.gameObject.SetActive(false);
        }
        
        private void OnDestroy()
        {
            // Ignore is given new delegate instances. The removal depends on delegate equality,
            // where the same target and method count as equal.
            this.Ignore(GameEvent.USER_FLEET_ENTER_DANGER_ZONE, new System.Action<float>(this.OnUserFleetEnterDangerZone));
            this.Ignore(GameEvent.USER_FLEET_EXIT_DANGER_ZONE, new System.Action(this.OnUserFleetExitDangerZone));
            this.Ignore(GameEvent.USER_FLEET_DESTROY_COOLDOWN_CHANGED, new System.Action<float>(this.OnUserFleetDestroyCooldownChanged));
        }
        
        /// <summary>
        /// Called when the user space ship enters a danger zone.
        /// </summary>
        /// <param name="cooldown">
        /// The time left in seconds to destroy the user ship completely.
        /// </param>
        private void OnUserFleetEnterDangerZone(float cooldown)
        {
            this.gameObject.SetActive(true);
            // The first countdown value is shown straight away, without waiting for a change
            // event.
            this.OnUserFleetDestroyCooldownChanged(cooldown);
        }
        
        /// <summary>
        /// Called when the time left to destroy the user space ship changes.
        /// </summary>
        /// <param name="cooldown">
        /// The time in seconds left to destroy the user space ship.
        /// </param>
        private void OnUserFleetDestroyCooldownChanged(float cooldown)
        {
            // The format shows two decimal places. For example, 3.456 is shown as 3.46.
            this.cooldownControl.text = string.Format("{00:0.00}", cooldown);
        }
        
        /// <summary>
        /// Used to hide widget after user ship exists a danger zone.
        /// </summary>
        private void OnUserFleetExitDangerZone()
        {
            this.gameObject.SetActive(false);
        }
    }
}
