using Mediapipe.Unity;
using Mediapipe.Unity.CoordinateSystem;
using UnityEngine;

/// <summary>
/// Moves the sphere to the centre of a tracked hand.
/// </summary>
public class HandTrackingSphere_Controller : MonoBehaviour {
    [SerializeField] private GameObject handLandmarksAnnotation;
    [SerializeField] private GameObject sphere;
    [SerializeField] private bool detectLeftHand = true;
    [SerializeField] private bool detectRightHand = true;

    private void Update() {
        // Handle left hand first
        if (detectLeftHand && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy) {
            MoveSphereToHand(handLandmarksAnnotation.transform.GetChild(0).gameObject);
        }

        // Handle right hand independently
        if (detectRightHand && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy) {
            MoveSphereToHand(handLandmarksAnnotation.transform.GetChild(1).gameObject);
        }
    }
    /// <summary>
    /// Averages the local positions of the first 20 landmarks, the children of the hand's child 0;
    /// fewer than 20 landmarks throws.
    /// </summary>
    private void MoveSphereToHand(GameObject handLandmark) {
        Vector3 averagePosition = Vector3.zero;

        // Calculate average Vector position
        for (int i = 0; i < 20; i++)
        {
            Transform child = handLandmark.transform.GetChild(0).GetChild(i);
            averagePosition += child.localPosition;
        }
        averagePosition /= 20.0f;
        
        sphere.transform.localPosition = averagePosition;
    }

}
