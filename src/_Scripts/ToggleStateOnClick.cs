/*
 * Fades a set of button objects in or out according to objectActive, which toggleObjectState
 * flips. While active, each object is switched on, its Button is enabled, and its Image and first
 * child's TMP_Text alpha rise each frame until the Image alpha reaches 1. While inactive, the
 * Button is disabled at once, the alphas fall, and the object is deactivated once the Image alpha
 * is no longer above 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts
{
    public class ToggleStateOnClick : MonoBehaviour
    {
        public bool objectActive;
        public GameObject[] gameObjects;
        /// <summary>
        /// Alpha changes by deltaTime times this per frame, so a full fade from 0 to 1 takes about
        /// a quarter second.
        /// </summary>
        float transitionSpeed = 4;

        /// <summary>
        /// Only flips the flag; Update does the fading over the following frames.
        /// </summary>
        public void toggleObjectState()
        {
            objectActive = !objectActive; // Toggle the state
        }

        void Update()
        {
            if (objectActive)
            {
                foreach (GameObject gameObject in gameObjects)
                {
                    gameObject.SetActive(true);
                    gameObject.GetComponent<Button>().enabled = true;
                    // Only the Image alpha is tested, and the text alpha moves by the same step,
                    // so the two stay in step only if they start equal. The last step can push
                    // alpha past 1.
                    if (gameObject.GetComponent<Image>().color.a < 1)
                    {
                        gameObject.GetComponent<Image>().color = new Color(gameObject.GetComponent<Image>().color.r, gameObject.GetComponent<Image>().color.g, gameObject.GetComponent<Image>().color.b, gameObject.GetComponent<Image>().color.a + (Time.deltaTime * transitionSpeed));
                        gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.r, gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.g, gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.b, gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.a + (Time.deltaTime * transitionSpeed));
                    }
                }
            }
            else
            {
                foreach (GameObject gameObject in gameObjects)
                {
                    // The object stays visible while it fades out and is deactivated once its
                    // alpha reaches 0.
                    gameObject.GetComponent<Button>().enabled = false;
                    // While any alpha is left, the object keeps fading but takes no clicks,
                    // because its Button was disabled above.
                    if (gameObject.GetComponent<Image>().color.a > 0)
                    {
                        gameObject.GetComponent<Image>().color = new Color(gameObject.GetComponent<Image>().color.r, gameObject.GetComponent<Image>().color.g, gameObject.GetComponent<Image>().color.b, gameObject.GetComponent<Image>().color.a - (Time.deltaTime * transitionSpeed));
                        gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.r, gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.g, gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.b, gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color.a - (Time.deltaTime * transitionSpeed));
                    }
                    else
                    {
                        // Deactivation happens on the first frame after the Image alpha falls to 0
                        // or below. A later toggle reactivates the object before fading it in.
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
