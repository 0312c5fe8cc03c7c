using Mediapipe.Unity;
using Mediapipe.Unity.CoordinateSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts
{
    /// <summary>
    /// Takes turns between 5 second recording windows and 15 second rest windows. Each window
    /// appends one labelled row per sampled frame to a CSV in Application.dataPath.
    /// </summary>
    public class TrainingDataCollection : MonoBehaviour
    {
        IEnumerator writeToCSVFile;
        public bool leftHandDataCollection = true;
        string path;
        Vector3[][] rightHandArray;
        public GameObject handLandmarksAnnotation;
        public GameObject palmDettectionsAnnotation;
        public bool overwritePreviousData;

        public TMP_Text countdownTimer;
        public TMP_Text instructionText;
        float timeInterval = 5;
        bool gesturesBeingRecorded = false;

        int gestureNumber = 0;
        List<Vector3> leftHandList = new List<Vector3>();

        public Sprite[] gestures;
        public GameObject instructionalImage;
        static bool CompareColors(Color color1, Color color2)
        {
            // Compare individual color components
            if (color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This header has a label column y and 40 feature columns, the same 40 values the
        /// prediction tensors take.
        /// </summary>
        string csvText =
                "y,f1,f2,f3,f4,f5,f6,f7,f8,f9,f10,f11,f12,f13,f14,f15,f16,f17,f18,f19,f20,f21,f22,f23,f24,f25,f26,f27,f28,f29,f30,f31,f32,f33,f34,f35,f36,f37,f38,f39,f40\n";
        /// <summary>
        /// One row per physics step, at about 50 steps a second. A 5 second window fills about 250
        /// rows. If more than 2500 rows are filled, the write throws and the catch drops the
        /// sample.
        /// </summary>
        float[,] handPositions = new float[2500, 50]; //rows are determined by how long the gestures are being recorded x 60 fps
        public bool rightHandDataCollection;

        void Start()
        {
            // dataPath can't be read in a field initializer, so the path is set here.
            path = Application.dataPath + "/LeftHandGestures.csv";
            if (rightHandDataCollection)
            {
                path = Application.dataPath + "/RightHandGestures.csv";
            }

            //create a CSV file if it doesn't already exist
            if (!File.Exists(path))
            {
                // When overwritePreviousData is set, the file is rewritten with only the header,
                // so any existing samples are lost.
                File.WriteAllText(path, csvText);
            }

            //if overwritePreviousData is true, overwrite any data within the file
            if (overwritePreviousData == true)
            {
                File.WriteAllText(path, csvText);
            }
        }

        int index = 0;
        int subIndex = 0;
        void FixedUpdate()
        {
            if (leftHandDataCollection)
            {
                try
                {
                    //must do a try catch statement to avoid exceptions being thrown when trying to retrieve the color of the hand landmark when modules 3 and 4 haven't been revealed yet.
                    if ((CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1, 0.56f, 0.04f, 1)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).gameObject.activeInHierarchy == true && gesturesBeingRecorded)
                      || (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1, 0.56f, 0.04f, 1)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).gameObject.activeInHierarchy == true && gesturesBeingRecorded))//if the color of the hand landmark indicates its the left hand and the left hand landmarks are being used and the gesture is being recorded
                    {
                        Debug.Log("Collection data for left hand");

                        subIndex = 0;
                        // Same 40 offsets of landmarks 1 to 20 from landmark 0 as PredictLeft,
                        // columns f1 to f40.
                        for (int i = 1; i < 21; i++)
                        {
                            handPositions[index, subIndex++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                            handPositions[index, subIndex++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(i).transform.position.y;
                        }
                        index++;
                    }
                }
                catch (Exception)
                {

                }
            }
            else if (rightHandDataCollection)
            {
                try
                {
                    // Inside the try, so a missing annotation child can't stop the timer below.
                    Debug.Log(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color);
                    //must do a try catch statement to avoid exceptions being thrown when trying to retrieve the color of the hand landmark when modules 3 and 4 haven't been revealed yet.
                    if ((CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0, 0.85f, 0.9f, 1)) && handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).gameObject.activeInHierarchy && gesturesBeingRecorded)
                        || (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0, 0.85f, 0.9f, 1)) && handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).gameObject.activeInHierarchy == true && gesturesBeingRecorded))//if the color of that hand landmark indicates its the right hand landmark and the right hand landmark is being used and the gesture is being recorded
                    {
                        Debug.Log("Collection data for right hand");

                        subIndex = 0;
                        for (int i = 1; i < 21; i++)
                        {
                            handPositions[index, subIndex++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.x - handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(i).transform.position.x;
                            handPositions[index, subIndex++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).transform.position.y - handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(i).transform.position.y;
                        }
                        index++;
                    }
                }
                catch (Exception)
                {

                }
            }

            // This assumes a 0.02 s fixed step and does not use Time.deltaTime. Changing the fixed
            // timestep changes the real window length.
            timeInterval -= 0.02f;
            countdownTimer.text = timeInterval.ToString();
            if (timeInterval < 0)
            {
                timeInterval = 5;
                index = 0;
                subIndex = 0;
                if (gesturesBeingRecorded)
                {
                    //give a 15 second time interval for resting between gestures
                    timeInterval = 15;
                    for (int j = 0; j < handPositions.GetLength(0); j++)
                    {
                        //save all the rows that have been captured in the time frame
                        if (handPositions[j, 2] != 0)
                        {
                            Debug.Log(gestureNumber);
                            csvText += gestureNumber.ToString();
                            for (int i = 0; i < 40; i++)
                            {
                                csvText = csvText + "," + handPositions[j, i].ToString(CultureInfo.InvariantCulture);
                            }
                            csvText += "\n";
                        }
                    }
                    Array.Clear(handPositions, 0, handPositions.Length);

                    //remove unecessary new line characters
                    csvText = csvText.Replace("\n\n", "");

                    writeToCSVFile = WriteFile(path, csvText);
                    StartCoroutine(writeToCSVFile);

                    gestureNumber++;
                }
                else
                {
                    //give a 5 second time interval for recording the gesture
                    timeInterval = 5;
                }

                csvText = "";//reset csvText

                // Flips between recording and resting. Only a recording window increments
                // gestureNumber, which sets the y label for the next recording.
                gesturesBeingRecorded = !gesturesBeingRecorded;

                // Wraps to the first gesture once every sprite has been recorded. The array must
                // hold at least one sprite.
                if (gestureNumber > gestures.Length - 1)
                {
                    Debug.Log("Gesture number reset from " + gestureNumber.ToString() + " to 0");
                    gestureNumber = 0;
                }

                instructionalImage.GetComponent<Image>().sprite = gestures[gestureNumber];//set the instructional image to indicate what the playermust do with the next gesture

                if (gesturesBeingRecorded)
                {
                        instructionText.text = "Recording gesture";
                }
                else
                {
                    instructionText.text = "Get ready to record";
                }
            }
        }

        /// <summary>
        /// The append happens synchronously on the first step of the coroutine, and the wait
        /// afterwards has no effect on the write.
        /// </summary>
        IEnumerator WriteFile(string path, string csvText)
        {
            // Append the data to the file at the specified path.
            Debug.Log("writing:" + csvText + ": to file");
            File.AppendAllText(path, csvText);

            yield return new WaitForSeconds(1);
        }
    }
}
