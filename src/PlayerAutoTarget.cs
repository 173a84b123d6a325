using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the resources and animals that entered the trigger sphere around the player; the
/// interaction panel picks its automatic target from them.
/// </summary>
public class PlayerAutoTarget : MonoBehaviour
{
    readonly List<Transform> targets = new List<Transform>();

    /// <summary>
    /// Candidates still in the world (a despawned one is dropped by RemoveResource or here).
    /// </summary>
    public IEnumerable<Transform> Resources
    {
        get
        {
            targets.RemoveAll(t => t == null || !t.gameObject.activeInHierarchy);
            return targets.ToArray();
        }
    }

    /// <summary>
    /// The nearest candidate, or null when none is around.
    /// </summary>
    public Transform GetResource()
    {
        return Resources.OrderBy(t => Vector3.Distance(t.position, transform.position)).FirstOrDefault();
    }

    public void RemoveResource(Transform resource)
    {
        targets.Remove(resource);
    }

    void OnTriggerEnter(Collider other)
    {
        if ((other.CompareTag("Resources") || other.CompareTag("Animals")) && !targets.Contains(other.transform))
        {
            targets.Add(other.transform);
        }
    }

    void OnTriggerExit(Collider other)
    {
        targets.Remove(other.transform);
    }
}
