/*
 * Swims the fish endlessly round a level circle through its start position while its head and tail
 * swing side to side. Start builds the path and moves the fish onto it. A coroutine then waits a
 * random 0 to 2 seconds so that several fish do not move in step.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class FishForce : MonoBehaviour
{
    public Transform Head;
    public Transform Tail;
    Vector3[] _path;
    int nextPoint;
    Vector3 nextWaypoint;

    public float HeadAngle = 20;
    public float TailAngle = 40;

    private void Start()
    {
        InitPath();
        nextWaypoint = _path.First();
        // Head and tail begin at the positive yaw; the yoyo tweens then swing them to the matching
        // negative yaw and back, e.g. +20° to −20° for the head.
        Head.localRotation = Quaternion.Euler(Vector3.up * HeadAngle);
        Tail.localRotation = Quaternion.Euler(Vector3.up * TailAngle);
        StartCoroutine(DoAnimation());
    }

    IEnumerator DoAnimation()
    {
        yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));
        Head.DOLocalRotate(Vector3.down * HeadAngle, 1.0f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Play();
        Tail.DOLocalRotate(Vector3.down * TailAngle, 1.0f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Play();
        transform.DOPath(_path, 40.0f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).SetLookAt(0.01f).Play();
    }

    /// <summary>
    /// Places five points at angles i·2π/4, that is 0°, 90°, 180°, 270° and 360°, so the fifth
    /// lands back on the first and the path closes. With the fish at the origin they run (60,0,0),
    /// (0,0,60), (−60,0,0), (0,0,−60) and back to (60,0,0).
    /// </summary>
    void InitPath()
    {
        _path = new Vector3[5];
        for (int i = 0; i < _path.Length; ++i)
        {
            _path[i] = new Vector3
            (
                transform.position.x + Mathf.Cos(i * 2 * Mathf.PI / (_path.Length - 1)) * 60,
                transform.position.y,
                transform.position.z + Mathf.Sin(i * 2 * Mathf.PI / (_path.Length - 1)) * 60
            );
        }
        transform.position = _path[0];
    }
}
