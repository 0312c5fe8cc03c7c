/*
 * Shows or hides the drawn hand landmarks separately for each hand, using two on-screen toggles.
 * Update runs every frame over the first two children of handLandmarksAnnotation. For each child
 * it reads the color of the first landmark point and, from that, picks which hand flag to apply.
 * If that hand is enabled, the child's points and connections get visible sizes; if not, they get
 * zero sizes. The toggle methods only flip the flags and restyle the button text, so the next
 * Update is what changes the drawing. Menu leaves for another scene.
 */
using Mediapipe.Unity;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

namespace _Scripts
{
    public class DisableHandsSimple : MonoBehaviour
    {
        public GameObject gameManager;

        public TMP_Text leftHandButtonText;
        public TMP_Text rightHandButtonText;
        /// <summary>
        /// Only the Change methods flip these flags, and Update reads them every frame, so a toggle
        /// takes effect on the next frame.
        /// </summary>
        private bool _leftHandsEnabled = true;
        private bool _rightHandsEnabled = true;

        /// <summary>
        /// Update needs at least two children here. Each child must hold a PointListAnnotation at
        /// child 0 with at least one PointAnnotation under it, and a ConnectionListAnnotation at
        /// child 1; otherwise GetChild or GetComponent fails inside Update.
        /// </summary>
        public GameObject handLandmarksAnnotation;
        public bool handsActiveOnStart = true;

        private void Start()
        {
            // Start runs after the field initializers, so the inspector value of
            // handsActiveOnStart replaces the true defaults for both hands.
            _leftHandsEnabled = handsActiveOnStart;
            _rightHandsEnabled = handsActiveOnStart;
        }

        /// <summary>
        /// Compares each channel with exact float equality, so a color only matches if it was set
        /// to exactly the same values, not merely close ones.
        /// </summary>
        private static bool CompareColors(Color color1, Color color2)
        {
            return color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a;
        }
    


        public void Menu()
        {
            // The scene is loaded by name, so it must be listed in the build's scene list under
            // exactly this name.
            SceneManager.LoadScene("ModuleSelectionOverview");
        }
        public void ChangeLeftHandState()
        {
            _leftHandsEnabled = !_leftHandsEnabled;
            // Strikethrough marks a hidden hand and Normal a shown one, keeping the label in step
            // with the flag just flipped.
            leftHandButtonText.fontStyle = _leftHandsEnabled ? FontStyles.Normal : FontStyles.Strikethrough;
        }
    
        public void ChangeRightHandState()
        {
            _rightHandsEnabled = !_rightHandsEnabled;
            rightHandButtonText.fontStyle = _rightHandsEnabled ? FontStyles.Normal : FontStyles.Strikethrough;
        }
    
    
        /// <summary>
        /// The four blocks apply the same rule to child 0 and child 1, first with the left-hand
        /// color and then with the right-hand color. A child's first point can equal only one of
        /// the two colors, so at most one block changes any given child per frame. A child that is
        /// inactive in the hierarchy, or has another color, is left with whatever sizes it last
        /// had.
        /// </summary>
        private void Update()
        {
           //Disable Left Hand FullBody
           if (CompareColors(
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform
                       .GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) &&
               handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy)
           {
               // Radius 15 and line width 1 are the visible sizes written back when the hand is
               // enabled. They are set every frame the condition holds, so sizes left at zero by
               // an earlier disable are restored.
               if (_leftHandsEnabled)
               {
                   //Enable the hand if it is disabled and able to be seen.
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(15f);
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(1f);
               }
               else
               {
                   // This logs once per frame for as long as the left hand stays hidden and
                   // visible in the hierarchy.
                   Debug.Log("Disabling left hand continuosuly");
                   // A point radius of 0 and a connection width of 0 hide the drawing without
                   // deactivating any object. This keeps activeInHierarchy true, so the check
                   // above keeps firing.
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(0f);
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(0f);
               }
           }
        
           //Disable Left Hand simple
           if (CompareColors(
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform
                       .GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) &&
               handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy)
           {
               // Same rule as for child 0, applied to child 1 with the same color and flag.
               if (_leftHandsEnabled)
               {
                   //Enable the hand if it is disabled and able to be seen.
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(15f);
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(1f);
               }
               else
               {
                   Debug.Log("Disableing left hand");
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(0f);
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(0f);
               }
           }


          
           
           // Disable Right Hand Full Body
           if (CompareColors(
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform
                       .GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0f, 0.85f, 0.90f, 1f)) &&
               handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy)
           {
               // The right-hand color routes child 0 to _rightHandsEnabled instead of
               // _leftHandsEnabled; the sizes written are the same as on the left.
               if (_rightHandsEnabled)
               {
                   //Enable the hand if it is disabled and able to be seen.
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(15f);
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(1f);
               }
               else
               {
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(0f);
                   handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(0f);
               }
           }
           
           // Disable Right Hand Simple
           if (CompareColors(
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform
                       .GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0f, 0.85f, 0.90f, 1f)) &&
               handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy)
           {
               // Last of the four checks: child 1 against the right-hand color.
               if (_rightHandsEnabled)
               {
                   //Enable the hand if it is disabled and able to be seen.
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(15f);
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(1f);
               }
               else
               {
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0)
                       .GetComponent<PointListAnnotation>().SetRadius(0f);
                   handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(1)
                       .GetComponent<ConnectionListAnnotation>().SetLineWidth(0f);
               }
           }
           
        
        }
        
    }
}
