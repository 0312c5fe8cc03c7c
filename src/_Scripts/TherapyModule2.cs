/*
 * Runs a hand-tracking exercise: a bar bounces up and down between local y ±400, and the player
 * keeps a circle level with it. The circle sits at the average height of a hand's landmarks.
 * Update rescales the bar's speed to the speed slider, stretches the bar vertically by the size
 * slider and sends it back inward past either edge. While a game runs (StartGame sets it, StopGame
 * clears it), Update counts the timer down and passes each recognised hand to
 * VerticalSpaceMeasurement, which moves the circle. Every frame after that, the circle's height is
 * tested against the bar's scaled half height to colour both and build the score.
 */
using System;
using TMPro;
using UnityEngine;
using Mediapipe.Unity;
using UnityEngine.UI;
using UnityEngine.Video;

namespace _Scripts
{
    public class TherapyModule2 : MonoBehaviour
    {
        public GameObject verticalBar;
        public GameObject speedSlider;
        public GameObject sizeSlider;
        public GameObject solution;
        public TMP_InputField timeInputField;
        public GameObject handLandmarksAnnotation;
        public Button backButton;
        public AudioSource buttonClickSound;
        public GameObject verticallyMovingCircle;
        bool gameIsBeingPlayed;
        float seconds = 0;
        public TMP_Text timer;
        public TMP_Text scoreText;
        float timesTrackedCorrectly;
        float timesTrackedTotal;
        bool detectedOverlap;

        /// <summary>
        /// Holds the previous frame's slider value for rescaling. The starting 20 is the initial
        /// speed and the divisor on the first frame.
        /// </summary>
        public float speedOfVerticalBar = 20;


        float minutes = 5;
        float scoreScalar = 1;
        bool detectLeftHand = true;
        bool detectRightHand = true;

        /// <summary>
        /// Compares all four components exactly; the hand colours built below have alpha 1.
        /// </summary>
        private static bool CompareColors(Color color1, Color color2)
        {
            if ((color1.r == color2.r) && (color1.g == color2.g) && (color1.b == color2.b) && (color1.a == color2.a))
            {
                return true;
            }
            else { return false; }

        }
        // Start is called before the first frame update
        void Start()
        {
            // Starts moving up at 20. The first Update then scales that speed to the slider value.
            verticalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(0, speedOfVerticalBar, 0);

        }

