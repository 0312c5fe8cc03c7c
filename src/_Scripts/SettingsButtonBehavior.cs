/*
 * Shows or hides a settings menu and its left and right hand buttons together, flipping all three
 * on each call to ToggleSettingsState.
 */
using UnityEngine;

namespace _Scripts
{
    public class SettingsButtonBehavior : MonoBehaviour
    {
        public GameObject menu;
        public GameObject leftHandButton;
        public GameObject rightHandButton;

        /// <summary>
        /// Only this flag records the state. It starts false, so the first call shows all three
        /// whatever their state in the scene.
        /// </summary>
        bool settingsEnabled = false;

        public void ToggleSettingsState()
        {
            if (settingsEnabled)
            {
                menu.SetActive(false);
                leftHandButton.SetActive(false);
                rightHandButton.SetActive(false);
            }
            else
            {
                menu.SetActive(true);
                leftHandButton.SetActive(true);
                rightHandButton.SetActive(true);
            }
            settingsEnabled = !settingsEnabled;

        }
    }
}
