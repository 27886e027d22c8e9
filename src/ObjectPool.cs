/*
 * Reuses objects per prefab: Spawn returns the last recycled instance of that prefab or
 * instantiates one, then places and activates it; Recycle parks an object inactive under the pool
 * for reuse. The extension methods go through the static instance set in Awake, so a pool must
 * have awoken first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps recycled objects under itself and hands them out again before instantiating a new one.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool _instance;
    private Dictionary<GameObject, List<GameObject>> _Recycled = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Instance to prefab, filled only for objects that Spawn instantiated.
    /// </summary>
    private Dictionary<GameObject, GameObject> _PrefabOf = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        _instance = this;
    }

    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition)
    {
        GameObject obj;
        List<GameObject> recycled;
        if (_Recycled.TryGetValue(prefab, out recycled) && recycled.Count > 0)
        {
            // Takes from the end, so the last object recycled is the first reused.
            obj = recycled[recycled.Count - 1];
            recycled.RemoveAt(recycled.Count - 1);
        }
        else
        {
            obj = Instantiate(prefab);
            _PrefabOf[obj] = prefab;
        }
        obj.transform.SetParent(parent);
        obj.transform.localPosition = localPosition;
        obj.SetActive(true);
        return obj;
    }

    public void Recycle(GameObject obj)
    {
        obj.transform.SetParent(transform);
        obj.SetActive(false);
        GameObject prefab;
        // An object the pool never instantiated stays hidden under the pool but is never handed
        // out again.
        if (!_PrefabOf.TryGetValue(obj, out prefab))
            return;
        if (!_Recycled.ContainsKey(prefab))
            _Recycled[prefab] = new List<GameObject>();
        // Recycling the same object twice stores it once, so Spawn cannot hand it out twice.
        if (!_Recycled[prefab].Contains(obj))
            _Recycled[prefab].Add(obj);
    }
}

public static class ObjectPoolExtensions
{
    public static T Spawn<T>(this T prefab, Transform parent, Vector3 localPosition) where T : Component
    {
        return ObjectPool._instance.Spawn(prefab.gameObject, parent, localPosition).GetComponent<T>();
    }

    public static T Spawn<T>(this T prefab, Transform parent) where T : Component
    {
        return prefab.Spawn(parent, Vector3.zero);
    }

    public static void Recycle(this GameObject obj)
    {
        ObjectPool._instance.Recycle(obj);
    }

    public static void Recycle<T>(this T component) where T : Component
    {
        component.gameObject.Recycle();
    }
}
