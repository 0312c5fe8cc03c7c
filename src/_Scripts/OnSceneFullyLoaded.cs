/*
 * Logs a scene's name and load mode when OnSceneLoaded is called, using the sceneLoaded handler
 * signature.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace _Scripts
{
    public class OnSceneFullyLoaded : MonoBehaviour
    {
        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Debug.Log("OnSceneLoaded: " + scene.name);
            Debug.Log(mode);

        }

    }

}
