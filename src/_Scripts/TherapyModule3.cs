/*
 * Runs a hand-tracking exercise: a bar slides left and right between local x ±800, and the player
 * keeps a circle under it. The circle sits at the average horizontal position of a hand's
 * landmarks. Update rescales the bar's speed to the speed slider, stretches the bar horizontally
 * by the size slider and sends it back inward past either edge. While a game runs (StartGame sets
 * it, StopGame clears it), Update counts the timer down and passes each recognised hand to
 * HorizontalSpaceMeasurement, which moves the circle. Every frame after that, the circle's x is
 * tested against the bar's scaled half width to colour both and build the score.
 */
using System;
using TMPro;
using UnityEngine;
using Mediapipe.Unity;
using UnityEngine.UI;
using UnityEngine.Video;

namespace _Scripts
{
    public class TherapyModule3 : MonoBehaviour
    {
        public GameObject horizontalBar;
        public GameObject speedSlider;
        public GameObject sizeSlider;
        public GameObject solution;
        public TMP_InputField timeInputField;
        public GameObject handLandmarksAnnotation;
        public Button backButton;
        public AudioSource buttonClickSound;
        public GameObject horizontallyMovingCircle;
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
        public float speedOfHorizontalBar = 20;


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
            // Starts moving right at 20. The first Update then scales that speed to the slider
            // value.
            horizontalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(speedOfHorizontalBar, 0, 0);

        }

        // Update is called once per frame
        void Update()
        {
            // Keeps the direction and rescales the magnitude to the new slider speed; after a speed
            // of 0 the bar sets off forward at the new speed.
            float prevSpeed = speedOfHorizontalBar;

            speedOfHorizontalBar = speedSlider.GetComponent<Slider>().value;
            horizontalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(prevSpeed == 0 ? speedOfHorizontalBar : horizontalBar.GetComponent<Rigidbody2D>().velocity.x / prevSpeed * speedOfHorizontalBar,
                                                                            0,
                                                                            0);


            float size = sizeSlider.GetComponent<Slider>().value;
            // Only the width is scaled. width is half the scaled bar width: sizeDelta.x 200 with
            // size 1.5 gives 150, so the circle counts anywhere within 150 units of the bar
            // centre.
            horizontalBar.transform.localScale = new Vector3(size, 1, 1);
            float width = horizontalBar.GetComponent<RectTransform>().sizeDelta.x * size / 2;

            // Past ±800, the velocity is set back inward at the slider speed, and this repeats
            // every frame until the bar returns. At speed 0 the bar stays put.
            if (horizontalBar.transform.localPosition.x < -800)
            {
                horizontalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(speedOfHorizontalBar, 0, 0);
            }
            else if (horizontalBar.transform.localPosition.x > 800)
            {
                horizontalBar.GetComponent<Rigidbody2D>().velocity = new Vector3(-speedOfHorizontalBar, 0, 0);


            }

            if (gameIsBeingPlayed)
            {
                
                solution.SetActive(true);
                // Round is applied after dividing by 100, so the score is a whole percent: a ratio
                // of 0.876 gives 87.6, shown as 88%.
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
                        HorizontalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                    }
                }
                catch (Exception) { }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1.0f, 0.56f, 0.04f)) //left orange
                && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy &&
                detectLeftHand)
                    {
                        HorizontalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                    }
                }
                catch (Exception) { }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0.0f, 0.85f, 0.90f)) //right blue
    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy &&
    detectRightHand)
                    {
                        HorizontalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(0).gameObject);

                    }
                }
                catch (Exception) { }

                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0.0f, 0.85f, 0.90f)) //right blue
    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy &&
    detectRightHand)
                    {
                        HorizontalSpaceMeasurement(handLandmarksAnnotation.transform.GetChild(1).gameObject);

                    }
                }
                catch (Exception) { }



            }
            // Runs every frame, playing or not; StartGame resets both totals. With no hand found,
            // the circle keeps its last position, and that time still counts.
            timesTrackedTotal += Time.deltaTime;
            // A strict test on local x positions: circle at -50, bar at 0 and width 100 is inside,
            // since -100 < -50 < 100.
            if(horizontallyMovingCircle.GetComponent<RectTransform>().localPosition.x > horizontalBar.GetComponent<RectTransform>().localPosition.x - width &&
               horizontallyMovingCircle.GetComponent<RectTransform>().localPosition.x < horizontalBar.GetComponent<RectTransform>().localPosition.x + width)
            {
                horizontalBar.GetComponent<RawImage>().color = new Color(0f, 1, 0);
                horizontallyMovingCircle.GetComponent<RawImage>().color = new Color(0f, 1, 0);

                timesTrackedCorrectly += Time.deltaTime;
            }
            else
            {
                horizontalBar.GetComponent<RawImage>().color = new Color(1, 0, 0);
                horizontallyMovingCircle.GetComponent<RawImage>().color = new Color(1, 0, 0);
            }


        }

        /// <summary>
        /// Averages the world x of landmarks 0 to 19 under the hand's first child and moves the
        /// circle there in world space, keeping its y and z. Example: a sum of -400 puts it at x
        /// -20. With fewer landmarks, GetChild throws before the move, and the caller catches it.
        /// </summary>
        void HorizontalSpaceMeasurement(GameObject selectedHandLandmark)
        {
            float centerOfLandmarks = 0;
            for (int i = 0; i < 20; i++)
            {
                centerOfLandmarks += selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(i).gameObject.transform.position.x;
            }
            horizontallyMovingCircle.transform.position = new Vector3(centerOfLandmarks / 20, horizontallyMovingCircle.transform.position.y, horizontallyMovingCircle.transform.position.z);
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
