/*
 * Polls a RectTransform's world position, rotation and lossy scale on a repeating timer and raises
 * onTransformUpdate when any of them differ from the last recorded values. It also passes enable
 * and disable to onEnabledChange as true or false.
 */
using System;
using UnityEngine;

public class FGUITransform : MonoBehaviour
{
    public bool updatePosition;
    public Action<bool> onEnabledChange;
    public Action onTransformUpdate;

    private RectTransform thisRectTransform;
    public float updateRate = 0.3f;

    Vector3 prevPos;
    Vector3 prevScale;
    Quaternion prevRot;

    void Start()
    {
        thisRectTransform = GetComponent<RectTransform>();
        // Polling is set up only here, so updatePosition must already be true when Start runs;
        // setting it later has no effect.
        if (updatePosition)
        {
            // The random first delay of 0 to 0.5 seconds staggers the checks of many instances,
            // which then repeat every updateRate seconds.
            InvokeRepeating("TransformUpdateCheck", UnityEngine.Random.Range(0f, 0.5f), updateRate);
        }
    }

    void TransformUpdateCheck()
    {
        bool changed = false;
        if (thisRectTransform.position != prevPos) { changed = true; }
        if (thisRectTransform.rotation != prevRot) { changed = true; }
        if (thisRectTransform.lossyScale != prevScale) { changed = true; }

        // The stored values are refreshed only on a change, so one move raises a single callback
        // and not one per check.
        if (changed)
        {
            prevPos = thisRectTransform.position;
            prevRot = thisRectTransform.rotation;
            prevScale = thisRectTransform.lossyScale;
        }

        if (changed && onTransformUpdate != null)
        {
            onTransformUpdate.Invoke();
        }
    }

    void OnEnable()
    {
        if (onEnabledChange != null)
        {
            onEnabledChange(true);
        }
    }

    void OnDisable()
    {
        if (onEnabledChange != null)
        {
            onEnabledChange(false);
        }
    }

}
