namespace UI.Home
{
    using Core.UI;
    using Game.Profiles;
    using UnityEngine;
    
    
    /// <summary>
    /// Used to control the widget with game settings.
    /// </summary>
    public class SettingsWidget : Widget
    {
        /// <summary>
        /// Used to change lock image state on the phone image.
        /// </summary>
        [Tooltip("Used to change lock image state on the phone image.")]
        public TwoStatePanel lockPanel;
        
        /// <summary>
        /// Used to change stick image state on the phone image.
        /// </summary>
        [Tooltip("Used to change stick image state on the phone image.")]
        public TwoStatePanel stickLayoutPanel;
        
        /// <summary>
        /// Used to change control type toggle image state.
        /// </summary>
        [Tooltip("Used to change control type toggle image state.")]
        public TwoStatePanel controlPanel;
        
        /// <summary>
        /// Used to change stick type toggle image state.
        /// </summary>
        [Tooltip("Used to change stick type toggle image state.")]
        public TwoStatePanel stickPanel;
        
        /// <summary>
        /// Used to change auto-fire type toggle image state.
        /// </summary>
        [Tooltip("Used to change auto-fire type toggle image state.")]
        public TwoStatePanel autoFirePanel;
        
        /// <summary>
        /// Determines if fixed or flexible controls should used.
        /// </summary>
        private bool useFixedControls;

        /// <summary>
        /// Determines is to use auto-fire or not.
        /// </summary>
        private bool useAutoFire;
        
        /// <summary>
        /// Determines if to to use left stick control or not(right).
        /// </summary>
        private bool useLeftStickControls = true;
        
        /// Called when the object becomes enabled and active.
        private void OnEnable()
        {
            // The local flags and panels are reloaded from the profile on every enable. Changes
            // left unsaved by the last Escape are therefore thrown away.
            if (Profile.main.fixedControls)
            {
                this.SelectFixedControls();
            }
            else
            {
                this.SelectFlexibleControls();
            }
            
            if (Profile.main.useLeftStick)
            {
                this.SelectLeftStick();
            }
            else
            {
                this.SelectRightStick();
            }
            
            if (Profile.main.autoFire)
            {
                this.SelectAutoFire();
            }
            else
            {
                this.SelectControlledFire();
            }
        }
        
        /// <summary>
        /// Switches to fixed controls layout.
        /// </summary>
        private void SelectFixedControls()
        {
            // The first state of each panel means fixed controls. The flag has to stay in step
            // with the panel images.
            this.lockPanel.SwitchToFirstState();
            this.controlPanel.SwitchToFirstState();
            this.useFixedControls = true;
        }
        
        /// <summary>
        /// Switches to flexible controls layout.
        /// </summary>
        private void SelectFlexibleControls()
        {
            this.lockPanel.SwitchToSecondState();
            this.controlPanel.SwitchToSecondState();
            this.useFixedControls = false;
        }
        
        /// <summary>
        /// Used when controls swithcer released.
        /// </summary>
        public void OnControlsSwitcherTouchUp()
        {
            // Each switcher flips the local flag only. Nothing reaches the profile until OK is
            // pressed.
            if (this.useFixedControls)
            {
                this.SelectFlexibleControls();
            }
            else
            {
                this.SelectFixedControls();
            }
        }

        /// <summary>
        /// Used when hand swithcer released.
        /// </summary>
        public void OnHandSwitcherTouchUp()
        {
            if (this.useLeftStickControls)
            {
                this.SelectRightStick();
            }
            else
            {
                this.SelectLeftStick();
            }
        }
        
        /// <summary>
        /// Used when auto-fire swithcer released.
        /// </summary>
        public void OnAutoFireSwitcherTouchUp()
        {
            if (this.useAutoFire)
            {
                this.SelectControlledFire();
            }
            else
            {
                this.SelectAutoFire();
            }
        }
        
        /// <summary>
        /// Switches to left hand panel position.
        /// </summary>
        private void SelectLeftStick()
        {
            this.stickLayoutPanel.SwitchToFirstState();
            this.stickPanel.SwitchToFirstState();
            this.useLeftStickControls = true;
        }
        
        /// <summary>
        /// Switches to right hand panel position.
        /// </summary>
        private void SelectRightStick()
        {
            this.stickLayoutPanel.SwitchToSecondState();
            this.stickPanel.SwitchToSecondState();
            this.useLeftStickControls = false;
        }

        /// <summary>
        /// Switches to controlling own fire.
        /// </summary>
        private void SelectControlledFire()
        {
            // In the fire panel, the first state means controlled fire and the second means
            // auto-fire.
            this.autoFirePanel.SwitchToFirstState();
            this.useAutoFire = false;
        }

        /// <summary>
        /// Switches to auto controlling fire.
        /// </summary>
        private void SelectAutoFire()
        {
            this.autoFirePanel.SwitchToSecondState();
            this.useAutoFire = true;
        }
        
        /// <summary>
        /// Used to save settings state when the OK button is clicked.
        /// </summary>
        public void OnOKButtonClicked()
        {
            // The widget closes before the settings are stored. The fields are read from this
            // component, so they are still set at that point.
            this.Close();
            Profile.main.fixedControls = this.useFixedControls;
            Profile.main.useLeftStick = this.useLeftStickControls;
            Profile.main.autoFire = this.useAutoFire;
            Profile.main.Save();
        }
        
        /// <summary>
        /// Used to cose settings widget without saving.
        /// </summary>
        private void Close()
        {
            WidgetManager.main.CloseTopWidget();
        }
        
        /// Processes keyboard events.
        public override void ProcessKeyEvents()
        {
            // Escape closes the widget without saving the profile.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.Close();
            }
        }
    }
}
