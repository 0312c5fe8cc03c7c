/*
 * Each physics step finds every collider overlapping this object's BoxCollider2D. Those with the
 * accepted tag are sent back to restartPosition, and the drop sound plays for each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace _Scripts
{
    public class BoxAcceptObject : MonoBehaviour
    {
        public string acceptObjectsOfTag;
        public GameObject restartPosition;
        public AudioSource soundEffects;
        public AudioClip dropSound;

        void FixedUpdate()
        {
            ContactFilter2D contactFilter = new ContactFilter2D();
            List<Collider2D> results = new List<Collider2D>();
            // A fresh default filter and list are built every step, and the returned count equals
            // the number of entries written into results.
            int amountOfCollisions = (GetComponent(typeof(BoxCollider2D)) as BoxCollider2D).OverlapCollider(contactFilter, results);
            if (amountOfCollisions > 0){
                foreach (Collider2D collider2D in results)
                {
                    if (collider2D.tag == acceptObjectsOfTag)
                    {
                        // Several matches in one step restart the same AudioSource each time, so
                        // only one drop sound is heard.
                        soundEffects.clip = dropSound;
                        soundEffects.Play();
                        collider2D.transform.position = restartPosition.transform.position;
                    }
                }
            }
        }
    }
}
