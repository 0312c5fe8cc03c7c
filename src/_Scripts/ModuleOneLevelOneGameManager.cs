/*
 * Steers a plane by hand tracking and restarts a round with two birds. Each frame Update reads up
 * to two hand annotations under handLandmarksAnnotation and tells them apart by the colour of
 * their first point. It then copies the world y of point child 9 onto the plane, and two toggles
 * decide which colour may steer. StartNewGame and GameOver share one reset, so when the plane hits
 * the ground, play restarts at once.
 */
using System;
using Mediapipe.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace _Scripts
{
    public class ModuleOneLevelOneGameManager : MonoBehaviour
    {
        public GameObject handLandmarksAnnotation;
        public GameObject palmDettectionsAnnotation;
        public GameObject bird1;
        public GameObject bird2;
        public GameObject homeScreen;
        public GameObject solution;
        public TMP_Text score;
        public GameObject plane;
        /// <summary>
        /// Both flags start true. A false flag stops any hand whose first point has that flag's
        /// colour from moving the plane.
        /// </summary>
        private bool detectLeftHand = true;
        private bool detectRightHand = true;

        /// <summary>
        /// Compares all four channels with exact float equality, so the annotation colour must
        /// equal the literals in Update exactly. A colour that is merely close returns false.
        /// </summary>
        static bool CompareColors(Color color1, Color color2)
        {
            // Compare RGBA values of the colors      
            if (color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a)
            {
                return true; // Colors are equal
            }
            else
            {
                return false; // Colors are not equal
            }
        }
        private void Update()
        {
            // The four blocks test two hand slots against two colours. A missing child or
            // PointAnnotation throws, and the empty catch skips only that block. If several blocks
            // match in one frame, the last one to set the plane's y wins.
            try
            {
                // The path is slot 0, then its child 0 (the point list), then point 0, whose
                // colour marks the hand. The slot must also be active and detectLeftHand must be
                // on.
                if (CompareColors(this.handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && this.handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy && this.detectLeftHand)
                {
                    // Only y follows the hand, taken from point child 9 of the same list, while x
                    // and z stay as they were.
                    this.plane.transform.position = new Vector3(this.plane.transform.position.x,
                        this.handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(9).transform.position.y, this.plane.transform.position.z);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (CompareColors(this.handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1f, 0.56f, 0.04f, 1f)) && this.handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy && this.detectLeftHand)
                {
                    this.plane.transform.position = new Vector3(this.plane.transform.position.x,
                        this.handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(9).transform.position.y, this.plane.transform.position.z);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (CompareColors(this.handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && this.handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy && this.detectRightHand)
                {
                    this.plane.transform.position = new Vector3(this.plane.transform.position.x,
                        this.handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(9).transform.position.y, this.plane.transform.position.z);
                }
            }
            catch (Exception e)
            {
            }

            try
            {
                if (CompareColors(this.handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0f, 0.85f, 0.9f, 1f)) && this.handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy && this.detectRightHand)
                {
                    this.plane.transform.position = new Vector3(this.plane.transform.position.x,
                        this.handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(9).transform.position.y, this.plane.transform.position.z);
                }
            }
            catch (Exception e)
            {
            }
        }


        public void ChangeLeftHandState()
        {
            this.detectLeftHand = !this.detectLeftHand;
            Debug.Log("Change left hand state to:" + this.detectLeftHand);
        }
        public void ChangeRightHandState()
        {
            this.detectRightHand = !this.detectRightHand;
            Debug.Log("Change right hand state to:" + this.detectRightHand);
        }

        public void Home()
        {
            SceneManager.LoadScene("ModuleSelectionOverview");
        }
        void FixedUpdate()
        {


        }

        public void StartNewGame()
        {
            this.solution.SetActive(true);
            // The birds start at anchored x 1200 and 1600. Each y is drawn on its own between -500
            // and 600, e.g. 50.3.
            this.bird1.GetComponent<RectTransform>().anchoredPosition = new Vector3(1200, UnityEngine.Random.Range(-500f, 600f), 0);
            this.bird2.GetComponent<RectTransform>().anchoredPosition = new Vector3(1600, UnityEngine.Random.Range(-500f, 600f), 0);
            // Negating BirdBehavior.speed sends each bird left, so a speed of 8 gives velocity
            // (-8, 0, 0).
            this.bird1.GetComponent<Rigidbody2D>().velocity = new Vector3(-this.bird1.GetComponent<BirdBehavior>().speed, 0, 0); ;
            this.bird2.GetComponent<Rigidbody2D>().velocity = new Vector3(-this.bird2.GetComponent<BirdBehavior>().speed, 0, 0); ;
            this.homeScreen.SetActive(false);
            // Both the stored score on IncreaseScoreOverTime and the visible text go back to 0.
            this.score.gameObject.GetComponent<IncreaseScoreOverTime>().score = 0;
            this.score.text = "0";
        }

        public void GameOver()
        {
            // Reuses the full reset, so play restarts straight away with no home screen in
            // between.
            this.StartNewGame();
        }


    }
}
