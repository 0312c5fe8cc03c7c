/*
 * On every frame in which this object's own Collider2D overlaps nothing, spawns the prefab at
 * spawnHere's position and rotation. Otherwise it logs the first overlapping collider and skips
 * spawning.
 */
using System.Collections.Generic;
using UnityEngine;

namespace _Scripts
{
    public class ObjectSpawningFactory : MonoBehaviour
    {
    
        public GameObject prefab;
        public Transform spawnHere;
        
        
        // Start is called before the first frame update
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
            Collider2D checkThatThisLocationIsNotOccupied = this.GetComponent<Collider2D>();
            ContactFilter2D filter2D = new ContactFilter2D().NoFilter();
            List<Collider2D> result = new List<Collider2D>();
            // With no filtering, any collider overlapping this one counts. A spawned copy that
            // overlaps it blocks the next spawn, and if nothing does, a copy appears every frame.
            int amountOfCollisions = Physics2D.OverlapCollider(checkThatThisLocationIsNotOccupied, filter2D, result);
            if (amountOfCollisions> 0)
            {
                Debug.Log("colliding with object" + result[0]);
                return;
            } 
        
                Debug.Log("Not colliding, spawn a child"); 
                Instantiate(prefab, spawnHere.position, spawnHere.rotation);
        }
    }
}
