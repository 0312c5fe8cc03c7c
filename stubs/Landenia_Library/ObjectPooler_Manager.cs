// Stand-in for the author's Landenia_Library object pool: pools of inactive copies handed out in turn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landenia_Library.Library_Scripts.Systems_Scripts.ObjectPooling_System
{
    public class ObjectPooler_Manager : MonoBehaviour
    {
        [Serializable]
        public class Pool
        {
            public string tag;
            public GameObject prefab;
            public int size;
        }

        public List<Pool> pools = new List<Pool>();
        private readonly Dictionary<string, Queue<GameObject>> _queues = new Dictionary<string, Queue<GameObject>>();

        /// <summary>Activates the pool's next object, hands it to onSpawn and puts it at the back of the queue.</summary>
        public GameObject SpawnFromPool(string tag, Action<GameObject> onSpawn)
        {
            if (!_queues.TryGetValue(tag, out var queue))
            {
                var pool = pools.Find(p => p.tag == tag);
                if (pool == null)
                {
                    Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
                    return null;
                }
                _queues[tag] = queue = new Queue<GameObject>();
                for (int i = 0; i < pool.size; i++)
                {
                    var copy = Instantiate(pool.prefab, transform.position, Quaternion.identity, transform);
                    copy.SetActive(false);
                    queue.Enqueue(copy);
                }
            }
            var spawned = queue.Dequeue();
            spawned.SetActive(true);
            onSpawn?.Invoke(spawned);
            queue.Enqueue(spawned);
            return spawned;
        }
    }
}
