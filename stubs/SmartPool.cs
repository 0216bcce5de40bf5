// Stand-in for the SmartPool pooling asset: Spawn reuses a despawned copy of the same prefab, else
// instantiates one, then places and activates it; Despawn deactivates a copy and keeps it.
using System.Collections.Generic;
using UnityEngine;

public static class SmartPool
{
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static List<GameObject> free = new List<GameObject>();

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        free.RemoveAll(item => item == null);
        GameObject copy = free.Find(item => prefabOf[item] == prefab);
        if (copy == null)
        {
            copy = Object.Instantiate(prefab, position, rotation);
            prefabOf[copy] = prefab;
        }
        free.Remove(copy);
        copy.transform.position = position;
        copy.SetActive(true);
        return copy;
    }

    public static void Despawn(GameObject copy)
    {
        copy.SetActive(false);
        if (prefabOf.ContainsKey(copy) && !free.Contains(copy)) free.Add(copy);
    }
}
