/*
 * Moves a bird leftward at an ever-growing speed. When it meets the world border, it wraps back to
 * the right at a random height, and touching the plane ends the game.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts
{
    public class BirdBehavior : MonoBehaviour
    {
        public float speed = 1f;
        public float increaseSpeedScalar = 1f;
        public GameObject gameManager;

        private void Start()
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(-speed, 0, 0);
        }

        private void Update()
        {
            // Each frame adds deltaTime times increaseSpeedScalar to the leftward speed and zeroes
            // vertical motion. With speed 1 and scalar 1, the velocity after two seconds is about
            // (-3, 0).
            gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(gameObject.GetComponent<Rigidbody2D>().velocity.x - Time.deltaTime * increaseSpeedScalar, 0, 0);
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "WorldBorder")
            {
                // Only the position is reset, so the speed built up so far carries over.
                gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector3(1200, Random.Range(-500f, 500f), 0f);
            }

            if (col.tag == "Plane")
            {
                gameManager.GetComponent<ModuleOneLevelOneGameManager>().GameOver();
            }
        }
    }
}
