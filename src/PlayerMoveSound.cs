/*
 * Keeps one looping AudioSource per movement state on a singleton set in Awake. Each setter stores
 * its flag and reruns UpdateLoops, which uses all four flags to decide which loops should sound
 * and starts or stops each one to match. Jump and landing are one-shot plays.
 */
using UnityEngine;

/// <summary>
/// The player's movement sounds: steps (walk or run), swimming on and under the water, and the
/// jump and landing sounds.
/// </summary>
public class PlayerMoveSound : MonoBehaviour
{
    public static PlayerMoveSound instance;

    public AudioSource walk;
    public AudioSource run;
    public AudioSource swimOnWater;
    public AudioSource swimInWater;
    public AudioSource jump;
    public AudioSource land;

    public bool isMove;
    public bool isWalk = true;
    public bool onWaterSwim;
    public bool inWaterSwim;

    void Awake()
    {
        instance = this;
    }

    public void SetIsMove(bool value)
    {
        isMove = value;
        UpdateLoops();
    }

    public void SetIsWalk(bool value)
    {
        isWalk = value;
        UpdateLoops();
    }

    public void SetOnWaterSwim(bool value)
    {
        onWaterSwim = value;
        UpdateLoops();
    }

    public void SetInWaterSwim(bool value)
    {
        inWaterSwim = value;
        UpdateLoops();
    }

    /// <summary>
    /// true: landed; false: took off.
    /// </summary>
    public void PlayIsGrounded(bool value)
    {
        (value ? land : jump).Play();
    }

    void UpdateLoops()
    {
        // Swimming, on or under the water, silences steps even while moving; isWalk then picks
        // walk or run, so one step loop at most plays.
        bool steps = isMove && !onWaterSwim && !inWaterSwim;
        Loop(walk, steps && isWalk);
        Loop(run, steps && !isWalk);
        Loop(swimOnWater, onWaterSwim);
        Loop(swimInWater, inWaterSwim);
    }

    static void Loop(AudioSource source, bool play)
    {
        // Play or Stop only on a change, so a loop already playing is not restarted on every call.
        if (play && !source.isPlaying)
        {
            source.Play();
        }
        else if (!play && source.isPlaying)
        {
            source.Stop();
        }
    }
}
