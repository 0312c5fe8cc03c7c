using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Mediapipe.Unity;
using TMPro;
using Unity.Barracuda;
using System.Linq;

namespace _Scripts
{
    /*
        Factory grip training: the user closes a hand into a fist over items in the scene to grab them.
        The hand landmark annotations from Mediapipe are fed into separate left and right hand Barracuda
        models, and when a fist is predicted, the items (except boxes) overlapping the hand are moved to it.
    */
    public class GripTrainingFactoryManager : MonoBehaviour
    {
        public NNModel leftHandModelAsset;
        public NNModel rightHandModelAsset;
        private Model leftRuntimeModel;
        private Model rightRuntimeModel;
        private IWorker leftWorker;
        private IWorker rightWorker;
        private string leftOutputLayerName;
        private string rightOutputLayerName;

        public GameObject handLandmarksAnnotation;
        public GameObject palmDettectionsAnnotation;

        string[] gestures = { "Fistbump", "Okay", "Thumbs Up", "Thumbs Down", "Itallian", "Tiny", "Fingers Crossed", "Rad Dawg", "Looser", "Pistol", "F&#@ U", "Vulcan", "Call Me", "Whats up brothers", "BLM", "Palm Out", "Peace" };

        /// <summary>
        /// interval and timer do not gate Update; prediction runs every frame.
        /// </summary>
        public float interval = 1.0f;


        public bool detectLeftHand;
        public bool detectRightHand;

        public TMP_Text leftText;
        public TMP_Text rightText;

        private float timer;

        /*
         * Returns true if the two colors are exactly equal.
         * Used to tell left hand annotations from right hand annotations by their landmark color.
        */
        private static bool CompareColors(Color color1, Color color2)
        {
            // Compare the red, green, blue, and alpha components of the colors.
            if (color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a)
            {
                return true;
            }
            return false;
        }

        // Start is called before the first frame update
        void Start()
        {
            //get left hand weights
            leftRuntimeModel = ModelLoader.Load(leftHandModelAsset);
            leftWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, leftRuntimeModel);
            leftOutputLayerName = leftRuntimeModel.outputs[leftRuntimeModel.outputs.Count - 1];

