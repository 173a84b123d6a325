using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Build mode: a tap on the ground moves the building ghost to the tapped point.
/// </summary>
public class BuildScript : MonoBehaviour
{
    public Transform ghost;

    public void OnPointerDown(PointerEventData eventData)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(eventData.position), out hit, Mathf.Infinity, LayerMask.GetMask("Terrain")))
        {
            ghost.position = hit.point;
        }
    }
}
