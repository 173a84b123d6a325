/*
 * An empty MonoBehaviour with no fields or methods; it acts only through being attached to a
 * GameObject.
 */
using UnityEngine;

public class PanelWaitLoading : MonoBehaviour
{
}
