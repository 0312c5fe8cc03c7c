/*
 * Counts a duration down, starting from OnEnable or a StartCountdown call. It shows the remaining
 * whole seconds each frame and invokes onCountdownCompleted at zero, while _isCountdownActive
 * stops a second countdown from starting during a running one.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class Countdown_System : MonoBehaviour
{
    [Header("Countdown Settings")]
    [SerializeField]
    private float countdownDuration = 10f;

    [Header("Text Display")]
    [SerializeField]
    private TextMeshProUGUI countdownText;

    [Header("Events")]
    [SerializeField]
    private UnityEvent onCountdownCompleted;

    private bool _isCountdownActive = false;

    private void OnEnable()
    {
        StartCountdown();
    }

    public void StartCountdown()
    {
        // Calls made while a countdown is running, or with a duration of zero or less, are
        // ignored.
        if (_isCountdownActive || countdownDuration <= 0) return;

        StartCountdownAsync(countdownDuration).Forget();
    }

    public void StartCountdown(float duration)
    {
        if (_isCountdownActive || duration <= 0) return;

        StartCountdownAsync(duration).Forget();
    }
    private async UniTaskVoid StartCountdownAsync(float duration)
    {
        _isCountdownActive = true;
        var remainingTime = duration;

        while (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;

            if (countdownText != null)
            {
                // Rounds up, so 2.3 seconds left shows as 3.
                countdownText.text = Mathf.Ceil(remainingTime).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            await UniTask.Yield();
        }

        if (countdownText != null)
        {
            countdownText.text = "0";
        }

        // Cleared before the event fires, so a listener can start a new countdown.
        _isCountdownActive = false;
        onCountdownCompleted?.Invoke();
    }
}
