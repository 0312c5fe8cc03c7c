// Stand-in for the MediaPipe Unity plugin's annotations: the hand tracker's drawn landmarks, fed by a host.
using UnityEngine;

namespace Mediapipe.Unity
{
    public class PointAnnotation : MonoBehaviour
    {
        public Color _color = Color.green;
    }

    public class PointListAnnotation : MonoBehaviour
    {
        public float radius { get; private set; } = 15;
        public void SetRadius(float radius) => this.radius = radius;
    }

    public class ConnectionListAnnotation : MonoBehaviour
    {
        public float lineWidth { get; private set; } = 1;
        public void SetLineWidth(float lineWidth) => this.lineWidth = lineWidth;
    }

    public class RectangleAnnotation : MonoBehaviour
    {
        public float lineWidth { get; private set; } = 1;
        public void SetLineWidth(float lineWidth) => this.lineWidth = lineWidth;
    }

    public class DetectionListAnnotation : MonoBehaviour
    {
        public float keypointRadius { get; private set; } = 15;
        public void SetKeypointRadius(float radius) => keypointRadius = radius;
    }

    /// <summary>
    /// Two hand slots (children 0 and 1), each with a point list of 21 points (child 0) and a
    /// connection list (child 1). A host shows the hands seen in a frame through Draw.
    /// </summary>
    public class MultiHandLandmarkListAnnotation : MonoBehaviour
    {
        public Color leftLandmarkColor = Color.green;
        public Color rightLandmarkColor = Color.green;

        internal override void OnAdded()
        {
            for (int slot = 0; slot < 2; slot++)
            {
                var hand = new GameObject("HandLandmarkListAnnotation");
                hand.transform.SetParent(transform, false);
                var points = new GameObject("PointListAnnotation");
                points.transform.SetParent(hand.transform, false);
                points.AddComponent<PointListAnnotation>();
                for (int i = 0; i < 21; i++)
                {
                    var point = new GameObject("PointAnnotation");
                    point.transform.SetParent(points.transform, false);
                    point.AddComponent<PointAnnotation>();
                }
                var connections = new GameObject("ConnectionListAnnotation");
                connections.transform.SetParent(hand.transform, false);
                connections.AddComponent<ConnectionListAnnotation>();
                hand.SetActive(false);
            }
        }

        public void SetLandmarkRadius(float radius)
        {
            foreach (Transform hand in transform) hand.GetChild(0).GetComponent<PointListAnnotation>().SetRadius(radius);
        }

        public void ApplyConnectionWidth(float width)
        {
            foreach (Transform hand in transform) hand.GetChild(1).GetComponent<ConnectionListAnnotation>().SetLineWidth(width);
        }

        /// <summary>
        /// Host entry (stand-in only): each seen hand fills the next slot, its 21 points placed at the
        /// given local positions and coloured for its side; slots not filled turn inactive.
        /// </summary>
        public void Draw(params (bool isLeft, Vector3[] landmarks)[] hands)
        {
            for (int slot = 0; slot < 2; slot++)
            {
                var hand = transform.GetChild(slot);
                bool seen = slot < hands.Length;
                hand.gameObject.SetActive(seen);
                if (!seen) continue;
                var points = hand.GetChild(0);
                for (int i = 0; i < 21; i++)
                {
                    var point = points.GetChild(i);
                    point.localPosition = hands[slot].landmarks[i];
                    point.GetComponent<PointAnnotation>()._color = hands[slot].isLeft ? leftLandmarkColor : rightLandmarkColor;
                }
            }
        }
    }
}

namespace Mediapipe.Unity.CoordinateSystem
{
    /// <summary>Only named in a using directive.</summary>
    public static class ImageCoordinate { }
}
