/*
 * Fades a black overlay out as the scene starts. From the first Update, alpha falls from 1 by
 * transitionSpeed per second, and the overlay is hidden once alpha drops below 0.01.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace _Scripts
{
    public class OnSceneLoad : MonoBehaviour
    {
        public float transitionSpeed = 1.5f;
        public Image fadeOutBlack;
        private IEnumerator loadSceneCoroutine;

        bool loadScene = true;
       
        private float alpha = 1;

        private void Update()
        {
            if (this.loadScene)
            {
                this.fadeOutBlack.gameObject.SetActive(true);
                this.fadeOutBlack.color = new Color(0, 0, 0, this.alpha);
                this.alpha -= this.transitionSpeed * Time.deltaTime;
                // At 1.5 per second this takes about 0.66 s. The overlay is then set fully clear
                // before it is deactivated.
                if (this.alpha < 0.01)
                {
                    this.loadScene = false;
                    this.fadeOutBlack.color = new Color(0, 0, 0, 0);
                    this.fadeOutBlack.gameObject.SetActive(false);
                }
            }
        }

    }

}
