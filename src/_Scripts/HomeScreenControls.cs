/*
 * Serves the start screen buttons: each one plays a click and then opens a web page, quits, or
 * starts a fade to black. The fade raises the overlay alpha by 0.01 per waitTime seconds before
 * loading the onboarding scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace _Scripts
{
    public class HomeScreenControls : MonoBehaviour
    {
        public AudioSource startButtonSound;
        public AudioSource otherButtonsound;

        IEnumerator loadSceneCoroutine;

        public Image fadeToBlack;

        public float waitTime;

        public void StartProgram()
        {
            startButtonSound.Play();
            loadSceneCoroutine = WaitAndLoadScene(waitTime);
            StartCoroutine(loadSceneCoroutine);
        }

        public void Website()
        {
            otherButtonsound.Play();
            // Opens the page in the system browser; the app keeps running.
            Application.OpenURL("http://vendor.example/");
        }

        public void Legal()
        {
            otherButtonsound.Play();
            Application.OpenURL("http://vendor.example/legal");
        }

        public void Quit()
        {
            otherButtonsound.Play();
            Application.Quit();
        }

        IEnumerator WaitAndLoadScene(float waitTime)
        {
            float alpha = 0.0f;

            fadeToBlack.gameObject.SetActive(true);
            do
            {
                // About 100 steps, so total fade time is roughly 100 times waitTime.
                yield return new WaitForSeconds(waitTime);
                fadeToBlack.color = new Color(0, 0, 0, alpha);
                alpha += 0.01f;

            } while (alpha <= 0.99f);

            //start next scene processes
            SceneManager.LoadScene("Onboarding");
        }
    }
}
