using UnityEngine;

public class Lib
{
    /// <summary>Clones the prototype's object under parent, active or not, and returns the clone's T.</summary>
    public static T AddObject<T>(T proto, Transform parent, bool active) where T : Component
    {
        T item = Object.Instantiate<T>(proto);
        item.transform.SetParent(parent);
        item.transform.localScale = proto.transform.localScale;
        item.gameObject.SetActive(active);
        return item;
    }

    public static GameObject AddObject(GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate<GameObject>(prefab);
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>Detaches and destroys every child of root; a detached child gets no more messages.</summary>
    public static void RemoveObjects(Transform root)
    {
        if (root == null)
            return;
        foreach (Transform child in root)
        {
            child.gameObject.SetActive(false);
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }
}
