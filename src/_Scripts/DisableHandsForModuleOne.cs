/*
 * Lets the player hide either hand's landmark drawing. Two button handlers flip a per-hand flag
 * and strike through the button label while that hand is off. Every frame, Update checks both hand
 * annotations and classes each as left or right by the exact color of its first landmark point. If
 * an annotation is active, Update draws it at full size or shrinks its points and lines to zero,
 * according to that hand's flag. The sizes are reapplied each frame, so a hidden hand stays hidden
 * for as long as its flag is off.
 */
using UnityEngine;

namespace _Scripts
{
    public class DisableHandsForModuleOne : MonoBehaviour
    {
        public GameObject gameManager;

        private bool leftHandsEnabled = true;
        private bool rightHandsEnabled = true;

        public TMPro.TMP_Text leftHandButtonText;
        public TMPro.TMP_Text rightHandButtonText;

        public GameObject handLandmarksAnnotation;

        /// <summary>
        /// Compares all four channels by exact float equality, so a channel off by any amount, such
        /// as 0.5599 for 0.56, fails.
        /// </summary>
        static private bool CompareColors(Color color1, Color color2)
        {
            if (color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Flips only the local flag and the label style; the drawing changes on the next Update.
        /// </summary>
        public void ChangeLeftHandState()
        {
            leftHandsEnabled = !leftHandsEnabled;
            if (leftHandsEnabled == false)
            {
                leftHandButtonText.fontStyle = TMPro.FontStyles.Strikethrough;
            }
            else
            {
                leftHandButtonText.fontStyle = TMPro.FontStyles.Normal;
            }
        }

        /// <summary>
        /// Each call inverts the right-hand state, so two calls bring back the normal label and the
        /// full-size drawing.
        /// </summary>
        public void ChangeRightHandState()
        {
            rightHandsEnabled = !rightHandsEnabled;
            if (rightHandsEnabled == false)
            {
                rightHandButtonText.fontStyle = TMPro.FontStyles.Strikethrough;
            }
            else
            {
                rightHandButtonText.fontStyle = TMPro.FontStyles.Normal;
            }
        }

        /// <summary>
        /// Requires children 0 and 1 under handLandmarksAnnotation, each holding a point list at
        /// child 0 and a connection list at child 1. Nothing here catches a failed lookup, so a
        /// missing piece throws and skips the remaining checks for that frame.
        /// </summary>
        private void Update()
        {
            //disable if is left hand
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                // Radius 15 and line width 1 are written back every frame while the left hand is
                // enabled, whatever size the annotation had before.
                if (leftHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (leftHandsEnabled == false)
                {
                    // Logs once per frame for as long as the left hand is disabled and child 0 is
                    // active with the left-hand color.
                    Debug.Log("Disabling left hand continuosuly");
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }

            // Child 1 is checked against the same color, so when both annotations carry the
            // left-hand color, both are hidden or shown together.
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy)
            {
                if (leftHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (leftHandsEnabled == false)
                {
                    // The same per-frame logging applies to child 1 while it carries the left-hand
                    // color and the left hand is off.
                    Debug.Log("Disableing left hand");
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }

            //disable if is right hand
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                // The colors differ, so each child matches at most one of its two checks, and only
                // the flag of the hand it shows affects it in that frame.
                if (rightHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (rightHandsEnabled == false)
                {
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }

            // Child 1 follows rightHandsEnabled in the same way whenever its first point has the
            // right-hand color.
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy)
            {
                if (rightHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (rightHandsEnabled == false)
                {
                    // Zero radius and zero line width hide the drawing without deactivating its
                    // objects, so the activeInHierarchy checks above still pass.
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }
        }
    }
}
