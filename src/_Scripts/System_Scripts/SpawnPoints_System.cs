/*
 * Spawns pooled objects at a row of evenly spaced points starting at the object's position.
 * Start_Spawning reads the slider once into spawnTimer and starts a loop. On each interval the
 * loop asks the pool manager for an object under the given tag and moves it to a randomly picked
 * column point. The toggle flag pauses spawning without stopping the loop, while Stop_Spawning
 * ends it. The same point list is drawn as gizmos in the editor.
 */
using System.Collections;
using System.Collections.Generic;
using Landenia_Library.Attribute_Scripts;
using Landenia_Library.Library_Scripts.Systems_Scripts.ObjectPooling_System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts.System_Scripts
{
    public class SpawnPoints_System : MonoBehaviour
    {
        [SerializeField, BoolConverter]
        private bool isSpawningEnabled = true;

        [Header("Spawning Control")]
        [SerializeField] 
        private float spawnTimer;
        
        [Header("UI")]
        [SerializeField]
        private Slider speedSlider;
        
        [Header("Show Gizmos")]
        [SerializeField]
        private string tag;

        [SerializeField, Expandable] 
        private ObjectPooler_Manager poolManager;

        [Header("Show Gizmos")]
        [SerializeField]
        private bool showSpawnPoints;

        [EnableIf(nameof(showSpawnPoints)), SerializeField, Range(1, 20)]
        private int numberOfColumns = 5;

        [EnableIf(nameof(showSpawnPoints)), SerializeField, Range(1, 200)]
        private float spacing = 2f;

        [ContextMenu("Start Spawning")]
        public void Start_Spawning()
        {
            // The slider is read only here, so moving it later changes nothing until spawning is
            // started again.
            spawnTimer = speedSlider.value;
            StartCoroutine(Spawn_Timer());
        }

        [ContextMenu("Stop Spawning")]
        public void Stop_Spawning()
        {
            StopAllCoroutines();
        }

        private IEnumerator Spawn_Timer()
        {
            while (true)
            {
                // When disabled, the loop keeps waiting and checking, so toggling it back resumes
                // spawning on the next tick.
                if (isSpawningEnabled)
                {
                    Spawn_Objects();
                }
                    
                yield return new WaitForSeconds(spawnTimer);
            }
        }

        private void Spawn_Objects()
        {
            var spawnedColumns = new HashSet<int>();
            var spawnPointsList = List_SpawnPoints();
            // Random.Range with equal int bounds returns that bound, so this is 1.
            int numberToSpawn = Random.Range(1, 1); 

            for (int i = 0; i < numberToSpawn; i++)
            {
                int spawnPoint;
                do
                {
                    spawnPoint = Random.Range(0, numberOfColumns);
                } while (!spawnedColumns.Add(spawnPoint)); 

                var position = spawnPointsList[spawnPoint];

                poolManager.SpawnFromPool(tag, o =>
                {
                    o.transform.position = position;
                });
            }
        }

        private Vector3[] List_SpawnPoints()
        {
            // Example: 5 columns, spacing 2 and the object at (10, 1, 0) give x = 10, 12, 14, 16,
            // 18, all at y 1.
            Vector3[] spawnPoints = new Vector3[numberOfColumns];

            for (int i = 0; i < numberOfColumns; i++)
            {
                spawnPoints[i] = new Vector3(i * spacing, 0f, 0f) + transform.position;
            }

            return spawnPoints;
        }

        private void OnDrawGizmos()
        {
            if (!showSpawnPoints) return;

            var spawnPoints = List_SpawnPoints();

            Gizmos.color = Color.yellow;

            foreach (var point in spawnPoints)
            {
                Gizmos.DrawWireCube(point, new Vector3(0.5f, 0.5f, 0.5f));

                Gizmos.DrawLine(point, new Vector2(point.x, -point.y));
            }
        }
        
        [ContextMenu("Toggle Spawning")]
        public void ToggleSpawning()
        {
            isSpawningEnabled = !isSpawningEnabled;
        }
    }
}
