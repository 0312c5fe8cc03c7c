using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts.Systems_Scripts
{
    /// <summary>
    /// Handles fading operations for UI graphics using UniTask.
    /// </summary>
    public class Fade_System : MonoBehaviour
    {
        [SerializeField]
        private Image fadeImage; // The UI image used for fading

        /// <summary>
        /// This only logs. Both fade methods return early when the image is missing, so a missing
        /// image makes every fade a silent no-op.
        /// </summary>
        private void Awake()
        {
            // Ensure the fade image is assigned
            if (fadeImage == null)
            {
                Debug.LogError("Fade Image is not assigned!");
            }
        }

        /// <summary>
        /// Fades in the scene by fading the UI graphic from black to transparent.
        /// </summary>
        /// <param name="duration">The duration of the fade-in effect in seconds.</param>
        /// <param name="token">The cancellation token to stop the task if needed.</param>
        public async UniTask FadeInAsync(float duration, CancellationToken token = default)
        {
            if (fadeImage == null) return;

            // Activate the fade image
            fadeImage.gameObject.SetActive(true);

            // Start from fully opaque black to transparent black
            Color startColor = Color.black;
            // The fade ends at the image's own RGB with zero alpha, so the black image turns fully
            // transparent.
            Color endColor = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0);
            fadeImage.color = startColor;

            await FadeAsync(startColor, endColor, duration, token);

            // The image is hidden only after a fade-in finishes, so it no longer covers the scene.
            fadeImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Fades out the scene by fading the UI graphic from transparent to black.
        /// </summary>
        /// <param name="duration">The duration of the fade-out effect in seconds.</param>
        /// <param name="token">The cancellation token to stop the task if needed.</param>
        public async UniTask FadeOutAsync(float duration, CancellationToken token = default)
        {
            if (fadeImage == null) return;

            // Activate the fade image
            fadeImage.gameObject.SetActive(true);

            // Start from transparent to fully opaque black
            Color startColor = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0);
            // Unlike FadeInAsync, the image stays active and black after this and covers the
            // screen until the next fade-in.
            Color endColor = Color.black;

            await FadeAsync(startColor, endColor, duration, token);
        }

        /// <summary>
        /// Gradually transitions the UI graphic from the start color to the target color over the specified duration.
        /// </summary>
        /// <param name="startColor">The starting color.</param>
        /// <param name="endColor">The ending color.</param>
        /// <param name="duration">The duration of the transition in seconds.</param>
        /// <param name="token">The cancellation token to stop the task if needed.</param>
        private async UniTask FadeAsync(Color startColor, Color endColor, float duration, CancellationToken token)
        {
            // A duration of zero or less skips the loop and sets the end color at once.
            float elapsedTime = 0f;

            while (elapsedTime < duration)
            {
                // Check if the task is canceled
                if (token.IsCancellationRequested)
                {
                    // A cancellation seen here returns the image to the start color and hides it,
                    // whether fading in or out.
                    fadeImage.color = startColor; // Reset to the start color
                    fadeImage.gameObject.SetActive(false); // Disable the image
                    return;
                }

                elapsedTime += Time.deltaTime;
                // With duration 1 and 0.4 s elapsed, t is 0.4. Clamping keeps the last frame from
                // going past 1.
                float t = Mathf.Clamp01(elapsedTime / duration);
                fadeImage.color = Color.Lerp(startColor, endColor, t);
                await UniTask.Yield(token); // Allow for cancellation
            }

            fadeImage.color = endColor; // Ensure the final color is applied
        }
    }
}
