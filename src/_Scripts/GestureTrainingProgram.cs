/*
 * Runs a gesture-practice loop: the screen shows a target gesture sprite and a left or right hand
 * instruction, and each frame the tracked hand landmarks are scored by a Barracuda model. Update
 * sorts the two hand annotation slots into left and right by the exact color of their first
 * landmark point, then passes the slot to PredictLeft or PredictRight. A match calls
 * OnSuccessfullGesture, which advances makeThisGesture, picks the next hand and sets the
 * use*ForDettection flags that gate the next Update checks. Start must run first, since it creates
 * the workers that the predict methods use and OnDestroy releases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using Mediapipe.Unity;
using Unity.Barracuda;
using TMPro;

namespace _Scripts
{
    public class GestureTrainingProgram : MonoBehaviour
    {
        /// <summary>
        /// Loaded into runtime models and workers in Start; each hand has its own model.
        /// </summary>
        public NNModel leftHandModelAsset;
        public NNModel rightHandModelAsset;
        private Model leftRuntimeModel;
        private Model rightRuntimeModel;
        private IWorker leftWorker;
        private IWorker rightWorker;
        /// <summary>
        /// Holds the last entry of the model's outputs list, which is the layer read back after
        /// each Execute.
        /// </summary>
        private string leftOutputLayerName;
        private string rightOutputLayerName;


        private string leftGuessedPrediction;
        private string rightGuessedPrediction;

        /// <summary>
        /// Indexed by makeThisGesture, so it needs at least as many entries as gestures has, 17, in
        /// the same order.
        /// </summary>
        public Sprite[] gestureSprites;
        /// <summary>
        /// Only the length is read, to wrap makeThisGesture; the model's class indices must follow
        /// the same order as the sprites.
        /// </summary>
        string[] gestures = { "Fistbump", "Okay", "Thumbs Up", "Thumbs Down", "Itallian", "Tiny", "Fingers Crossed", "Rad Dawg", "Looser", "Pistol", "F&#@ U", "Vulcan", "Call Me", "Whats up brothers", "BLM", "Palm Out", "Peace"};
        /// <summary>
        /// Index of the current target, compared directly with the ArgMax result of the prediction.
        /// </summary>
        int makeThisGesture = 0;
        public GameObject gestureImage;


        public Image fadeOutBlack;
        IEnumerator loadSceneCoroutine;
        /// <summary>
        /// Seconds waited between each 0.01 step of the exit fade.
        /// </summary>
        public float waitTime;

        public AudioSource popSound;
        public AudioSource verbalInstructions;
        public AudioClip leftSound;
        public AudioClip rightSound;
        public AudioSource buttonSound;

        public GameObject handLandmarksAnnotation;
        public GameObject palmDettectionsAnnotation;

        /// <summary>
        /// Starts false even though Start already shrinks the points to zero, so the first
        /// HideHands press keeps them at zero and only relabels the button.
        /// </summary>
        bool handsHidden = false;
        public TMP_Text handsButtonText;

        /// <summary>
        /// Set only by OnSuccessfullGesture, always one true and one false after it runs; they
        /// decide which model Update may call.
        /// </summary>
        bool useLeftHandModelForDettection = true;
        bool useRightHandModelForDettection = true;

        bool soundOn = true;
        /// <summary>
        /// Changed by the toggle buttons and read only when OnSuccessfullGesture picks the next
        /// hand, so a toggle takes effect from the next target on.
        /// </summary>
        bool leftHandEnabled = true;
        bool rightHandEnabled = true;

        public TMP_Text soundControlButtonText;
        public TMP_Text leftHandButtonText;
        public TMP_Text rightHandButtonText;

        /// <summary>
        /// Exact float equality, so the annotation colors must match the constants in Update to the
        /// last bit, with no tolerance.
        /// </summary>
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
            // Auto lets Barracuda choose the backend; the worker is disposed in OnDestroy.
            leftWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, leftRuntimeModel);
            leftOutputLayerName = leftRuntimeModel.outputs[leftRuntimeModel.outputs.Count - 1];

            //get right hand weights
            rightRuntimeModel = ModelLoader.Load(rightHandModelAsset);
            rightWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, rightRuntimeModel);
            rightOutputLayerName = rightRuntimeModel.outputs[rightRuntimeModel.outputs.Count - 1];

            // Drawing starts with zero-radius points, so the hands are invisible until HideHands
            // shows them.
            palmDettectionsAnnotation.GetComponent<DetectionListAnnotation>().SetKeypointRadius(0f);
            handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>().SetLandmarkRadius(0f);

            // Moves the target from 0 to 1 and picks a hand, so the first gesture asked for is
            // index 1 and the pop sound plays at startup.
            OnSuccessfullGesture();
        }

        //Function to preidct left hand
        public int PredictLeft(GameObject selectedHandLandmark)
        {
            // Sized 50 but only the first 40 slots are filled and copied: 20 landmarks times x and
            // y.
            float[,] landmarks = new float[1, 50];
            int j = 0;
            // Landmark 0 is the reference; each of landmarks 1 to 20 becomes its offset from it,
            // e.g. reference x 2.0 and landmark x 1.5 gives 0.5.
            for (int i = 1; i < 21; i++)
            {
                landmarks[0, j++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                landmarks[0, j++] = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).transform.position.y;
            }
            // The input holds only the 40 filled values; the using block disposes the tensor after
            // the output has been copied out.
            using (Tensor input = new Tensor(1, 40))
            {
                for (int i = 0; i < 40; i++)
                {
                    input[0, i] = landmarks[0, i];
                }

                leftWorker.Execute(input);

                float[] output = leftWorker.PeekOutput(leftOutputLayerName).ToReadOnlyArray();
                // The returned class index is compared with makeThisGesture by the caller.
                return ArgMax(output);
            }
        }

        //Function to preidct right hand
        public int PredictRight(GameObject selectedHandLandmark)
        {
            // Same steps as PredictLeft, but run through the right-hand worker and output layer.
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

        //get the array index of the max output
        private int ArgMax(float[] array)
        {
            // With an empty array the loop never runs and -1 is returned, which matches no target;
            // on ties the first highest index wins, e.g. [0.1, 0.7, 0.7] gives 1.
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
            // The null checks cover the case where Start never created the workers.
            leftWorker?.Dispose();
            rightWorker?.Dispose();
        }

        // Update is called once per frame
        void Update()
        {
            // Child 0 and child 1 of the annotation are the two hand slots; the color of the first
            // point of a slot's landmark list decides whether it goes to the left model, here (1,
            // 0.56, 0.04, 1), or the right one below.
            if (
                CompareColors(
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                    new Color(1f, 0.56f, 0.04f, 1f))
                && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy
                && useLeftHandModelForDettection)
            {
                // OnSuccessfullGesture changes makeThisGesture at once, so later checks in the
                // same frame compare against the new target.
                if (PredictLeft(handLandmarksAnnotation.transform.GetChild(0).gameObject) == makeThisGesture)
                {
                    OnSuccessfullGesture();

                }
            }
            // Same left-hand test on the second slot, so either slot can hold the left hand.
            if (
                CompareColors(
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                    new Color(1f, 0.56f, 0.04f, 1f))
                && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy
                && useLeftHandModelForDettection)
            {
                if (PredictLeft(handLandmarksAnnotation.transform.GetChild(1).gameObject) == makeThisGesture)
                {
                    OnSuccessfullGesture();

                }
            }



            // A slot whose first point is (0, 0.85, 0.9, 1) is scored by the right model, only
            // while the right hand is the one asked for.
            if (
                CompareColors(
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                    new Color(0f, 0.85f, 0.9f, 1f))
                && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy
                && useRightHandModelForDettection)
            {
                if (PredictRight(handLandmarksAnnotation.transform.GetChild(0).gameObject) == makeThisGesture)
                {
                    OnSuccessfullGesture();

                }
            }
            if (
                CompareColors(
                    handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                    new Color(0f, 0.85f, 0.9f, 1f))
                && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy
                && useRightHandModelForDettection)
            {
                if (PredictRight(handLandmarksAnnotation.transform.GetChild(1).gameObject) == makeThisGesture)
                {
                    OnSuccessfullGesture();

                }
            }
        }
        public void OnSuccessfullGesture()
        {
            popSound.Play();

            // Wraps to 0 after the last index, e.g. 16 becomes 17, which is greater than 16, so it
            // resets to 0.
            makeThisGesture++;
            if (makeThisGesture > gestures.Length - 1)
            {
                makeThisGesture = 0;
            }

            // With both hands enabled, a value above 0 picks left and anything up to 0, including
            // exactly 0, picks right.
            float flipLeftOrRightHand = UnityEngine.Random.Range(-1.0f, 1.0f);
            if (leftHandEnabled && rightHandEnabled)
            {
                if (flipLeftOrRightHand > 0.0F)
                {
                    verbalInstructions.clip = leftSound;
                    verbalInstructions.Play();
                    useLeftHandModelForDettection = true;
                    useRightHandModelForDettection = false;
                    // A positive x scale of 0.8 shows the sprite as drawn for the left hand; -0.8
                    // mirrors it for the right.
                    gestureImage.GetComponent<RectTransform>().localScale = new Vector3(0.8f, gestureImage.GetComponent<RectTransform>().localScale.y, gestureImage.GetComponent<RectTransform>().localScale.z);
                }
                else
                {
                    verbalInstructions.clip = rightSound;
                    verbalInstructions.Play();
                    useLeftHandModelForDettection = false;
                    useRightHandModelForDettection = true;
                    gestureImage.GetComponent<RectTransform>().localScale = new Vector3(-0.8f, gestureImage.GetComponent<RectTransform>().localScale.y, gestureImage.GetComponent<RectTransform>().localScale.z);
                }
            }
            else
            {
                // When only one hand is enabled that hand is used; when neither is, this falls
                // through to the right hand.
                if (leftHandEnabled)
                {
                    verbalInstructions.clip = leftSound;
                    verbalInstructions.Play();
                    useLeftHandModelForDettection = true;
                    useRightHandModelForDettection = false;
                    gestureImage.GetComponent<RectTransform>().localScale = new Vector3(0.8f, gestureImage.GetComponent<RectTransform>().localScale.y, gestureImage.GetComponent<RectTransform>().localScale.z);
                }
                else
                {
                    verbalInstructions.clip = rightSound;
                    verbalInstructions.Play();
                    useLeftHandModelForDettection = false;
                    useRightHandModelForDettection = true;
                    gestureImage.GetComponent<RectTransform>().localScale = new Vector3(-0.8f, gestureImage.GetComponent<RectTransform>().localScale.y, gestureImage.GetComponent<RectTransform>().localScale.z);
                }
            }


            //show the sprite of the new target gesture
            gestureImage.GetComponent<Image>().overrideSprite = gestureSprites[makeThisGesture];
        }

       /// <summary>
       /// Toggles point radius and connection width between 0 and 1 together, and sets the label to
       /// the action the next press will do.
       /// </summary>
       public void HideHands()
        {
            buttonSound.Play();
            if (!handsHidden)
            {
                handsButtonText.text = "Show Hands";
                palmDettectionsAnnotation.GetComponent<DetectionListAnnotation>().SetKeypointRadius(0f);
                handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>().SetLandmarkRadius(0f);
                handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>().ApplyConnectionWidth(0f);
            }
            else
            {
                handsButtonText.text = "Hide Hands";
                palmDettectionsAnnotation.GetComponent<DetectionListAnnotation>().SetKeypointRadius(1f);
                handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>().SetLandmarkRadius(1f);
                handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>().ApplyConnectionWidth(1f);
            }
            handsHidden = !handsHidden;
        }
        public void Exit()
        {
            buttonSound.Play();
            // Each call starts a new fade coroutine and replaces the stored reference to the
            // previous one.
            loadSceneCoroutine = WaitAndLoadScene(waitTime);
            StartCoroutine(loadSceneCoroutine);
        }

        public void DisableSound()
        {
            buttonSound.Play();
            soundOn = !soundOn;

            // Only the pop and button sources are switched off; the verbal instructions keep
            // playing.
            popSound.gameObject.SetActive(soundOn);
            buttonSound.gameObject.SetActive(soundOn);

            if (soundOn)
            {
                soundControlButtonText.text = "Disable Sound";
            }
            else
            {
                soundControlButtonText.text = "Enable Sound";
            }
        }

        public void ToggleLeftHand()
        {
            buttonSound.Play();

            if (leftHandEnabled)
            {
                // Strikethrough marks the hand as about to be disabled, since the flag flips after
                // the style is set.
                leftHandButtonText.fontStyle = FontStyles.Strikethrough;

            }
            else
            {
                leftHandButtonText.fontStyle = FontStyles.Normal;
            }
            leftHandEnabled = !leftHandEnabled;
        }
        public void ToggleRightHand()
        {
            buttonSound.Play();

            if (rightHandEnabled)
            {
                rightHandButtonText.fontStyle = FontStyles.Strikethrough;
            }
            else
            {
                rightHandButtonText.fontStyle = FontStyles.Normal;
            }
            rightHandEnabled = !rightHandEnabled;
        }


        /// <summary>
        /// Raises the overlay alpha by 0.01 after each wait, for about 100 steps, so a waitTime of
        /// 0.02 fades in about 2 seconds before the module selection scene loads.
        /// </summary>
        IEnumerator WaitAndLoadScene(float waitTime)
        {
            float alpha = 0.0f;

            fadeOutBlack.gameObject.SetActive(true);
            do
            {
                yield return new WaitForSeconds(waitTime);
                fadeOutBlack.color = new Color(0, 0, 0, alpha);
                alpha += 0.01f;

            } while (alpha <= 0.99f);

            //start next scene processes
            SceneManager.LoadScene("ModuleSelectionOverview");
        }
    }
}
