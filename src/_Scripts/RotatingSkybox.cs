/*
 * Turns the scene skybox by setting its _Rotation to elapsed time times 0.5, e.g. 30 after 60 s.
 */
using UnityEngine;

namespace _Scripts
{
    public class RotatingSkybox : MonoBehaviour
    {
        private float scrollSpeed = 0.5f;


        private void Update()
        {
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * this.scrollSpeed);
        }


    }

}
