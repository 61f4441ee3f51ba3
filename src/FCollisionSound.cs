/*
 * Decides whether a collision sound applies to an impact intensity, and maps that intensity to a
 * playback volume within set bounds.
 */
using UnityEngine;


[System.Serializable]
public class FCollisionSound {
    public FSound sound;
    public Vector2 valueRange = new Vector2(0, 1);
    public float minVol = 0.1f;
    public float maxVol = 1f;
    public FCollisionSound() {
    }
    public bool IsInRange(float intensity) {
        // The lower bound is exclusive and the upper bound inclusive. With the default range, an
        // intensity of 0 does not match and 1 does.
        if (intensity >valueRange.x && intensity <= valueRange.y) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Example with min 0.1 and max 1: intensity 0.5 gives 0.4/0.9 + 0.1 ≈ 0.54, clamped to [0.1, 1].
    /// Exactly 0 returns silence.
    /// </summary>
    public float GetVol(float intensity) {
        float dif = maxVol - minVol;
        float volRange = (intensity - minVol) / dif;
        // A small nonzero intensity still plays at minVol. For example, 0.05 gives about 0.044,
        // which is clamped up to 0.1.
        if (intensity != 0) {
            return Mathf.Clamp( volRange + minVol, minVol, maxVol);
        } else {
            return 0f;
        }
    }
}
