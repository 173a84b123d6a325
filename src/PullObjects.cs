using UnityEngine;

/// <summary>
/// Pool of flying arrows by item name, kept under one scene object: an arrow back in the pool is
/// inactive and is reused.
/// </summary>
public static class PullObjects
{
    static Transform _root;

    /// <summary>
    /// A free arrow of that item, made from its model in Resources/prefab/Bullets when none is free;
    /// null when the item has no model.
    /// </summary>
    public static GameObject Get(string name)
    {
        if (_root == null)
        {
            _root = new GameObject("PullObjects").transform;
        }
        foreach (Transform pooled in _root)
        {
            if (pooled.name == name && !pooled.gameObject.activeSelf)
                return pooled.gameObject;
        }
        GameObject model = Resources.Load<GameObject>("prefab/Bullets/" + name);
        if (model == null)
            return null;
        GameObject arrow = Object.Instantiate(model, _root);
        arrow.name = name;
        arrow.SetActive(false);
        if (arrow.GetComponent<Bullet>() == null)
        {
            arrow.AddComponent<Bullet>();
        }
        return arrow;
    }
}
