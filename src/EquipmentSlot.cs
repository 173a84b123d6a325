using System;
using UnityEngine;

/// <summary>
/// A body slot of the character model: its item models are children of root, named after the
/// items, and the one named current is shown.
/// </summary>
[Serializable]
public class EquipmentSlot
{
    public Transform root;
    public string current = string.Empty;
    public bool hidden;

    public void Apply()
    {
        if (root == null)
            return;
        foreach (Transform model in root)
        {
            model.gameObject.SetActive(!hidden && model.name == current);
        }
    }
}
