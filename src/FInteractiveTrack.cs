/*
 * Serializable data for a clip with its tempo and beat count, plus timing and start state hidden
 * from the inspector.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]

public class FInteractiveTrack
{
    public AudioClip audio;
    public float bpm;
    public int beats;
    [HideInInspector]
    public float timing;
    [HideInInspector]
    public bool changeable;
    [HideInInspector]
    public float startTime;
    public FInteractiveTrack() {
    }
}
