using System.Collections.Generic;
using _Scripts;
using UnityEngine;

public class TherapyModule4RandomlyTeleportingSphere : MonoBehaviour
{
    public GameObject gameManager;
    
    /// <summary>
    /// Runs every frame with an empty filter, so overlap with any 2D collider counts.
    /// </summary>
    void Update () {
        // Create a filter that allows all contacts to pass (we don't need to filter the results in this example)
        ContactFilter2D contactFilter = new ContactFilter2D();
            
        // Create a List to store overlapping Colliders
        // Required for the OverlapCollider method
        List<Collider2D> overlappingColliders = new List<Collider2D>();

        // Call OverlapCollider: pass in both required parameters (contactFilter and overlappingColliders)
        // The results of the OverlapCollider are stored in overlappingColliders and the size of this
        //     group is returned
        int size = GetComponent<CircleCollider2D> ().
            OverlapCollider(contactFilter, overlappingColliders);
            
        if (size > 0) {
            // Teleports once per overlapping collider, so several contacts in one frame move the
            // sphere several times.
            foreach (Collider2D collider in overlappingColliders)
            {
                Debug.Log("Overlap");
                gameManager.GetComponent<TherapyModule4>().RandomlyTeleportSphere();
            }
        }
    }
}
