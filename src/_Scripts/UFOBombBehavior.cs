using UnityEngine;

namespace _Scripts
{
    /// <summary>
    /// A bomb removes itself on touching terrain. On a building it also deactivates the building,
    /// and on an air defence projectile it also destroys the projectile.
    /// </summary>
    public class UFOBombBehavior : MonoBehaviour
    {
        public GameObject healthScript;
        void OnTriggerEnter2D(Collider2D coll)
        {
            if (coll.gameObject.tag == "Terrain")
            {
                Destroy(this.gameObject);
                Debug.Log("hit the ground");
            }

            // These are separate ifs, and Destroy is deferred, so the remaining checks still run
            // in this same call.
            if (coll.gameObject.tag == "Building")
            {
                coll.gameObject.SetActive(false);
                Destroy(this.gameObject);
                Debug.Log("hit the building");
            }

            //destroy itself if the it has collided with an air deffence projectile
            if (coll.gameObject.tag == "AirDeffenceProjectile")
            {
                Debug.Log("hit the bomb");

                Destroy(coll.gameObject);//destroy the projectile
                Destroy(this.gameObject);//destroy the bomb
            }
        }
    }
}
