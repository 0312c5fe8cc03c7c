/*
 * Adds ten points per second of game time to the score and shows it rounded to a whole number.
 */
using TMPro;
using UnityEngine;

namespace _Scripts
{
    public class IncreaseScoreOverTime : MonoBehaviour
    {
        public TMP_Text scoreText;
        public float score = 0;
        private void FixedUpdate()
        {
            score = score + (Time.deltaTime * 10);
            scoreText.text = Mathf.RoundToInt(score).ToString();
        }
    }
}
