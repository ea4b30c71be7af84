namespace UI.HUD
{
    using System.Collections;
    using Core;
    using Game;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The component is used to inform user about killed enemy type.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class DestroyMessage : BaseGameEntity 
    {
        /// <summary>
        /// How long the message is visible on the screen. In seconds.
        /// </summary>
        [Tooltip("How long the message is visible on the screen. In seconds.")]
        public float appearanceDuration;
        
        /// <summary>
        /// The ui contorl to show killed enemy name.
        /// </summary>
        private Text text;
        
        private void Awake()
        {
            this.text = this.GetComponent<Text>();
            this.ListenTo(GameEvent.USER_FLEET_DESTROYED_ENEMY, new System.Action<string>(this.Show));
        }

        private void OnDestroy()
        {
            this.Ignore(GameEvent.USER_FLEET_DESTROYED_ENEMY, new System.Action<string>(this.Show));
        }

        /// <summary>
        /// Stops a pending hide and blanks the text, so a message does not stay on screen after the
        /// overlay is re-enabled.
        /// </summary>
        private void OnDisable()
        {
            this.StopAllCoroutines();
            this.text.enabled = false;
        }

        /// <summary>
        /// Used to show destroyed enemy message.
        /// </summary>
        /// <param name="killedEnemyName">
        /// The killed enemy name ot be shown.
        /// </param>
        private void Show(string killedEnemyName)
        {
            // A new kill restarts the timer, so the newest name stays up for the full
            // appearanceDuration.
            this.StopAllCoroutines();
            this.text.text = string.Format("<color=#496ebe>You destroyed:</color> <color=#979097>{0}</color>", killedEnemyName);
            this.StartCoroutine(this.WaitForHide());
        }
        
        /// <summary>
        /// Coroutine which is used to wait for a defined amount of time to hide the component.
        /// </summary>
        /// <returns>
        /// The IEnumerator for coroutine.
        /// </returns>
        private IEnumerator WaitForHide()
        {
            this.text.enabled = true;
            yield return new WaitForSeconds(this.appearanceDuration);
            this.text.enabled = false;
        }
    }
}
