/*
 * Fades moduleTwoVideoBackground in while the pointer is over this element and out when it leaves,
 * and loads the grip training scene on click. Pointer events start coroutines that move the
 * RawImage alpha by 0.01 per wait and stop each other through two flags. Entering also ends the
 * fades of the ModuleOneOverview on the object named Module1 and makes moduleOneVideoBackground
 * transparent. Debug logs trace each fade step.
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
    public class ModuleThreeOverview : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Any wait shorter than a frame still resumes on a later frame, so each fade advances
        /// about 0.01 per frame.
        /// </summary>
        private float waitTime = 0.005f;
        IEnumerator videoTransitionCoroutine;

        /// <summary>
        /// Set to true from outside to end this element's running fades at their next step. Both
        /// pointer handlers set it back to false before starting a new fade.
        /// </summary>
        public bool disableCoroutines = false;
        private bool stopVideoExitTransitionIEnumerator = false;
        private bool stopVideoEnterTransitionIEnumerator = false;
        public VideoPlayer moduleOneVideoBackground;
        public VideoPlayer moduleTwoVideoBackground;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The lookup needs an active object named Module1 that carries a ModuleOneOverview.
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
            // Raising this flag makes a running exit fade end on its next step, where it also
            // lowers the flag again.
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

                // From alpha 0, about 100 steps pass 0.99 and end the fade.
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
                if (this.stopVideoExitTransitionIEnumerator || this.disableCoroutines == true)
                {
                    this.stopVideoExitTransitionIEnumerator = false;
                    Debug.Log("Break1");
                    yield break;
                }

                this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color =
                    new Color(1, 1, 1, this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a - 0.01f);

                // From full opacity, it takes about 100 steps for alpha to fall below 0.01.
                if (this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color.a < 0.01f)
                {
                    break;
                }
            }
            // Reached only when the fade runs to the end. The early stop above leaves through
            // yield break before this log.
            Debug.Log("Break2");
        }
    }
}
