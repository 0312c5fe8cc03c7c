/*
 * Fades moduleTwoVideoBackground in on hover and out when the pointer leaves, and loads the grip
 * training scene when clicked. Enter and exit each start a coroutine that steps the RawImage alpha
 * by 0.01 after every wait. Each coroutine raises a flag that ends the other at its next step.
 * Entering also ends the fades of the ModuleOneOverview on the object named Module1 and makes
 * moduleOneVideoBackground transparent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

namespace _Scripts
{
    public class ModuleTwoOverview : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Fade speed follows the frame rate because each wait ends on a later frame. At 60 fps, a
        /// full 100-step fade lasts roughly 1.7 s.
        /// </summary>
        private float waitTime = 0.005f;
        IEnumerator videoTransitionCoroutine;

        /// <summary>
        /// Public so the module one element can end these fades. This element's own pointer
        /// handlers clear it before a new fade starts.
        /// </summary>
        public bool disableCoroutines = false;
        private bool stopVideoExitTransitionIEnumerator = false;
        private bool stopVideoEnterTransitionIEnumerator = false;
        public VideoPlayer moduleOneVideoBackground;
        public VideoPlayer moduleTwoVideoBackground;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // GameObject.Find returns only active objects, so an active Module1 with a
            // ModuleOneOverview must exist.
            GameObject.Find("Module1").GetComponent<ModuleOneOverview>().disableCoroutines = true;
            this.disableCoroutines = false;
            this.moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
            this.videoTransitionCoroutine = VideoEnterTransition(this.waitTime);
            StartCoroutine(this.videoTransitionCoroutine);
            Debug.Log("Entered Module Two");
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            this.disableCoroutines = false;
            this.videoTransitionCoroutine = VideoExitTransition(this.waitTime);
            StartCoroutine(this.videoTransitionCoroutine);
            Debug.Log("Exited Module Two");
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            SceneManager.LoadScene("GripTrainingModuleLevelOne");
        }






        IEnumerator VideoEnterTransition(float waitTime)
        {
            // Signals a running exit fade to quit. The exit fade resets the flag when it sees it,
            // and the next exit fade also clears it on start.
            this.stopVideoExitTransitionIEnumerator = true;
            this.stopVideoEnterTransitionIEnumerator = false;
            while (true)
            {
                yield return new WaitForSeconds(waitTime);

                Debug.Log("Disable Courtines:" + this.disableCoroutines);

                if (this.stopVideoEnterTransitionIEnumerator || this.disableCoroutines == true)
                {
                    this.stopVideoEnterTransitionIEnumerator = false;
                    yield break;
                }
                    this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color =
                        new Color(1, 1, 1, moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a + 0.01f);

                Debug.Log("moduleTwoAlpha:" + this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a);

                // Starting from a half-faded 0.5, about 50 more steps end the loop.
                if (this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a > 0.99f)
                {
                    break;
                }
            }
        }

        IEnumerator VideoExitTransition(float waitTime)
        {

            Debug.Log("VideoExitTransition starting...");

            this.stopVideoExitTransitionIEnumerator = false;
            this.stopVideoEnterTransitionIEnumerator = true;
            
            while (true)
            {
                yield return new WaitForSeconds(waitTime);
                Debug.Log("running...");
                if (this.stopVideoExitTransitionIEnumerator || this.disableCoroutines==true)
                {
                    this.stopVideoExitTransitionIEnumerator = false;
                    Debug.Log("Break1");
                    yield break;
                }
                   
                this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color =
                    new Color(1, 1, 1, this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a - 0.01f);

                // From 1.0, about 100 steps bring alpha under 0.01 and end the loop.
                if (this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a < 0.01f)
                {
                   break;
                }
            }
            // Logged only after a completed fade, since an early stop leaves through yield break
            // above.
            Debug.Log("Break2");
        }
    }
}
