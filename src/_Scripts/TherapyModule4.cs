/*
 * Runs a timed hand-gesture game on a 2D canvas. While a game runs, each fixed step counts the
 * clock down and tests both hand annotations. For each hand whose first point has the left or
 * right hand colour, it checks whether the landmarks overlap the sphere and whether that side's
 * Barracuda model predicts class 0; if both hold, the sphere moves to the hand. When the sphere's
 * circle collider touches the goal, both objects move to random spots and a point is scored. Start
 * builds the two workers, StartGame sets the clock, and OnDestroy disposes the workers.
 */
using Mediapipe.Unity;
using Mediapipe.Unity.CoordinateSystem;
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Barracuda;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace _Scripts
{
    public class TherapyModule4 : MonoBehaviour
    {
        /// <summary>
        /// The sphere the hand drags: its scale follows the slider, its RawImage turns green or red
        /// to show overlap, and its CircleCollider2D is tested against the goal.
        /// </summary>
        public GameObject randomlyTeleportingSphere;
        public GameObject sizeSlider;
        public GameObject solution;
        public TMP_InputField timeInputField;
        /// <summary>
        /// Children 0 and 1 are each read as one hand; a hand's child 0 holds the landmark points,
        /// and point 0 is the reference the predictors subtract from.
        /// </summary>
        public GameObject handLandmarksAnnotation;
        public GameObject XGonGiveItToYou;
        /// <summary>
        /// Its click listeners are invoked when the clock runs out.
        /// </summary>
        public Button backButton;
        public AudioSource buttonClickSound;

        float minutes = 5;
        /// <summary>
        /// Neither flag is changed in this class, so both hands are always checked.
        /// </summary>
        bool detectLeftHand = true;
        bool detectRightHand = true;

        public NNModel leftHandModelAsset;
        public NNModel rightHandModelAsset;

        Model leftRuntimeModel;
        Model rightRuntimeModel;

        IWorker leftWorker;
        IWorker rightWorker;

        /// <summary>
        /// The last name in the model's outputs list is read as the class-score layer.
        /// </summary>
        string leftOutputLayerName;
        string rightOutputLayerName;

        /// <summary>
        /// Gates the clock, the hand checks and the solution object. The slider scaling and the
        /// goal-overlap test run whether or not this is set.
        /// </summary>
        bool gameIsBeingPlayed = false;
        /// <summary>
        /// Starts at 0, so the first step wraps it to 59 and takes a minute off. For example, an
        /// input of 3 first shows "2:59".
        /// </summary>
        float seconds = 0;
        int score = 0;
        public TMP_Text timer;
        public TMP_Text scoreText;
        /// <summary>
        /// Holds the result of the latest SphereOverlapDettection call, which resets it first.
        /// </summary>
        bool detectedOverlap;

        /// <summary>
        /// Uses exact float equality on all four channels, so an annotation colour only counts if
        /// it matches the constant exactly.
        /// </summary>
        static bool CompareColors(Color color1, Color color2)
        {
            // Compare individual color components
            if (color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a)
            {
                return true;
            }

            return false;
        }

        private void Start()
        {
            leftRuntimeModel = ModelLoader.Load(leftHandModelAsset);
            // Type.Auto lets Barracuda choose the backend; the workers are reused for every
            // prediction until OnDestroy.
            leftWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, leftRuntimeModel);
            leftOutputLayerName = leftRuntimeModel.outputs[leftRuntimeModel.outputs.Count - 1];
            rightRuntimeModel = ModelLoader.Load(rightHandModelAsset);
            rightWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, rightRuntimeModel);
            rightOutputLayerName = rightRuntimeModel.outputs[rightRuntimeModel.outputs.Count - 1];
        }

        private void FixedUpdate()
        {
            //scale the hitbox of the hoop based on the slider
            var scaling = sizeSlider.GetComponent<Slider>().value;
            // A uniform scale from the slider value; for example, 1.5 gives (1.5, 1.5, 1.5).
            randomlyTeleportingSphere.transform.localScale = new Vector3(scaling, scaling, scaling);

            if (gameIsBeingPlayed == true)
            {
                solution.SetActive(true);

                scoreText.text = score.ToString();
                seconds -= Time.deltaTime;
                //decrement the minutes by 1
                if (seconds < 0)
                {
                    // Wrapping to 59 rather than 60 makes each later minute last just over 59
                    // seconds of countdown.
                    seconds = 59;
                    minutes -= 1;
                }

                //stop the game when the time reaches 0
                if (minutes < 0)
                {
                    // The game only ends once minutes goes below zero, after 0:00 has run out.
                    // This method does not clear gameIsBeingPlayed itself; ending is left to the
                    // button's listeners.
                    backButton.onClick.Invoke();
                }

                // The threshold is 9.5 because RoundToInt turns 9.4 into 9, which needs a leading
                // zero, while 9.5 rounds to 10. For example, 4.2 shows as "m:04".
                if (seconds < 9.5f)
                {
                    timer.text = minutes.ToString() + ":0" + Mathf.RoundToInt(seconds).ToString();
                }
                else
                {
                    timer.text = minutes.ToString() + ":" + Mathf.RoundToInt(seconds).ToString();
                }

                // Each of the four blocks tests one pair of hand child and side. The && chain
                // short-circuits, so the overlap test and the model run only after the colour,
                // active and flag checks pass. Any exception, such as a missing child or
                // PointAnnotation, just skips that pair. Each overlap call also recolours the
                // sphere, so the last one evaluated in a step sets its colour.
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1, 0.56f, 0.04f, 1))
                    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy
                    && detectLeftHand == true
                    && SphereOverlapDettection(handLandmarksAnnotation.transform.GetChild(0).gameObject) == true
                    && PredictLeft(handLandmarksAnnotation.transform.GetChild(0).gameObject) == 0)
                    {
                        MoveRandomlyTeleportingSphere(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                    }
                }
                catch (Exception)
                {

                }

                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1, 0.56f, 0.04f, 1))
                    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy
                    && detectLeftHand == true
                    && SphereOverlapDettection(handLandmarksAnnotation.transform.GetChild(1).gameObject) == true
                    && PredictLeft(handLandmarksAnnotation.transform.GetChild(1).gameObject) == 0)
                    {
                        MoveRandomlyTeleportingSphere(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                    }
                }
                catch (Exception)
                {

                }

                try
                {
                    // The cyan first landmark marks a right hand. The right hand needs the overlap
                    // and the right model's class 0, as the left does.
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0, 0.85f, 0.9f, 1))
                    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy
                    && detectRightHand == true
                    && SphereOverlapDettection(handLandmarksAnnotation.transform.GetChild(0).gameObject) == true
                    && PredictRight(handLandmarksAnnotation.transform.GetChild(0).gameObject) == 0)
                    {
                        MoveRandomlyTeleportingSphere(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                    }
                }
                catch (Exception)
                {

                }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0, 0.85f, 0.9f, 1))
                    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy
                    && detectRightHand == true
                    && SphereOverlapDettection(handLandmarksAnnotation.transform.GetChild(1).gameObject) == true
                    && PredictRight(handLandmarksAnnotation.transform.GetChild(1).gameObject) == 0)
                    {
                        MoveRandomlyTeleportingSphere(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                    }
                }
                catch (Exception)
                {

                }
            }

            // This test runs every step, even without a game, so a touch after StopGame still
            // relocates the objects and adds a point.
            ContactFilter2D filter = new ContactFilter2D();
            List<Collider2D> results = new List<Collider2D>();
            //short circuit if the overlap collider is successful
            if ((randomlyTeleportingSphere.GetComponent(typeof(CircleCollider2D)) as CircleCollider2D).OverlapCollider(filter, results) > 0)
            {
                foreach (Collider2D collider in results)//Check if the sphere is overlapping with the goal
                {
                    if (collider.tag == "XGonGiveItToYou")//if it is, teleport the sphere and the goal and add a point
                    {
                        // Runs once for each goal-tagged collider in results, so several matches
                        // in one step score several points.
                        RandomlyTeleportSphere();
                    }
                }
            }
        }
        public void RandomlyTeleportSphere()
        {
            // The integer Random.Range excludes its maximum, so x falls in -900..899 and y in
            // -450..449, in local units.
            randomlyTeleportingSphere.transform.localPosition = new Vector3(UnityEngine.Random.Range(-900, 900), UnityEngine.Random.Range(-450, 450), 0);
            XGonGiveItToYou.transform.localPosition = new Vector3(UnityEngine.Random.Range(-900, 900), UnityEngine.Random.Range(-450, 450), 0);
            score += 1;
        }

        private void MoveRandomlyTeleportingSphere(GameObject selectedHandLandmark)
        {
            float x = 0;
            float y = 0;

            // Reads points 0 to 19 only. A hand with fewer than 20 points throws here, and the
            // caller's try block swallows it.
            for (int i = 0; i < 20; i++)
            {
                x += selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.localPosition.x;
                y += selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.localPosition.y;
            }

            //find the average position of the 20 points
            x /= 20;
            y /= 20;

            //move the randomly teleporting sphere to the player's hand
            randomlyTeleportingSphere.transform.localPosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// Gives each of the first 20 points a temporary trigger circle of radius 10 and looks for
        /// any overlapping collider tagged RandomlyTeleportingSphere. It returns true on any hit
        /// and colours the sphere green, or red when there is none.
        /// </summary>
        private bool SphereOverlapDettection(GameObject selectedHandLandmark)
        {
            detectedOverlap = false;

            for (int i = 0; i < 20; i++)
            {
                GameObject obj = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(i).gameObject;
                //delete the existing sphere collider if it exists
                Destroy(obj.GetComponent("SphereCollider"));

                ContactFilter2D filter = new ContactFilter2D();
                List<Collider2D> results = new List<Collider2D>();

                //initialise circle collider
                CircleCollider2D circleCollider = obj.AddComponent(typeof(CircleCollider2D)) as CircleCollider2D;
                circleCollider.radius = 10;
                circleCollider.isTrigger = true;

                //short circuit if the overlap collider is successful
                if (circleCollider.OverlapCollider(filter, results) > 0)
                {
                    foreach (Collider2D collider in results)//Check if the hand landmark is overlapping with the sphere
                    {
                        if (collider.tag == "RandomlyTeleportingSphere")
                        {
                            // There is no break here: later points are still tested, so every
                            // circle added in this call still reaches the Destroy below.
                            detectedOverlap = true;
                        }
                    }
                }

                // Destroy is deferred to the end of the frame, so the circles added in this call
                // stay attached until then; the one added here is the one destroyed.
                Destroy(circleCollider);
            }

            if (detectedOverlap == true)
            {
                randomlyTeleportingSphere.GetComponent<RawImage>().color = new Color(0, 1, 0, 1);
            }
            else
            {
                randomlyTeleportingSphere.GetComponent<RawImage>().color = new Color(1, 0, 0, 1);
            }
            return detectedOverlap;
        }

        public void StartGame()
        {
            // Text that won't parse falls back to 5 minutes. A fraction is kept: 2.5 first shows
            // "1.5:59". Zero or a negative value makes the first step end the game.
            if (float.TryParse(timeInputField.text, out float time))
            {
                minutes = time;
            }
            else
            {
                minutes = 5;
            }
            gameIsBeingPlayed = true;
            seconds = 0;
            score = 0;
        }

        public void StopGame()
        {
            gameIsBeingPlayed = false;
        }

        /// <summary>
        /// Features are the x and y offsets of landmarks 1 to 20 from landmark 0 in world space,
        /// giving the 40 values the tensor takes. The buffer is sized 50 and only the first 40
        /// are read.
        /// </summary>
        public int PredictLeft(GameObject selectedHandLandmark)
        {
            float[,] data = new float[1, 50];
            int index = 0;
            for (int i = 1; i < 21; i++)
            {
                data[0, index++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                data[0, index++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.y;
            }

            // The tensor has batch 1 and 40 channels; of the 50 slots in data, only the first 40
            // are copied in.
            Tensor inputTensor = new Tensor(1, 40);
            try
            {
                //feed input data
                for (int i = 0; i < 40; i++)
                {
                    inputTensor[0, i] = data[0, i];
                }

                leftWorker.Execute(inputTensor);

                // The peeked output is not disposed here; the finally block disposes only the
                // input tensor created in this method.
                float[] output = leftWorker.PeekOutput(leftOutputLayerName).ToReadOnlyArray();

                //ArgMax computation
                return ArgMax(output);
            }
            finally
            {
                inputTensor?.Dispose();
            }
        }

        /// <summary>
        /// Works like PredictLeft but runs the right-hand worker and its output layer.
        /// </summary>
        public int PredictRight(GameObject selectedHandLandmark)
        {
            float[,] data = new float[1, 50];
            int index = 0;
            for (int i = 1; i < 21; i++)
            {
                data[0, index++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                data[0, index++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.y;
            }

            Tensor inputTensor = new Tensor(1, 40);
            try
            {
                //feed input data
                for (int i = 0; i < 40; i++)
                {
                    inputTensor[0, i] = data[0, i];
                }

                rightWorker.Execute(inputTensor);

                float[] output = rightWorker.PeekOutput(rightOutputLayerName).ToReadOnlyArray();

                //ArgMax computation
                return ArgMax(output);
            }
            finally
            {
                inputTensor?.Dispose();
            }
        }

        /// <summary>
        /// Returns the first index of the largest value, so ties keep the earlier index: [0.2, 0.7,
        /// 0.7] gives 1. NaN entries never win, and an empty or all-NaN array gives -1.
        /// </summary>
        private int ArgMax(float[] array)
        {
            int maxIndex = -1;
            float maxValue = float.MinValue;
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] > maxValue)
                {
                    maxValue = array[i];
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Each worker is disposed in its own try block, so a failure on one still lets the other
        /// be released; a null worker is skipped by ?.
        /// </summary>
        public void OnDestroy()
        {
            try
            {
                leftWorker?.Dispose();
            }
            catch (Exception e)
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
    }
}
