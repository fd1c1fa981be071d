using System.Collections.Generic;
using UnityEngine;

namespace ColorfulBalls.ObjectPools
{
    /// <summary>
    /// Makes every pooled object once, at Init, and hands them out in turn, so each round reuses the
    /// balls of the last one.
    /// </summary>
    public class ObjectPooler : MonoBehaviour
    {
        [System.Serializable]
        public class Pool
        {
            public string tag;
            public GameObject prefab;
            public int size;
        }

        public List<Pool> pools;
        private Dictionary<string, Queue<GameObject>> _poolDictionary;

        public void Init()
        {
            _poolDictionary = new Dictionary<string, Queue<GameObject>>();
            foreach (Pool pool in pools)
            {
                var objectPool = new Queue<GameObject>();
                for (int i = 0; i < pool.size; i++)
                {
                    GameObject pooledObject = Instantiate(pool.prefab);
                    pooledObject.SetActive(false);
                    objectPool.Enqueue(pooledObject);
                }
                _poolDictionary[pool.tag] = objectPool;
            }
        }

        /// <summary>
        /// The next howMany objects in turn, each going back to the end of its queue. They are not
        /// activated: the caller does that.
        /// </summary>
        public List<GameObject> SpawnMultipleFromPool(string tag, int howMany)
        {
            var spawnedObjects = new List<GameObject>();
            Queue<GameObject> objectPool = _poolDictionary[tag];
            for (int i = 0; i < howMany; i++)
            {
                GameObject pooledObject = objectPool.Dequeue();
                objectPool.Enqueue(pooledObject);
                spawnedObjects.Add(pooledObject);
            }
            return spawnedObjects;
        }

        public int MaxObjectsInPoolWithTag(string tag)
        {
            return _poolDictionary[tag].Count;
        }
    }
}
