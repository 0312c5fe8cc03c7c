/*
 * Restarts the round through the manager's GameOver whenever a collider tagged Plane enters this
 * object's 2D trigger.
 */
using UnityEngine;

namespace _Scripts
{
    public class PlaneCollisionWithGround : MonoBehaviour
    {
        public GameObject gameManager;

        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Plane")
            {
                this.gameManager.GetComponent<ModuleOneLevelOneGameManager>().GameOver();
            }


        }
    }
}
