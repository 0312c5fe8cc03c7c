/*
 * Lets the player hide either hand's landmark drawing and switch its detection. Two button
 * handlers flip a per-hand flag, strike through the button label while it is off, and flip the
 * matching detect flag on GripTrainingFactoryManager. Every frame, Update checks both hand
 * annotations and classes each as left or right by the exact color of its first landmark point. If
 * an annotation is active, Update draws it at full size or shrinks its points and lines to zero,
 * according to that hand's flag. The size is reapplied each frame, so an annotation that changes
 * color takes the other hand's setting on the next frame.
 */
using UnityEngine;

namespace _Scripts
{
    public class DisableHands : MonoBehaviour
    {
        public GameObject gameManager;

        private bool leftHandsEnabled = true;
        private bool rightHandsEnabled = true;

        public TMPro.TMP_Text leftHandButtonText;
        public TMPro.TMP_Text rightHandButtonText;

        public GameObject handLandmarksAnnotation;

        /// <summary>
        /// Compares all four channels exactly, without tolerance, so only a color equal to the
        /// constants used in Update matches.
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
        /// Each call inverts the left-hand state, so two calls restore the normal label and the
        /// full-size drawing.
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
            // The manager's flag is inverted rather than copied from leftHandsEnabled, so the two
            // agree only if they started with the same value.
            gameManager.GetComponent<GripTrainingFactoryManager>().detectLeftHand = !gameManager.GetComponent<GripTrainingFactoryManager>().detectLeftHand;
        }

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
            // The same inversion applies to the right hand, so the manager's flag mirrors
            // rightHandsEnabled only when both began equal.
            gameManager.GetComponent<GripTrainingFactoryManager>().detectRightHand = !gameManager.GetComponent<GripTrainingFactoryManager>().detectRightHand;
        }

        /// <summary>
        /// Requires children 0 and 1 under handLandmarksAnnotation, each with a point list at child
        /// 0 and a connection list at child 1. Nothing here catches a failed lookup, so a missing
        /// piece throws and skips the remaining checks for that frame.
        /// </summary>
        private void Update()
        {
            //disable if is left hand
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                // Radius 15 and line width 1 are written back every frame while the hand is
                // enabled, whatever size the annotation had before. Zero for both hides the
                // drawing without deactivating its objects.
                if (leftHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (leftHandsEnabled == false)
                {
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }

            if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy)
            {
                if (leftHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (leftHandsEnabled == false)
                {
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }

            //disable if is right hand
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                // The two colors differ, so each child can match at most one of its two checks in
                // a given frame.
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

            // Child 1 is treated like child 0, so any active annotation whose first point has the
            // right-hand color follows rightHandsEnabled.
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy)
            {
                if (rightHandsEnabled == true)
                {
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(15f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(1f);
                }
                if (rightHandsEnabled == false)
                {
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).GetComponent<Mediapipe.Unity.PointListAnnotation>().SetRadius(0f);
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1).GetComponent<Mediapipe.Unity.ConnectionListAnnotation>().SetLineWidth(0f);
                }
            }
        }
    }
}
