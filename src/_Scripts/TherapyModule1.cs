/*
 * Runs a hand-tracking exercise: a sphere moves inside a local area of ±800 by ±400, and the
 * player keeps a hand on it. Each frame, Update rescales the sphere's velocity to the speed slider
 * and scales the sphere by the size slider. Past an edge, it turns the sphere back inward with
 * speeds drawn from Perlin noise. While a game runs (StartGame sets it, StopGame clears it),
 * Update counts the timer down and finds up to two hands by the colour of each hand's first point
 * annotation. Each hand goes to BounceSphereDettection, which adds to the two tracked-time totals
 * that Update shows as the score.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Mediapipe.Unity;
using UnityEngine.UI;
using UnityEngine.Video;

namespace _Scripts
{
    public class TherapyModule1 : MonoBehaviour
    {
        public GameObject bounceSphere;
        public GameObject speedSlider;
        public GameObject sizeSlider;
        public GameObject solution;
        public TMP_InputField timeInputField;
        public GameObject handLandmarksAnnotation;
        public Button backButton;
        public AudioSource buttonClickSound;
        /// <summary>
        /// Noise sample coordinates. Each advances 0.01 per frame, so PerlinNoise(w, x) and
        /// PerlinNoise(y, z) change only a little between frames.
        /// </summary>
        float x = 15f, y = 30f, z = 24f;
        float w = 0;
        bool gameIsBeingPlayed;
        float seconds = 0;
        public TMP_Text timer;
        public TMP_Text scoreText;
        /// <summary>
        /// Tracked hand time, in seconds times scoreScalar, spent touching the sphere.
        /// timesTrackedTotal counts all tracked hand time, and StartGame resets both.
        /// </summary>
        float timesTrackedCorrectly;
        float timesTrackedTotal;
        bool detectedOverlap;

        /// <summary>
        /// Sign of each velocity axis. Update refreshes it from noise every frame, but it only
        /// reaches the velocity in Start, after a zero speed, or in an edge rule.
        /// </summary>
        float xPolarity = 1;
        float yPolarity = 1;
        /// <summary>
        /// Per-axis speed magnitudes. Start uses 30 for both, and each edge hit redraws them as
        /// noise times speedOfSphere.
        /// </summary>
        float xScalar = 30;
        float yScalar = 30;

        /// <summary>
        /// Holds the previous frame's slider value so Update can rescale the velocity. The starting
        /// 20 only matters as the divisor on the first frame.
        /// </summary>
        public float speedOfSphere = 20;

        float prevXPolarity = 1;
        float prevYPolarity = 1;
        float prevXScalar = 30;
        float prevYScalar = 30;


        /// <summary>
        /// Countdown minutes. The game ends once this drops below 0.
        /// </summary>
        float minutes = 5;
        float scoreScalar = 1;
        bool detectLeftHand = true;
        bool detectRightHand = true;

        /// <summary>
        /// Compares all four components exactly. The hand colours passed in are built from three
        /// values, so they have alpha 1, and a point colour matches only if every float is
        /// identical.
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
            // Starts at (30, 30), from both polarities 1 and both scalars 30. The first Update
            // then multiplies this by the slider value / 20.
            bounceSphere.GetComponent<Rigidbody2D>().velocity = new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);

        }

        // Update is called once per frame
        void Update()
        {
            // Current velocity is divided by the old speed and multiplied by the new one, so the
            // direction is kept while the magnitude follows the slider. Example: velocity (10, 5)
            // with speed 20 moved to 40 gives (20, 10). After a speed of 0 the sphere sets off
            // along its polarities at the new speed.
            float prevSpeed = speedOfSphere;
            speedOfSphere = speedSlider.GetComponent<Slider>().value;
            bounceSphere.GetComponent<Rigidbody2D>().velocity = new Vector3(prevSpeed == 0 ? xPolarity * speedOfSphere : bounceSphere.GetComponent<Rigidbody2D>().velocity.x / prevSpeed * speedOfSphere,
                                                                            prevSpeed == 0 ? yPolarity * speedOfSphere : bounceSphere.GetComponent<Rigidbody2D>().velocity.y / prevSpeed * speedOfSphere,
                                                                            0);

            float size = sizeSlider.GetComponent<Slider>().value;
            bounceSphere.transform.localScale = new Vector3(size, size, size);

            // Stepping every coordinate by 0.01 makes the polarities follow a slowly changing
            // noise field rather than a fresh random value each frame.
            w += 0.01f;
            x += 0.01f;
            y += 0.01f;
            z += 0.01f;

            // PerlinNoise returns roughly 0 to 1, so 0.5 splits the choice about evenly.
            if (Mathf.PerlinNoise(w, x) > 0.5f)
            {
                xPolarity = 1;
            }
            else
            {
                xPolarity = -1;
            }
            if (Mathf.PerlinNoise(y, z) > 0.5f)
            {
                yPolarity = 1;
            }
            else
            {
                yPolarity = -1;
            }



            // Past x = -800, the x direction is forced inward and both speeds are redrawn, while
            // the y sign keeps its noise value. Example: speed 20 with noise values 0.3 and 0.7
            // gives velocity (6, ±14). This repeats every frame until the sphere is back inside.
            if (bounceSphere.transform.localPosition.x < -800)
            {
                xScalar = Mathf.PerlinNoise(y, z) * speedOfSphere;
                yScalar = Mathf.PerlinNoise(w, x) * speedOfSphere;
                xPolarity = 1;
                prevXPolarity = xPolarity;
                prevXScalar = xScalar;
                prevYScalar = yScalar;
                bounceSphere.GetComponent<Rigidbody2D>().velocity = new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);

            }
            else if (bounceSphere.transform.localPosition.x > 800)
            {
                xPolarity = -1;
                xScalar = Mathf.PerlinNoise(y, z) * speedOfSphere;
                yScalar = Mathf.PerlinNoise(w, x) * speedOfSphere;

                prevXPolarity = xPolarity;
                prevXScalar = xScalar;
                prevYScalar = yScalar;


                bounceSphere.GetComponent<Rigidbody2D>().velocity = new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);

            }

            // The y edges run after the x edges. In a corner both run in one frame: this block
            // redraws both speeds and sets the final velocity, keeping the x sign the x block
            // forced.
            if (bounceSphere.transform.localPosition.y < -400)
            {
                yPolarity = 1;
                xScalar = Mathf.PerlinNoise(y, z) * speedOfSphere;
                yScalar = Mathf.PerlinNoise(w, x) * speedOfSphere;

                prevYPolarity = yPolarity;
                prevXScalar = xScalar;
                prevYScalar = yScalar;

                bounceSphere.GetComponent<Rigidbody2D>().velocity = new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);
            }
            else if (bounceSphere.transform.localPosition.y > 400)
            {
                yPolarity = -1;
                xScalar = Mathf.PerlinNoise(y, z) * speedOfSphere;
                yScalar = Mathf.PerlinNoise(w, x) * speedOfSphere;

                prevYPolarity = yPolarity;
                prevXScalar = xScalar;
                prevYScalar = yScalar;
                bounceSphere.GetComponent<Rigidbody2D>().velocity = new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);


            }

            // Only timing and scoring depend on this flag; the sphere moves either way.
            if (gameIsBeingPlayed)
            {
                solution.SetActive(true);
                // Ratio times 10000, rounded, then divided by 100 gives a percentage with two
                // decimals. Example: 0.12345 becomes 1234.5, rounds to 1234 (Mathf.Round rounds .5
                // to even), then 12.34. Before the first tracked frame it shows 0.
                scoreText.text = (Mathf.Round(timesTrackedTotal == 0 ? 0 : ((timesTrackedCorrectly / timesTrackedTotal) * 10000)) / 100).ToString() + "%";
                // Seconds start at 0, so the first played frame wraps to 59 and takes a minute
                // off: an input of 5 first shows 4:59. When minutes drops below 0, about five
                // minutes later, the back button is clicked from code on every such frame while
                // playing.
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
                // 4:04. From 9.5 up, RoundToInt gives 10 or more. A non-whole input such as 2.5
                // shows fractional minutes.
                if (seconds < 9.5f)
                {
                    timer.text = minutes.ToString() + ":0" + Mathf.RoundToInt(seconds).ToString();

                }
                else
                {
                    timer.text = minutes.ToString() + ":" + Mathf.RoundToInt(seconds).ToString();
                }


                // Children 0 and 1 of the annotation are each tested as left (orange) and as right
                // (blue) by the colour of their first point. A hand matches at most one colour, so
                // each hand is scored at most once per frame. Any exception, such as from a
                // missing child or PointAnnotation, skips just that one test.
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1.0f, 0.56f, 0.04f)) //left orange
                && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy &&
                detectLeftHand)
                    {
                        BounceSphereDettection(handLandmarksAnnotation.transform.GetChild(0).gameObject);
                    }
                }
                catch (Exception) { }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(1.0f, 0.56f, 0.04f)) //left orange
                && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy &&
                detectLeftHand)
                    {
                        BounceSphereDettection(handLandmarksAnnotation.transform.GetChild(1).gameObject);
                    }
                }
                catch (Exception) { }
                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0.0f, 0.85f, 0.90f)) //right blue
    && handLandmarksAnnotation.transform.GetChild(0).gameObject.activeInHierarchy &&
    detectRightHand)
                    {
                        BounceSphereDettection(handLandmarksAnnotation.transform.GetChild(0).gameObject);

                    }
                }
                catch (Exception) { }

                try
                {
                    if (CompareColors(handLandmarksAnnotation.transform.GetChild(1).gameObject.transform.GetChild(0).transform.GetChild(0).GetComponent<PointAnnotation>()._color, new Color(0.0f, 0.85f, 0.90f)) //right blue
    && handLandmarksAnnotation.transform.GetChild(1).gameObject.activeInHierarchy &&
    detectRightHand)
                    {
                        BounceSphereDettection(handLandmarksAnnotation.transform.GetChild(1).gameObject);

                    }
                }
                catch (Exception) { }



            }
        }

        /// <summary>
        /// The first 20 points under the hand annotation each get a temporary 2D trigger circle of
        /// radius 10, and overlaps are tested against it. Any point that overlaps counts.
        /// </summary>
        void BounceSphereDettection(GameObject selectedHandLandmark)
        {
            // Reset for each hand, so the colour and the score reflect only the hand passed in.
            detectedOverlap = false;


            // Uses children 0 to 19 of the hand's first child. If there are fewer, GetChild throws
            // before the totals change, and the caller's try block swallows it.
            for (int i = 0; i < 20; i++)
            {
                GameObject landmark = selectedHandLandmark.gameObject.transform.GetChild(0).transform.GetChild(i).gameObject;
                Destroy(landmark.GetComponent("SphereCollider"));




                ContactFilter2D noFilter = new ContactFilter2D();
                List<Collider2D> colliders = new List<Collider2D>();
                // The radius is in the landmark's local units. As a trigger, the circle reports
                // overlaps without pushing other bodies.
                CircleCollider2D circleCollider2D = (CircleCollider2D)landmark.AddComponent(typeof(CircleCollider2D));
                circleCollider2D.radius = 10;
                circleCollider2D.isTrigger = true;



                // OverlapCollider fills the list and returns the count. Any hit at all marks the
                // hand as on target, whichever collider it is.
                if (circleCollider2D.OverlapCollider(noFilter, colliders) > 0)
                {
                    foreach (Collider2D col in colliders)
                    {
                        detectedOverlap = true;
                    }


                }
                // Destroy takes effect at the end of the frame, so every call adds a fresh circle.
                Destroy(landmark.GetComponent("CircleCollider2D"));
            }

            // Added once per scored hand, so with two hands tracked each adds its own time and the
            // score averages over them. Example: 30 s tracked with 24 s on target shows 80%.
            timesTrackedTotal += Time.deltaTime * scoreScalar;


            // Set per hand, so the last hand processed in a frame decides the colour.
            if (detectedOverlap)
            {
                bounceSphere.GetComponent<RawImage>().color = new Color(0f, 1, 0);
                timesTrackedCorrectly += Time.deltaTime * scoreScalar;
            }
            else
            {
                bounceSphere.GetComponent<RawImage>().color = new Color(1, 0, 0);
            }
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
            // Only stops timing and scoring; the sphere keeps moving, and the texts keep their
            // last values.
            gameIsBeingPlayed = false;

        }
    }
}
