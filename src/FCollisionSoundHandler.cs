/*
 * Turns collisions into material-specific impact sounds on the Effects layer. OnCollisionEnter
 * feeds Play only in independent mode, and Play can also be called from outside with a position,
 * impact speed and material id. Play rate-limits itself, maps the impact speed to a 0–1 intensity,
 * looks up the material's sound set and picks a sound by intensity or at random.
 */
using UnityEngine;

public class FCollisionSoundHandler : MonoBehaviour
{
    public FMaterialCollisionSound[] materialSounds;

    /// <summary>
    /// Earliest time another sound may play; shared by all materials.
    /// </summary>
    private float nextPlayTime;
    public bool randomSoundPickMode;
    public bool indipendentMode;
    public float intensity_mul = 10;
    public float minPlayInterval = 0.2f;
    public float maxCollisionMagnitude = 20;
   

    public void OnCollisionEnter(Collision other)
    {
        // When this is false, the owner is expected to call Play itself.
        if (!indipendentMode) return;

        HittableObject hit = other.collider.gameObject.GetComponent<HittableObject>();
        if(hit != null)
            Play(other.contacts[0].point,other.relativeVelocity.magnitude, (int)hit.type);
    }

    public void Play(Vector3 position, float collisionMag, int matId = 0)
    {
        if (Time.time < nextPlayTime) return;

        // Set before the material lookup, so a hit with no matching material or sound still uses
        // up the interval.
        nextPlayTime = Time.time + minPlayInterval;

        // For example magnitude 5 with a maximum of 20 gives 0.25, and magnitude 30 is clamped to
        // 1.
        float intensity = Mathf.Clamp(collisionMag / maxCollisionMagnitude, 0f, 1f);

        FMaterialCollisionSound mat = GetMaterial(matId);
        if (mat != null)
        {
            FCollisionSound collisionSound = null;
            if (!randomSoundPickMode)
            {
                collisionSound = mat.GetFromIntensity(intensity);
            }
            else
            {
                collisionSound = mat.GetRandom();
            }

            if (collisionSound != null)
            {
                FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(collisionSound.sound,position,FAudioLayer.Effects,0f,intensity));
            }
        }
    }

    /// <summary>
    /// Returns the first entry whose materialType equals the id, or null if none matches or the
    /// array is null.
    /// </summary>
    public FMaterialCollisionSound GetMaterial(int id)
    {
        if (materialSounds != null)
        {
            for (int i = 0; i < materialSounds.Length; i++)
            {
                if (materialSounds[i].materialType == id)
                {
                    return materialSounds[i];
                }
            }
        }

        return null;
    }
}
