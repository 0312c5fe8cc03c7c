/*
 * Handles what a defence projectile hits. Anything other than a building or another projectile
 * swaps in the destruction sprite, stops the projectile and plays the hit sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts
{
    public class AirDeffenseProjectile : MonoBehaviour
    {
        public Sprite destructionImage;
        public AudioSource ufoHit;
        public GameObject UFO;
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag != "Building" && col.tag != "AirDeffenceProjectile")
            {
                GetComponent<Image>().overrideSprite = destructionImage;
                GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
                ufoHit.Play();

                if (col.tag == "UFO")
                {
                    // A ship already marked destroyed takes no further damage; a live one turns
                    // red and loses one health.
                    if (col.gameObject.GetComponent<EnemyJetController>().shipDestroyed == false)
                    {
                        col.gameObject.GetComponent<Image>().color = new Color(1f, 0f, 0f, 1f);
                        col.gameObject.GetComponent<EnemyJetController>().health--;
                    }
                    // The 0.25-second delay lets the destruction sprite show before the projectile
                    // is removed. Tags other than UFO and WorldBorder leave it stopped where it
                    // is.
                    Destroy(gameObject, 0.25f);
                }

                // At the border the projectile goes; the border stays.
                if (col.tag == "WorldBorder")
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
