/*
 * Holds the four main-menu Button references as one serializable class that a component can keep
 * in a single field.
 */
using System;
using UnityEngine.UI;

namespace _Scripts.Values_Scripts
{
    /// <summary>
    /// The main menu's buttons.
    /// </summary>
    [Serializable]
    public class MainMenu_Values
    {
        public Button startButton;
        public Button websiteButton;
        public Button legalButton;
        public Button quitButton;
    }
}
