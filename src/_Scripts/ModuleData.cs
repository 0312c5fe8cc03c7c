/*
 * Holds scene references to background video players, a fade image and a click sound; it has no
 * behavior.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace _Scripts
{
    public class ModuleData : MonoBehaviour
    {
        public VideoPlayer[] allVideoPlayerBackgrounds;

        public Image fadeToBlack;
        public AudioSource buttonClickSound;
    }
}
