// Stand-in for Ez.Pooly's Pooly: spawn re-uses a despawned copy of the same prefab or instantiates one; despawn deactivates it for re-use.
using System.Collections.Generic;
using UnityEngine;

namespace Ez.Pooly
{
    public static class Pooly
    {
        /// <summary>
        /// Pooled copies are keyed by object identity, so Unity's overloaded equality for destroyed
        /// objects plays no part in finding them; destroyed copies are dropped on the next Spawn of
        /// their prefab.
        /// </summary>
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);

        static Pooly()
        {
            Host.onReset += () =>
            {
                prefabOf.Clear();
                despawned.Clear();
            };
        }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation) { return Spawn(prefab, position, rotation, null); }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            if (prefab == null)
            {
                Debug.LogWarning("Pooly: cannot spawn a null prefab");
                return null;
            }
            if (despawned.TryGetValue(prefab, out List<Transform> free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    Transform item = free[0];
                    free.RemoveAt(0);
                    item.SetParent(parent, false);
                    item.position = position;
                    item.rotation = rotation;
                    item.gameObject.SetActive(true);
                    return item;
                }
            }
            Transform clone = Object.Instantiate(prefab, position, rotation, parent);
            prefabOf[clone] = prefab;
            clone.gameObject.SetActive(true);
            return clone;
        }

        public static void Despawn(Transform item)
        {
            if (item == null) return;
            if (!prefabOf.TryGetValue(item, out Transform prefab))
            {
                Object.Destroy(item.gameObject);
                return;
            }
            if (!despawned.TryGetValue(prefab, out List<Transform> free)) despawned[prefab] = free = new List<Transform>();
            if (free.Contains(item)) return;
            item.gameObject.SetActive(false);
            free.Add(item);
        }
    }
}
