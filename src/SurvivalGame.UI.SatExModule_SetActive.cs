/*
 * Blinks a target object while this component is enabled: shown for TIME_ENABLE seconds, then
 * hidden for TIME_DISABLE seconds, in a loop. OnEnable hides the target and starts the coroutine,
 * and OnDisable stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SatActiveObjectFromTime : MonoBehaviour
{
    public GameObject target;
    public float TIME_ENABLE = 1;
    public float TIME_DISABLE = 5;

    private bool isActive;
    private float time;

    public void OnEnable()
    {
        // Starting hidden makes the coroutine's first pass show the target at once.
        SetDisable();
        StartCoroutine(SwichActive());
    }

    public void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetEnable()
    {
        isActive = true;
        time = TIME_ENABLE;
        target.gameObject.SetActive(true);
    }

    public void SetDisable()
    {
        isActive = false;
        time = TIME_DISABLE;
        target.gameObject.SetActive(false);
    }

    IEnumerator SwichActive()
    {
        while (true)
        {
            if (!isActive)
            {
                SetEnable();
            }
            else
            {
                SetDisable();
            }
            // The realtime wait ignores Time.timeScale, so the blinking continues while the game
            // is paused. With the defaults, the target shows for 1 s, then hides for 5 s.
            yield return new WaitForSecondsRealtime(time);
        }
    }
}