            //get right hand weights
            rightRuntimeModel = ModelLoader.Load(rightHandModelAsset);
            rightWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, rightRuntimeModel);
            rightOutputLayerName = rightRuntimeModel.outputs[rightRuntimeModel.outputs.Count - 1];
        }
        //Function to preidct left hand

        /*
         * Feeds the offsets of landmarks 1 to 20 from the wrist landmark of one hand annotation
         * into the hand model and returns the index of the highest scoring class.
        */
        public int PredictLeft(GameObject selectedHandLandmark)
        {
            // Only the first 40 of 50 slots are used, 20 landmarks times x and y relative to
            // landmark 0.
            float[,] landmarks = new float[1, 50];
            int j = 0;
            for (int i = 1; i < 21; i++)
            {
                landmarks[0, j++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                landmarks[0, j++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.y;
            }
            using (Tensor input = new Tensor(1, 40))
            {
                for (int i = 0; i < 40; i++)
                {
                    input[0, i] = landmarks[0, i];
                }

                leftWorker.Execute(input);

                float[] output = leftWorker.PeekOutput(leftOutputLayerName).ToReadOnlyArray();

                // Returns -1 for an empty output, which GripBehavior treats as no fist.
                return ArgMax(output);
            }
        }

        //Function to preidct right hand
        public int PredictRight(GameObject selectedHandLandmark)
        {
            float[,] landmarks = new float[1, 50];
            int j = 0;
            for (int i = 1; i < 21; i++)
            {
                landmarks[0, j++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                landmarks[0, j++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.y;
            }
            using (Tensor input = new Tensor(1, 40))
            {
                for (int i = 0; i < 40; i++)
                {
                    input[0, i] = landmarks[0, i];
                }

                rightWorker.Execute(input);

                float[] output = rightWorker.PeekOutput(rightOutputLayerName).ToReadOnlyArray();
                return ArgMax(output);
            }
        }

        //get the array index of the max output (What gesture is the highest guess)

        //Function that calculates the highest output in the guess
        private int ArgMax(float[] array)
        {
            int argMax = -1;
            float max = float.MinValue;

            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] > max)
                {
                    max = array[i];
                    argMax = i;
                }
            }

            return argMax;
        }

        //release the workers when the scene is left
        public void OnDestroy()
        {
            // Each worker is disposed in its own try so a failure on the left still frees the
            // right.
            try
            {
                leftWorker?.Dispose();
            }
            
            catch(Exception e)
            {
                Debug.Log(e);
            }
            
            try
            {
                rightWorker?.Dispose();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /* Classifies each visible hand with the model that matches its annotation color
         * and passes the predicted gesture on to GripBehavior.
         */
        // Update is called once per frame
        void Update()
        {
            // Orange landmark color marks a left hand annotation, cyan marks a right one; both
            // slots are checked for each.
            if(CompareColors(
                        handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                        new Color(1f, 0.56f, 0.04f, 1f))
                    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy && detectLeftHand)
            {
                int gestureNumber = PredictLeft(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                GripBehavior(gestureNumber, handLandmarksAnnotation.transform.GetChild(0).gameObject);
            }

            if (CompareColors(
                        handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                        new Color(1f, 0.56f, 0.04f, 1f))
                    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy && detectLeftHand)
            {
                int gestureNumber = PredictLeft(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                GripBehavior(gestureNumber, handLandmarksAnnotation.transform.GetChild(1).gameObject);
            }



            if (CompareColors(
                        handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                        new Color(0f, 0.85f, 0.9f, 1f))
                    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy && detectRightHand)
            {
                int gestureNumber = PredictRight(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                GripBehavior(gestureNumber, handLandmarksAnnotation.transform.GetChild(0).gameObject);
            }
            if (CompareColors(
                        handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                        new Color(0f, 0.85f, 0.9f, 1f))
                    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy && detectRightHand)
            {
                int gestureNumber = PredictRight(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                GripBehavior(gestureNumber, handLandmarksAnnotation.transform.GetChild(1).gameObject);
            }
            timer = 0;
        }
        void GripBehavior(int gestureNumber, GameObject selectedHandLandmark)
        {
            // Class 0 of the model is taken as the fist that grabs.
            if (gestureNumber == 0) //"Fist" gesture
            {
                // Landmark 9 is the grab point that items snap to.
                GameObject grasppoint = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(9).gameObject;
                Destroy(grasppoint.GetComponent("SphereCollider"));
                ContactFilter2D contactFilter2D = new ContactFilter2D();

                List<Collider2D> result = new List<Collider2D>();
       
                // A temporary 2D collider is added for the overlap query and removed right after,
                // so only overlaps at this moment count.
                CircleCollider2D keyPointCollider = grasppoint.AddComponent(typeof(CircleCollider2D)) as CircleCollider2D;
                keyPointCollider.isTrigger = true;

                if (keyPointCollider.OverlapCollider(contactFilter2D, result) > 0)
                {
                    foreach (Collider2D obj in result)
                    {
                        // Boxes and colliders without GripStateBehavior (scenery) are never
                        // moved; a grippable item must also carry ConstantForce2D.
                        if (obj.tag != "Box" && obj.GetComponent<GripStateBehavior>() != null)
                        {
                            obj.transform.position = grasppoint.transform.position;
                            obj.GetComponent<GripStateBehavior>().isBeingGripped = true;
                            // Its constant force stays off after release, as nothing here enables
                            // it again.
                            obj.GetComponent<ConstantForce2D>().enabled = false;
                        }
                    }
                }
                Destroy(grasppoint.GetComponent("CircleCollider2D"));
            }
           
        }
        public void Home()
        {
            SceneManager.LoadScene("ModuleSelectionOverview");
        }
    }
}
