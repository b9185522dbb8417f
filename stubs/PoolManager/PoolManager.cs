// Stand-in for PoolManager's PathologicalGames.PoolManager / SpawnPool (plain, only what the game calls).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        // The pool registered under that name, or null (also when its object was destroyed).
        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                return _pools.TryGetValue(poolName, out pool) && pool != null ? pool : null;
            }
        }

        internal void Add(SpawnPool pool)
        {
            _pools[pool.gameObject.name] = pool;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        // Prefab name -> prefab (the pool object's direct children).
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        readonly Dictionary<Transform, List<Transform>> _despawned = new Dictionary<Transform, List<Transform>>();
        readonly Dictionary<Transform, Transform> _spawned = new Dictionary<Transform, Transform>();

        void Awake()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                prefabs[child.name] = child;
                child.gameObject.SetActive(false);
            }
            PoolManager.Pools.Add(this);
        }

        public Transform Spawn(Transform prefab)
        {
            return Spawn(prefab, transform);
        }

        // An active instance of the prefab under parent: a despawned one again, else a new copy.
        public Transform Spawn(Transform prefab, Transform parent)
        {
            List<Transform> free;
            if (!_despawned.TryGetValue(prefab, out free))
            {
                _despawned[prefab] = free = new List<Transform>();
            }
            free.RemoveAll(t => t == null);
            Transform inst;
            if (free.Count > 0)
            {
                inst = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
            }
            _spawned[inst] = prefab;
            inst.SetParent(parent != null ? parent : transform, false);
            inst.gameObject.SetActive(true);
            return inst;
        }

        // Deactivates the instance and keeps it under the pool for reuse.
        public void Despawn(Transform instance)
        {
            Transform prefab;
            if ((object)instance == null || !_spawned.Remove(instance, out prefab) || instance == null)
            {
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(transform, false);
            _despawned[prefab].Add(instance);
        }
    }
}
