/*
 * Every physics step, shrinks the rectangle outline and point list of the two annotations under
 * the first child to zero size. Any exception, such as a missing child, is ignored and the step is
 * retried on the next call.
 */
using UnityEngine;
using System;
using Mediapipe.Unity;

namespace _Scripts
{
    public class GetRidOfBoundingBox : MonoBehaviour
    {
        void FixedUpdate()
        {
            try
            {
                gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.GetComponent<RectangleAnnotation>().SetLineWidth(0);
                gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.GetComponent<PointListAnnotation>().SetRadius(0);

                gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.GetComponent<RectangleAnnotation>().SetLineWidth(0);
                gameObject.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.GetComponent<PointListAnnotation>().SetRadius(0);
            }
            catch(Exception)
            {

            }
        }
    }
}
