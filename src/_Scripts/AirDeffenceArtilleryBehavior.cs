/*
 * Aims a cannon at a tracked hand and fires projectiles toward it at a fixed interval. Each
 * physics step it checks both hand-landmark annotations and tells left from right by the exact
 * color of the first landmark point. It takes landmark child 9 of a matching, active annotation as
 * the target, which persists between steps, so the cannon keeps aiming at the last one found. It
 * then turns the cannon about z to face the target. Once enough time has built up, it spawns a
 * projectile under the object named Main Canvas, with a velocity derived from the aim angle.
 */
using System;
using UnityEngine;

namespace _Scripts
{
    public class AirDeffenceArtilleryBehavior : MonoBehaviour
    {
        public GameObject handLandmarksAnnotation;
        public GameObject palmDettectionsAnnotation;
        public GameObject projectile;
        private Transform target;
        private float elapsed;
        bool detectLeftHand = true;
        bool detectRightHand = true;
        public float speed = 1.0f;

        /// <summary>
        /// Compares all four channels by exact float equality with no tolerance, so a channel of
        /// 0.5599 against 0.56 counts as different.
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

        private void FixedUpdate()
        {
            // Each lookup sits in its own try with an empty catch, so a missing child or component
            // leaves target as it was and the next check still runs. Later matches overwrite
            // earlier ones, so when several blocks match, the last of them sets the target.
            try
            {
                if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy && detectLeftHand)
                {
                    target = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(9).transform;
                }
            }
            catch (Exception e) { }

            try
            {
                if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy && detectLeftHand)
                {
                    target = handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(9).transform;
                }
            }
            catch (Exception e) { }

            try
            {
                if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy && detectRightHand)
                {
                    target = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(9).transform;
                }
            }
            catch (Exception e) { }

            try
            {
                if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<Mediapipe.Unity.PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy && detectRightHand)
                {
                    target = handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(9).transform;
                }
            }
            catch (Exception e) { }

            // Until some check has matched, the cannon neither turns nor fires.
            if (target == null)
            {
                return;
            }

            // Calculates the difference between the target's position and the cannon's position.
            Vector3 diff = target.position;
            diff.z = 0f;
            Vector3 position = transform.position;
            diff.x -= position.x;
            diff.y -= position.y;

            // Atan2 yields degrees in (-180, 180]. A target 100 to the right of and 100 above the
            // cannon gives 45.
            float rotation_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, rotation_z));

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so speed is the number of
            // seconds between shots. With speed 1 and a 0.02 step, the cannon fires once every 50
            // steps.
            elapsed += Time.deltaTime;

            if (elapsed >= speed)
            {
                // Remainder modulo speed keeps the overshoot, so shots stay `speed` seconds apart.
                elapsed = elapsed % speed;

                float velocity = 100f;
                GameObject ball=Instantiate(projectile, transform.position, transform.rotation, GameObject.Find("Main Canvas").transform);
                // Vertical speed is set to 100 and horizontal speed to 100 divided by the tangent
                // of the angle. For example, 45 degrees gives (100, 100), about 141 in total, and
                // 135 gives (-100, 100). An angle of exactly 90 matches neither branch, so no
                // velocity is set.
                if (rotation_z < 90)
                {
                    float x = velocity / Mathf.Tan(rotation_z * Mathf.Deg2Rad);
                    float y = velocity;
                    ball.GetComponent<Rigidbody2D>().velocity = new Vector3(x, y);
                }

                if (rotation_z > 90)
                {
                    float x = velocity / Mathf.Tan(rotation_z * Mathf.Deg2Rad);
                    float y = velocity;
                    ball.GetComponent<Rigidbody2D>().velocity = new Vector3(x, y);
                }
            }
        }
    }
}
