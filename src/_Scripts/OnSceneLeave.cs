/*
 * After LoadNewScene is called, each frame shows a black overlay, raises its alpha and finally
 * loads sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace _Scripts
{
    public class OnSceneLeave : MonoBehaviour
    {
        public float transitionSpeed = 1.5f;
        public Image fadeOutBlack;
        bool loadNewScene = false;
        private float alpha = 0;
        public string sceneName;

        public void LoadNewScene()
        {
            this.loadNewScene = true;
        }


        private void Update()
        {
            if (this.loadNewScene)
            {
                this.fadeOutBlack.gameObject.SetActive(true);
                this.fadeOutBlack.color = new Color(0, 0, 0, this.alpha);
                this.alpha += this.transitionSpeed * Time.deltaTime;
                // The colour is set before alpha grows, so this test sees the previous frame's
                // value. At 1.5 per second, the scene loads after about 0.67 s.
                if (this.fadeOutBlack.color.a > 0.99f)
                {
                    SceneManager.LoadScene(this.sceneName);
                }
            }
        }

    }

}
