/*
 * Holds the collision sounds for one material type and picks one either by intensity range or at
 * random.
 */
using System;
using UnityEngine;

[Serializable]
public class FMaterialCollisionSound
{
    public int materialType;
    public bool forceRandomMode;
    public FCollisionSound[] sounds;


    /// <summary>
    /// Sound whose range contains the given collision intensity
    /// </summary>
    public FCollisionSound GetFromIntensity(float intensity)
    {
        // forceRandomMode overrides intensity matching.
        if (forceRandomMode) return GetRandom();

        // Returns the first sound whose range contains the intensity; if ranges overlap, the
        // earlier entry wins, and with no match the result is null.
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].IsInRange(intensity))
            {
                return sounds[i];
            }
        }

        return null;
    }

    public FCollisionSound GetRandom()
    {
        // The integer Range excludes its upper bound, so every index can come up; the array needs
        // at least one entry.
        return sounds[UnityEngine.Random.Range(0, sounds.Length)];
    }
}
