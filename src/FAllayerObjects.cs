/*
 * Links an audio layer to what it controls, either an AudioSource or a superimposed track, along
 * with that layer's prototype, whose volume sets the target's volume. FAudioSource wraps one
 * AudioSource with a reference volume that a master volume scales.
 */
using UnityEngine;

[System.Serializable]
public class FAudioLayerObject {
    public string name;
    public FAudioLayer layer;
    public AudioSource source;
    public FAudioLayerPrototype prototype;
    public FGeneralSoundEmitter emitter;
    public FSuperImposeTrack imposeObj;

    public FAudioLayerObject() {

    }

    public FAudioLayerObject(FAudioLayer layer, AudioSource src) {
        this.layer = layer;
        this.source = src;
        this.prototype = FMainAudioController.GetLayerPrototype(layer);
        this.name = src.gameObject.name;
    }

    public FAudioLayerObject(FAudioLayer layer, FSuperImposeTrack track) {
        this.layer = layer;
        this.prototype = FMainAudioController.GetLayerPrototype(layer);
        this.imposeObj = track;
        this.name = track.gameObject.name;
    }
    public FAudioLayerObject(FAudioLayer layer, AudioSource src, FGeneralSoundEmitter emitter) {
        this.name = src.gameObject.name;
        this.layer = layer;
        this.source = src;
        this.prototype = FMainAudioController.GetLayerPrototype(layer);
        this.emitter = emitter;
    }

    /// <summary>
    /// Uses the given prototype instead of looking one up by layer.
    /// </summary>
    public FAudioLayerObject(FAudioLayer layer, AudioSource src, FAudioLayerPrototype prototype) {
        this.layer = layer;
        this.source = src;
        this.prototype = prototype;
        this.name = src.gameObject.name;
    }


    /// <summary>
    /// Writes the new volume onto the prototype and then applies it right away.
    /// </summary>
    public void SetVolume(float volume) {
        prototype.layerVolume = volume;
        UpdateVolume();
    }
    public void UpdateVolume() {
        // Objects with neither target are left alone.
        if(source == null && imposeObj == null)
            return;
        // Engine layers are never set here.
        if (layer == FAudioLayer.Engines || layer == FAudioLayer.AiEngines)
            return;
        // Superimposed tracks work out their own volumes, so the steps below are skipped.
        if(imposeObj != null) {
            imposeObj.UpdateVolumes();
            return;
        }

        // For example, a modValue of 0.5 with a layer volume of 0.8 gives 0.4.
        if (emitter != null) {
            source.volume = emitter.modValue * GetVolume();
        } else if (layer == FAudioLayer.Wind || layer == FAudioLayer.DirectWind) {
            source.volume = 0;
        } else {
            source.volume = GetVolume();
        }
    }

    public float GetVolume() {
        return prototype.GetVolume();
    }
}

[System.Serializable]
public class FAudioSource {
    public AudioSource source;
    public int id;
    public bool locked;
    public float refVolume;
    public FAudioSource() {
    }

    /// <summary>
    /// A missing source counts as unavailable, not as free.
    /// </summary>
    public bool isAvailable() { 
        if(source != null) {
            return !source.isPlaying;
        }
        return false;
    }
    public void SetMasterVolume(float vol) {
        if(source != null) {
            source.volume = refVolume * vol;
        }
    }

    /// <summary>
    /// Each call lowers refVolume by at most 0.5 per real second. The audible volume only follows
    /// when SetMasterVolume runs. Playback stops once the source volume is at or below 0.02.
    /// </summary>
    public void FadeOut() {
        if (source.volume > 0.02f) {
            refVolume = Mathf.MoveTowards(refVolume, 0, .5f * FMonoTools.realDeltaTime);
        } else {
            source.Stop();
        }

    }

}
