/*
 * Loads a scene by name or build index in one of three ways: asynchronously with per-frame
 * progress events, synchronously after an optional delay, or additively. Each public overload
 * raises OnSceneTransitionStarted first and OnSceneTransitionCompleted in a finally block, and the
 * four private loaders share one polling loop. The name and index paths mirror each other, and the
 * index ones label their events as "Scene Index: N".
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace _Scripts.Systems_Scripts
{
    /// <summary>
    /// System to handle transitioning between scenes with optional events and effects.
    /// </summary>
    public class SceneTransition_System : MonoBehaviour
    {
        public enum LoadType { Async, Timer }

        public event Action<string> OnSceneTransitionStarted;
        public event Action<string> OnSceneTransitionCompleted;
        public event Action<float> OnSceneLoadingProgress;

        public async UniTask TransitionToSceneAsync(string sceneName, LoadType loadType = LoadType.Async, bool additive = false, float delay = 0f)
        {
            OnSceneTransitionStarted?.Invoke(sceneName);

            // The delay applies only to the Timer type and runs before the try, so it is outside
            // the error logging.
            if (loadType == LoadType.Timer && delay > 0)
                await UniTask.Delay(TimeSpan.FromSeconds(delay));

            try
            {
                // Additive loading ignores loadType apart from the delay above and always goes
                // through the asynchronous loader.
                if (additive)
                {
                    await LoadSceneAdditivelyAsync(sceneName);
                    return;
                }

                if (loadType == LoadType.Async)
                    await LoadSceneAsync(sceneName);
                else
                    SceneManager.LoadScene(sceneName);
            }
            catch (Exception e)
            {
                // Load errors are logged and swallowed, so callers awaiting this method do not see
                // them.
                Debug.LogError("Error loading scene " + sceneName + ": " + e.Message);
            }
            finally
            {
                // Runs even after the additive early return or a logged error, so Completed does
                // not mean the scene loaded.
                OnSceneTransitionCompleted?.Invoke(sceneName);
            }
        }

        public async UniTask TransitionToSceneAsync(int sceneIndex, LoadType loadType = LoadType.Async, bool additive = false, float delay = 0f)
        {
            OnSceneTransitionStarted?.Invoke(string.Format("Scene Index: {0}", sceneIndex));

            if (loadType == LoadType.Timer && delay > 0)
                await UniTask.Delay(TimeSpan.FromSeconds(delay));

            try
            {
                if (additive)
                {
                    await LoadSceneAdditivelyAsync(sceneIndex);
                    return;
                }

                if (loadType == LoadType.Async)
                    await LoadSceneAsync(sceneIndex);
                else
                    SceneManager.LoadScene(sceneIndex);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Error loading scene index {0}: {1}", sceneIndex, e.Message));
            }
            finally
            {
                OnSceneTransitionCompleted?.Invoke(string.Format("Scene Index: {0}", sceneIndex));
            }
        }

        private async UniTask LoadSceneAsync(string sceneName)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName);
            // A null operation ends the loop at once. The loop exits as soon as isDone is true, so
            // the last progress event carries the value from the frame before completion, not a
            // final one.
            while (asyncLoad != null && !asyncLoad.isDone)
            {
                OnSceneLoadingProgress?.Invoke(asyncLoad.progress);
                // Yielding one frame per poll limits progress events to at most one per frame.
                await UniTask.Yield();
            }
        }

        private async UniTask LoadSceneAsync(int sceneIndex)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(sceneIndex);
            while (asyncLoad != null && !asyncLoad.isDone)
            {
                OnSceneLoadingProgress?.Invoke(asyncLoad.progress);
                await UniTask.Yield();
            }
        }

        private async UniTask LoadSceneAdditivelyAsync(string sceneName)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            while (asyncLoad != null && !asyncLoad.isDone)
            {
                OnSceneLoadingProgress?.Invoke(asyncLoad.progress);
                await UniTask.Yield();
            }
        }

        private async UniTask LoadSceneAdditivelyAsync(int sceneIndex)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Additive);
            while (asyncLoad != null && !asyncLoad.isDone)
            {
                OnSceneLoadingProgress?.Invoke(asyncLoad.progress);
                await UniTask.Yield();
            }
        }
    }
}
