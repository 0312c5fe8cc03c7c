/*
 * Collects the AudioSource components of the GameObjects listed in the values asset once at Start,
 * then lets one button switch all of them on or off together. The flag _isSoundEnabled drives both
 * the components' enabled state and the button's sprite and color, so every change goes through
 * Toggle_Sound followed by UpdateButton_Image.
 */
using System.Collections.Generic;
using _Scripts.Values_Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts.Controllers_Scripts
{
    public class Audio_Controller : MonoBehaviour
    {
        [Header("Sound Settings")]
        [SerializeField]
        private AudioController_Values soundValues;

        [Header("UI Elements")]
        [SerializeField]
        private Button toggleSoundButton;

        [SerializeField]
        private Image toggleButtonImage;

        [Header("Colors")]
        [SerializeField]
        private Color soundOnColor = Color.white;

        [SerializeField]
        private Color soundOffColor = new Color(1, 0, 0);

        /// <summary>
        /// Starts true, and Start does not touch the sources, so the first click is the one that
        /// disables them.
        /// </summary>
        private bool _isSoundEnabled = true;

        private List<AudioSource> _audioSources;

        private void Start()
        {
            _audioSources = GetAudioSources_Objects(soundValues.audioSourceObjects);


            if (_audioSources.Count == 0)
            {
                Debug.LogWarning("No AudioSource components found in the assigned GameObjects.");
            }

            toggleSoundButton.onClick.AddListener(Toggle_Sound);

            UpdateButton_Image();
        }

        private void Toggle_Sound()
        {
            _isSoundEnabled = !_isSoundEnabled;

            // Switches the component's enabled flag rather than its volume or mute setting.
            foreach (var audioSource in _audioSources)
            {
                audioSource.enabled = _isSoundEnabled;
            }

            UpdateButton_Image();
        }

        private void UpdateButton_Image()
        {
            toggleButtonImage.sprite = _isSoundEnabled ? soundValues.soundOnSprite : soundValues.soundOffSprite;

            toggleButtonImage.color = _isSoundEnabled ? soundOnColor : soundOffColor;
        }

        /// <summary>
        /// Objects without an AudioSource are logged and skipped, so the result can be shorter than
        /// the input list, or empty.
        /// </summary>
        private static List<AudioSource> GetAudioSources_Objects(List<GameObject> objects)
        {
            var audioSources = new List<AudioSource>();
            foreach (var obj in objects)
            {
                var audioSource = obj.GetComponent<AudioSource>();
                if (audioSource != null)
                {
                    audioSources.Add(audioSource);
                }
                else
                {
                    Debug.LogWarning("No AudioSource found on " + obj.name);
                }
            }

            return audioSources;
        }
    }
}
