/*
 * On each physics step, moves every collider overlapping this object's BoxCollider2D to the
 * position of restartPosition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace _Scripts
{
    public class SafteyNet : MonoBehaviour
    {
        public GameObject restartPosition;

        private void FixedUpdate()
        {
            ContactFilter2D filter = new ContactFilter2D();
            List<Collider2D> contactResults = new List<Collider2D>();
            if ((GetComponent(typeof(BoxCollider2D)) as BoxCollider2D).OverlapCollider(filter, contactResults) > 0)
            {
                foreach (var collider2D in contactResults)
                {

                    if (collider2D != null)
                    {
                        // Only the transform position is set, so any Rigidbody2D on the moved
                        // object keeps its current velocity.
                        collider2D.transform.position = this.restartPosition.transform.position;

                    }
                }
            }
        }
    }
}
