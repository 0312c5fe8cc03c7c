/*
 * Copies the bird's Rigidbody2D velocity onto the grass every physics step, so the grass moves
 * with the bird. Once the grass passes below x -4000, it wraps back to -100.
 */
using UnityEngine;

namespace _Scripts
{
    public class MovingGrass : MonoBehaviour
    {

        public GameObject bird;
        void FixedUpdate()
        {
            this.GetComponent<Rigidbody2D>().velocity = this.bird.GetComponent<Rigidbody2D>().velocity;
            if (this.gameObject.transform.position.x < -4000)
            {
                this.gameObject.transform.position = new Vector3(-100, this.gameObject.transform.position.y, this.gameObject.transform.position.z);
            }
        }
    }

}
