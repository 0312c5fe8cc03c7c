/*
 * Counts down three seconds once BeginCountdown is called. When time drops below zero, it swaps
 * which listed objects are active and starts whichever TherapyModule1 to 4 component gameManager
 * carries. Each module call sits in its own try block: GetComponent returns null for an absent
 * module, and the exception from calling StartGame on it is swallowed, so only the modules present
 * start.
 */
using System;
using TMPro;
using UnityEngine;

namespace _Scripts
{
    public class ThreeSecondCountdown : MonoBehaviour
    {
        float time = 3;
        public GameObject[] setTheseToActive;
        public GameObject[] setTheseToInactive;
        public TMP_Text countDown;
        public GameObject gameManager;

        bool beginCountdown;

        public void BeginCountdown()
        {
            beginCountdown = true;
        }

        /// <summary>
        /// Only resets the time; it does not stop a countdown that is already running.
        /// </summary>
        public void ResetTime()
        {
            time = 3;
        }

        // Update is called once per frame
        void Update()
        {
            if (beginCountdown == true)
            {
                time -= Time.deltaTime;

                // Shows the rounded value, so the display reads 3 at first and 0 once under half a
                // second is left.
                countDown.text = Mathf.Round(time).ToString();
                if (time < 0)
                {
                    // Cleared so the countdown runs once per BeginCountdown.
                    beginCountdown = false;
                    // Reset here so a later BeginCountdown starts again from 3.
                    time = 3;

                    for (int i = 0; i < setTheseToActive.Length; i++)
                    {
                        setTheseToActive[i].SetActive(true);
                    }

                    for (int i = 0; i < setTheseToInactive.Length; i++)
                    {
                        setTheseToInactive[i].SetActive(false);
                    }

                    try
                    {
                        gameManager.GetComponent<TherapyModule1>().StartGame();
                    }
                    catch (Exception) { }
                    try
                    {
                        gameManager.GetComponent<TherapyModule2>().StartGame();
                    }
                    catch (Exception) { }
                    try
                    {
                        gameManager.GetComponent<TherapyModule3>().StartGame();
                    }
                    catch (Exception) { }
                    try
                    {
                        gameManager.GetComponent<TherapyModule4>().StartGame();
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}
