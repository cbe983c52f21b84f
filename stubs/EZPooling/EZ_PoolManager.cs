// Stands in for EZ Pooling's EZ_PoolManager: keeps despawned instances of each prefab and reuses them.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        // despawned instances, by prefab
        static Dictionary<Transform, List<Transform>> despawned =
            new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
        // the prefab of each spawned instance
        static Dictionary<Transform, Transform> prefabs =
            new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            Transform instance = null;
            List<Transform> list;
            if (despawned.TryGetValue(prefab, out list))
            {
                while (list.Count > 0 && instance == null)
                {
                    instance = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    if (instance == null)
                    {
                        // destroyed, e.g. by a scene change
                        prefabs.Remove(instance);
                    }
                }
            }

            if (instance == null)
            {
                instance = (Transform)Object.Instantiate(prefab, position, rotation);
                prefabs[instance] = prefab;
            }

            instance.position = position;
            instance.rotation = rotation;
            instance.gameObject.SetActive(true);
            instance.SendMessage("OnSpawned");
            return instance;
        }

        public static void Despawn(Transform instance)
        {
            if (instance == null)
            {
                return;
            }

            Transform prefab;
            if (prefabs.TryGetValue(instance, out prefab))
            {
                List<Transform> list;
                if (!despawned.TryGetValue(prefab, out list))
                {
                    list = new List<Transform>();
                    despawned[prefab] = list;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    if (ReferenceEquals(list[i], instance))
                    {
                        // already despawned
                        return;
                    }
                }
                list.Add(instance);
            }

            instance.SendMessage("OnDespawned");
            instance.gameObject.SetActive(false);
        }
    }
}
