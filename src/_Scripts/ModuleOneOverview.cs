/*
 * Fades module one's video background in while the pointer is over this element and out when it
 * leaves, and opens the gesture training scene on click. Each pointer event starts a coroutine
 * that changes the RawImage alpha by 0.01 per wait. The two coroutines stop each other through a
 * pair of flags, and disableCoroutines lets the module two element end this element's fades.
 * Entering also makes module two's background transparent.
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
    public class ModuleOneOverview : MonoBehaviour,IPointerEnterHandler , IPointerExitHandler , IPointerClickHandler
    {
        /// <summary>
        /// WaitForSeconds resumes no earlier than the next frame, so 0.005 s gives about one 0.01
        /// step per frame. A full fade of about 100 steps takes roughly 1.7 s at 60 fps.
        /// </summary>
        private float waitTime = 0.005f;
        /// <summary>
        /// Holds only the most recently started coroutine. Fades are stopped through the flags
        /// below, not through this field.
        /// </summary>
        IEnumerator videoTransitionCoroutine;

        public bool disableCoroutines = false;
        private bool stopVideoExitTransitionIEnumerator = false;
        private bool stopVideoEnterTransitionIEnumerator = false;
        public VideoPlayer moduleOneVideoBackground;
        public VideoPlayer moduleTwoVideoBackground;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Finds the object named Module2 and sets its disable flag, which ends that element's
            // fade at its next step.
            GameObject.Find("Module2").GetComponent<ModuleTwoOverview>().disableCoroutines =true;
            this.disableCoroutines = false;
            this.moduleTwoVideoBackground.gameObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
            this.videoTransitionCoroutine = VideoEnterTransition(this.waitTime);
            StartCoroutine(this.videoTransitionCoroutine);
            Debug.Log("Entered Module One");
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            this.disableCoroutines = false;
            this.videoTransitionCoroutine = VideoExitTransition(this.waitTime);
            StartCoroutine(this.videoTransitionCoroutine);
            Debug.Log("Exited Module One");
        }
         public void OnPointerClick(PointerEventData eventData)
        {
            SceneManager.LoadScene("GestureTrainingModuleLevelOne");
        }






        IEnumerator VideoEnterTransition(float waitTime)
        {
            // Tells a running exit fade to stop at its next step, where the exit fade clears this
            // flag again.
            this.stopVideoExitTransitionIEnumerator = true;
            this.stopVideoEnterTransitionIEnumerator = false;
            while (true)
            {
                yield return new WaitForSeconds(waitTime);
                if (this.stopVideoEnterTransitionIEnumerator || this.disableCoroutines == true)
                {
                    this.stopVideoEnterTransitionIEnumerator = false;
                    yield break;
                }
                this.moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color =
                    new Color(1, 1, 1, moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color.a + 0.01f);

                // Starting from 0, alpha passes 0.99 after about 100 steps and the loop ends near
                // full opacity.
                if (this.moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color.a > 0.99f)
                {
                  break;
                }
            }
        }

        IEnumerator VideoExitTransition(float waitTime)
        {
            this.stopVideoExitTransitionIEnumerator = false;
            this.stopVideoEnterTransitionIEnumerator = true;


            while (true)
            {
                yield return new WaitForSeconds(waitTime);              
                if (this.stopVideoExitTransitionIEnumerator || this.disableCoroutines == true)
                {
                    this.stopVideoExitTransitionIEnumerator = false;
                    yield break;
                }               
                this.moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color =
                    new Color(1, 1, 1, this.moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color.a - 0.01f);

                if (this.moduleOneVideoBackground.gameObject.GetComponent<RawImage>().color.a < 0.01f)
                {
                   break;
                }
            }
        }
    }
}
