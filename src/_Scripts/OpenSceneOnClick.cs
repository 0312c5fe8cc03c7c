/*
 * Declares an empty component with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _Scripts
{
    public class OpenSceneOnClick : MonoBehaviour
    {
    }
}
