/*
 * Fades the screen in when the scene starts. On a button click it fades out, loads the scene named
 * by SceneNameToLoad in single, asynchronous mode, then fades in again. Awake fetches the two
 * sibling systems, which RequireComponent ensures exist, and registers the click handler before
 * Start runs.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using _Scripts.Systems_Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts.Controllers_Scripts
{
    [RequireComponent(typeof(Fade_System), typeof(SceneTransition_System))]
    public class Scene_Controller : MonoBehaviour
    {
        [field: Header("Scene Values")] 
        [field: SerializeField] 
        public string SceneNameToLoad { get; set; }

        [SerializeField]
        private float fadeOutDuration = 1.0f; // Time for fading out

        /// <summary>
        /// Left at 0, FadeAsync skips its loop and the Start fade jumps straight to transparent.
        /// </summary>
        [SerializeField]
        private float fadeInDuration; // Time for fading in

        [Header("UI Elements")]
        [SerializeField]
        private Button loadSceneButton;

        private SceneTransition_System _sceneTransitionSystem;
        private Fade_System _fadeSystem;

        private void Awake()
        {
            _fadeSystem = GetComponent<Fade_System>();
            _sceneTransitionSystem = GetComponent<SceneTransition_System>();
            loadSceneButton.onClick.AddListener(OnLoadSceneButtonClicked);
        }

        private void Start()
        {
            _fadeSystem.FadeInAsync(fadeInDuration).Forget();
        }

        private async void OnLoadSceneButtonClicked()
        {
            // The source is local and never canceled, so this token never requests cancellation.
            var cts = new CancellationTokenSource();
            var token = cts.Token;

            try
            {
                await _fadeSystem.FadeOutAsync(fadeOutDuration, token);
                // TransitionToSceneAsync logs its own load errors, so the catch blocks below
                // mainly see fade failures.
                await _sceneTransitionSystem.TransitionToSceneAsync(
                    sceneName: SceneNameToLoad,
                    loadType: SceneTransition_System.LoadType.Async,
                    additive: false,
                    delay: 0f
                );
                // Reuses fadeOutDuration for this fade-in, so fadeInDuration only sets the fade in
                // Start.
                await _fadeSystem.FadeInAsync(fadeOutDuration, token);
            }
            catch (OperationCanceledException)
            {
                Debug.LogWarning("Scene transition or fade operation was canceled.");
            }
            catch (Exception e)
            {
                Debug.LogError("Error during scene transition: " + e.Message);
            }
        }
    }
}
