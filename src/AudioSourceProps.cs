/*
 * Bundles what one sound playback needs. The clip and pitch are read from the FSound once, at
 * construction, so later changes to that sound's fields do not reach these properties.
 */
using UnityEngine;

public struct AudioSourceProps {
    public FSound sound;
    public AudioClip clip;
    public float pitch;
    public Vector3 position;
    public FAudioLayer audioLayer;
    public float doppler;
    public float wVolume;
    /// <summary>
    /// wVolume defaults to 1 when the caller omits it.
    /// </summary>
    public AudioSourceProps(FSound sound, Vector3 position, FAudioLayer layer, float doppler, float wVolume = 1) {
        this.sound          = sound;
        this.clip           = sound.clip;
        this.pitch          = sound.pitch;
        this.position       = position;
        this.audioLayer     = layer;
        this.doppler        = doppler;
        this.wVolume        = wVolume;
    }
}
