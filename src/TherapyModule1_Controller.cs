/*
 * Runs a timed exercise in which a sphere bounces inside a rectangle while tracked hand landmarks
 * are tested for collider overlap. The score is the share of hand-detected time that had an
 * overlap. Until StartGame, only the initial velocity is set. After that, each Update applies the
 * sliders, bounces the sphere, counts the timer down, redraws the score and tests each detected
 * hand. StopGame fires the back button's click handlers.
 */
using System.Collections.Generic;
using Mediapipe.Unity;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TherapyModule1_Controller : MonoBehaviour
{
    [Header("UI Elements")] public GameObject bounceSphere;
    public TMP_Text timer;
    public GameObject speedSlider;
    public GameObject sizeSlider;
    public TMP_Text scoreText;
    public GameObject solution;
    public GameObject timeDropDown;
    public GameObject handLandmarksAnnotation;
    public Button backButton;
    public AudioSource buttonClickSound;

    [Header("Sphere Parameters")] 
    public float speedOfSphere = 20;
    /// <summary>
    /// Polarities are the signs (±1) of the velocity components and the scalars are their
    /// magnitudes, so the sphere starts at (30, 30).
    /// </summary>
    private float xPolarity = 1;
    private float yPolarity = 1;
    private float xScalar = 30;
    private float yScalar = 30;

    /// <summary>
    /// Fixed coordinates for Mathf.PerlinNoise in AdjustSphereVelocity; w keeps its default of 0.
    /// </summary>
    private float x = 15;
    private float y = 30;
    private float z = 24;
    private float w;

    [Header("Game Settings")] 
    private bool gameIsBeingPlayed;
    private float seconds;
    private float minutes = 5;
    /// <summary>
    /// Seconds accumulated from Time.deltaTime: first for frames with a hand detected, then, of
    /// those, for frames with an overlap.
    /// </summary>
    private float timesTrackedCorrectly;
    private float timesTrackedTotal;
    private bool detectLeftHand = true;
    private bool detectRightHand = true;
    private bool detectedOverlap;

    private void Start()
    {
        SetInitialSphereVelocity();
    }

    private void Update()
    {
        if (!gameIsBeingPlayed)
        {
            return;
        }

        // Velocity is rescaled before the boundary check, so a bounce in this frame already uses
        // the new slider speed.
        UpdateSphereVelocity();
        UpdateSphereScale();
        HandleSphereBoundaries();
        UpdateTimer();
        UpdateScore();
        TrackHands();
    }

    private void SetInitialSphereVelocity()
    {
        bounceSphere.GetComponent<Rigidbody2D>().velocity =
            new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);
    }

    /// <summary>
    /// Rescales the current velocity by new/old speed, e.g. (10, 5) at speed 20 with slider 40
    /// becomes (20, 10). After a speed of 0 the sphere sets off along its polarities at the new
    /// speed.
    /// </summary>
    private void UpdateSphereVelocity()
    {
        float originalSpeed = speedOfSphere;
        speedOfSphere = speedSlider.GetComponent<Slider>().value;

        Rigidbody2D rb = bounceSphere.GetComponent<Rigidbody2D>();
        rb.velocity = new Vector3(originalSpeed == 0 ? xPolarity * speedOfSphere : rb.velocity.x / originalSpeed * speedOfSphere,
            originalSpeed == 0 ? yPolarity * speedOfSphere : rb.velocity.y / originalSpeed * speedOfSphere, 0);
    }

    private void UpdateSphereScale()
    {
        float sizeValue = sizeSlider.GetComponent<Slider>().value;
        bounceSphere.transform.localScale = new Vector3(sizeValue, sizeValue, sizeValue);
    }

    private void HandleSphereBoundaries()
    {
        Vector3 spherePosition = bounceSphere.transform.localPosition;

        // Bounds are in the sphere's local units, and polarity flips on every frame the sphere is
        // past a bound.
        if (spherePosition.x < -800 || spherePosition.x > 800)
        {
            xPolarity *= -1;
            AdjustSphereVelocity();
        }

        if (spherePosition.y < -400 || spherePosition.y > 400)
        {
            yPolarity *= -1;
            AdjustSphereVelocity();
        }
    }

    private void AdjustSphereVelocity()
    {
        // Both components are rebuilt, so an x bounce also resets the y magnitude. Each component
        // is a noise value, mostly between 0 and 1, times the speed, so a speed of 20 gives up to
        // about 20 per axis.
        xScalar = Mathf.PerlinNoise(y, z) * speedOfSphere;
        yScalar = Mathf.PerlinNoise(w, x) * speedOfSphere;
        bounceSphere.GetComponent<Rigidbody2D>().velocity =
            new Vector3(xPolarity * xScalar, yPolarity * yScalar, 0);
    }

    private void UpdateTimer()
    {
        // seconds is 0 after StartGame, so the first frame wraps. Dropdown option 0 gives 5
        // minutes, shown as 4:59, and play stops once minutes falls below 0 after 0:00.
        seconds -= Time.deltaTime;

        if (seconds < 0)
        {
            seconds = 59;
            minutes--;
        }

        if (minutes < 0)
        {
            StopGame();
            return;
        }

        timer.text = $"{minutes}:{seconds:00}";
    }

    private void UpdateScore()
    {
        float score = timesTrackedTotal == 0 ? 0 : (timesTrackedCorrectly / timesTrackedTotal) * 100;
        // Rounds to two decimals: 2 of 3 tracked seconds gives 66.67%.
        scoreText.text = $"{Mathf.Round(score * 100) / 100}%";
    }

    private void TrackHands()
    {
        // Hand child 0 must carry the orange landmark color, and child 1 the cyan one, to count as
        // detected.
        if (TryDetectHand(handLandmarksAnnotation.transform.GetChild(0).gameObject, detectLeftHand,
                new Color(1.0f, 0.56f, 0.04f)))
        {
            HandleHandTracking(handLandmarksAnnotation.transform.GetChild(0).gameObject);
        }

        if (TryDetectHand(handLandmarksAnnotation.transform.GetChild(1).gameObject, detectRightHand,
                new Color(0.0f, 0.85f, 0.9f)))
        {
            HandleHandTracking(handLandmarksAnnotation.transform.GetChild(1).gameObject);
        }
    }

    private static bool TryDetectHand(GameObject hand, bool detect, Color targetColor)
    {
        try
        {
            // Any exception, such as a missing child or PointAnnotation, counts as not detected.
            return CompareColors(hand.transform.GetChild(0).GetChild(0).GetComponent<PointAnnotation>()._color, targetColor) &&
                   hand.activeInHierarchy && detect;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Adds a temporary trigger collider to each of 20 landmarks to test overlap, then removes it;
    /// any landmark that overlaps counts.
    /// </summary>
    private void HandleHandTracking(GameObject selectedHandLandmark)
    {
        // Reset for each hand, so when both hands are handled in one frame, the sphere color
        // reflects the second hand.
        detectedOverlap = false;

        for (int i = 0; i < 20; i++)
        {
            GameObject child = selectedHandLandmark.transform.GetChild(0).transform.GetChild(i).gameObject;
            CircleCollider2D tempCollider = child.AddComponent<CircleCollider2D>();

            tempCollider.radius = 10;
            tempCollider.isTrigger = true;

            detectedOverlap |= tempCollider.OverlapCollider(default, new List<Collider2D>()) > 0;

            Destroy(tempCollider);
        }

        // Runs once per handled hand, so a frame with both hands detected adds its time twice.
        timesTrackedTotal += Time.deltaTime;
        bounceSphere.GetComponent<RawImage>().color = detectedOverlap ? Color.green : Color.red;

        if (detectedOverlap)
        {
            timesTrackedCorrectly += Time.deltaTime;
        }
    }

    public void StartGame()
    {
        // Dropdown index 0, 1 or 2 gives 5, 10 or 15 minutes.
        minutes = (timeDropDown.GetComponent<TMP_Dropdown>().value + 1) * 5;
        gameIsBeingPlayed = true;
        seconds = 0;
        timesTrackedCorrectly = 0;
        timesTrackedTotal = 0;
    }

    public void StopGame()
    {
        gameIsBeingPlayed = false;
        backButton.onClick.Invoke();
    }

    private static bool CompareColors(Color color1, Color color2)
    {
        // All four channels, alpha included, must match within Mathf.Approximately's very small
        // tolerance.
        return Mathf.Approximately(color1.r, color2.r) &&
               Mathf.Approximately(color1.g, color2.g) &&
               Mathf.Approximately(color1.b, color2.b) &&
               Mathf.Approximately(color1.a, color2.a);
    }
}