        // Update is called once per frame
        void Update()
        {
            // Keeps the direction and rescales the magnitude to the new slider speed; after a speed
            // of 0 the bar sets off forward at the new speed.
            float prevSpeed = speedOfVerticalBar;

            speedOfVerticalBar = speedSlider.GetComponent<Slider>().value;
            verticalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(0,
                                                                            prevSpeed == 0 ? speedOfVerticalBar : verticalBar.GetComponent<Rigidbody2D>().velocity.y / prevSpeed * speedOfVerticalBar,
                                                                            0);


            float size = sizeSlider.GetComponent<Slider>().value;
            // Only the height is scaled. height is half the scaled bar height: sizeDelta.y 100
            // with size 2 gives 100, so the circle counts anywhere within 100 units of the bar
            // centre.
            verticalBar.transform.localScale = new Vector3(1, size, 1);
            float height = verticalBar.GetComponent<RectTransform>().sizeDelta.y * size / 2;

            // Past ±400, the velocity is set back inward at the slider speed, and this repeats
            // every frame until the bar returns. At speed 0 the bar stays put.
            if (verticalBar.transform.localPosition.y < -400)
            {
                verticalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(0, speedOfVerticalBar, 0);
            }
            else if (verticalBar.transform.localPosition.y > 400)
            {
                verticalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(0, -speedOfVerticalBar, 0);


            }

            if (gameIsBeingPlayed)
            {
                solution.SetActive(true);
                // Round is applied after dividing by 100, so the score is a whole percent: a ratio
                // of 0.12345 gives 12.345, shown as 12%.
                scoreText.text = Mathf.Round(timesTrackedTotal == 0 ? 0 : (timesTrackedCorrectly / timesTrackedTotal) * 10000 / 100).ToString() + "%";
                // Seconds start at 0, so the first played frame wraps to 59 and takes a minute
                // off: an input of 5 first shows 4:59. Once minutes is below 0, the back button is
                // clicked from code on every such frame while playing.
                seconds -= Time.deltaTime;
                if (seconds < 0)
                {
                    seconds = 59;
                    minutes-=1;
                }

                if(minutes < 0)
                {
                    backButton.onClick.Invoke();
                }
                // Below 9.5, the rounded seconds have one digit, so a 0 is inserted: 4.2 shows as
                // 4:04.
                if (seconds < 9.5f)
                {
                    timer.text = minutes.ToString() + ":0" + Mathf.RoundToInt(seconds).ToString();

                }
                else
                {
                    timer.text = minutes.ToString() + ":" + Mathf.RoundToInt(seconds).ToString();
                }

                // Children 0 and 1 are each tested as left (orange) and as right (blue), and a
                // hand matches at most one colour. Any exception, such as a missing child or
                // PointAnnotation, skips just that test.
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1.0f, 0.56f, 0.04f)) //left orange
                && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy &&
                detectLeftHand)
                    {
                        VerticalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                    }
                }
                catch (Exception) { }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1.0f, 0.56f, 0.04f)) //left orange
                && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy &&
                detectLeftHand)
                    {
                        VerticalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                    }
                }
                catch (Exception) { }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0.0f, 0.85f, 0.90f)) //right blue
    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy &&
    detectRightHand)
                    {
                        VerticalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(0).gameObject);

                    }
                }
                catch (Exception) { }

                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0.0f, 0.85f, 0.90f)) //right blue
    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy &&
    detectRightHand)
                    {
                        VerticalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(1).gameObject);

                    }
                }
                catch (Exception) { }



            }
            // Runs every frame, playing or not; StartGame resets both totals. With no hand found,
            // the circle keeps its last height, and that time still counts.
            timesTrackedTotal += Time.deltaTime;
            // A strict test on local y positions: circle at 150, bar at 100 and height 60 is
            // inside, since 40 < 150 < 160.
            if(verticallyMovingCircle.GetComponent<RectTransform>().localPosition.y > verticalBar.GetComponent<RectTransform>().localPosition.y - height &&
               verticallyMovingCircle.GetComponent<RectTransform>().localPosition.y < verticalBar.GetComponent<RectTransform>().localPosition.y + height)
            {
                verticalBar.GetComponent<RawImage>().color = new Color(0f, 1, 0);
                verticallyMovingCircle.GetComponent<RawImage>().color = new Color(0f, 1, 0);

                timesTrackedCorrectly += Time.deltaTime;
            }
            else
            {
                verticalBar.GetComponent<RawImage>().color = new Color(1, 0, 0);
                verticallyMovingCircle.GetComponent<RawImage>().color = new Color(1, 0, 0);
            }


        }

        /// <summary>
        /// Averages the world y of landmarks 0 to 19 under the hand's first child and moves the
        /// circle there in world space, keeping its x and z. Example: a sum of 2000 puts it at y
        /// 100. With fewer landmarks, GetChild throws before the move, and the caller catches it.
        /// </summary>
        void VerticalSpaceMeasurement(GameObject selectedHandLandmark)
        {
            float centerOfLandmarks = 0;
            for (int i = 0; i < 20; i++)
            {
                centerOfLandmarks += selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(i).gameObject.transform.position.y;
            }
            verticallyMovingCircle.transform.position = new Vector3(verticallyMovingCircle.transform.position.x, centerOfLandmarks / 20, verticallyMovingCircle.transform.position.z);
        }
        public void StartGame()
        {
            //minutes is set to the value inpput in the text form. it will only be set if parsing worked
            minutes = float.TryParse(timeInputField.text, out float m) ? m : 5;


            // Resets the totals so the score covers only this game.
            gameIsBeingPlayed = true;
            seconds = 0;
            timesTrackedCorrectly = 0;
            timesTrackedTotal = 0;
        }
        public void StopGame()
        {
            // Stops only the timer, the hand search and the score text; the bar, the colours and
            // both totals keep updating.
            gameIsBeingPlayed = false;

        }
    }
}
