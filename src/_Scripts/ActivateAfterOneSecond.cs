/*
 * Switches on four video objects one second after start and, on every physics step, plays or
 * pauses each one's VideoPlayer according to the alpha of its RawImage. Start launches the delayed
 * coroutine, but FixedUpdate runs on its own from the first physics step, so it polls the four
 * objects even before they are switched on. All four fields must be assigned, and each object
 * needs both a RawImage and a VideoPlayer, because FixedUpdate looks both up without checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace _Scripts
{
    public class ActivateAfterOneSecond : MonoBehaviour
    {
        public GameObject video1;
        public GameObject video2;
        public GameObject video3;
        public GameObject video4;
        private IEnumerator activateVideosCoroutine;
        public float waitTime = 0f;

        void Start()
        {
            // The waitTime argument is never read by WaitAndActivateVideos, so the delay is always
            // the fixed one second regardless of this field.
            activateVideosCoroutine = WaitAndActivateVideos(waitTime);
            StartCoroutine(activateVideosCoroutine);
        }
        IEnumerator WaitAndActivateVideos(float waitTime)
        {
            // WaitForSeconds counts scaled game time, so a Time.timeScale of 0 keeps the videos
            // switched off.
            yield return new WaitForSeconds(1.0f);
            video1.SetActive(true);
            video2.SetActive(true);
            video3.SetActive(true);
            video4.SetActive(true);
        }

        private void FixedUpdate()
        {
            // An alpha below 0.01 counts as hidden. A fade from 1 to 0 pauses the clip once alpha
            // reaches, say, 0.009. Any alpha of 0.01 or more calls Play again on every step, and
            // each of the four objects is handled the same way, independently.
            if (video1.gameObject.GetComponent<UnityEngine.UI.RawImage>().color.a < 0.01f)
            {
                video1.GetComponent<UnityEngine.Video.VideoPlayer>().Pause();
            }
            else
            {
                video1.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
            }

            if (video2.gameObject.GetComponent<UnityEngine.UI.RawImage>().color.a < 0.01f)
            {
                video2.GetComponent<UnityEngine.Video.VideoPlayer>().Pause();
            }
            else
            {
                video2.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
            }

            if (video3.gameObject.GetComponent<UnityEngine.UI.RawImage>().color.a < 0.01f)
            {
                video3.GetComponent<UnityEngine.Video.VideoPlayer>().Pause();
            }
            else
            {
                video3.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
            }

            if (video4.gameObject.GetComponent<UnityEngine.UI.RawImage>().color.a < 0.01f)
            {
                video4.GetComponent<UnityEngine.Video.VideoPlayer>().Pause();
            }
            else
            {
                video4.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
            }
        }
    }
}
