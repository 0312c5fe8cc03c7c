using System;
using System.Collections.Generic;
using UnityEngine;

namespace _Scripts.Values_Scripts
{
    /// <summary>
    /// The objects whose AudioSources the sound button switches, and the button's two sprites.
    /// </summary>
    [Serializable]
    public class AudioController_Values
    {
        public List<GameObject> audioSourceObjects;
        public Sprite soundOnSprite;
        public Sprite soundOffSprite;
    }
}
