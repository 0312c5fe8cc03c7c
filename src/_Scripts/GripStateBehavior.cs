/*
 * Lets an item react to being held: a gripper sets isBeingGripped each frame, FixedUpdate clears
 * it, and Update makes the collider a trigger while the flag is set. The sound plays only on the
 * first grip, using the squeak clip for items tagged as rubber ducks.
 */
using UnityEngine;

namespace _Scripts
{
    public class GripStateBehavior : MonoBehaviour
    {
        public bool isBeingGripped = false;
        /// <summary>
        /// Never reset, so the grip sound plays once per object lifetime.
        /// </summary>
        bool hasBeenGrippedAlready = false;

        public AudioSource soundEffects;
        public AudioClip squeak;
        void Update()
        {
            if (isBeingGripped)
            {
                GetComponent<BoxCollider2D>().isTrigger = true;
                if (!hasBeenGrippedAlready)
                {
                    if(gameObject.tag == "Rubber Duck")
                    {
                        soundEffects.clip = squeak;
                    }
                    soundEffects.Play();
                    hasBeenGrippedAlready = true;
                }
            }
            else
            {
                GetComponent<BoxCollider2D>().isTrigger = false;
            }
        }
        private void FixedUpdate()
        {
            // Clears the flag each physics step, so the item counts as held only while something
            // keeps setting it.
            isBeingGripped = false;
        }
    }
}
