/*
 * Holds one audio layer's volume as the product of a base, a user-set layer volume and a
 * script-set factor, with the layer volume persisted in PlayerPrefs under "LYS_" plus the layer
 * name.
 */
using System;
using UnityEngine;

[Serializable]
public class FAudioLayerPrototype {

    public FAudioLayer layer;
    
    public float layerVolume = 1;
    public float baseVolume = 1;
    public float scriptableVolume = 1;

    /// <summary>
    /// Value that ToggleZeroMode restores; it is 1 in both constructors, and SetScriptableVolume
    /// does not change it.
    /// </summary>
    private float startScriptableVolume = 1;

    
    public FAudioLayerPrototype()
    {
        
		layerVolume = 1;
        baseVolume = 1;

        scriptableVolume = 1;
        startScriptableVolume = scriptableVolume;
    }

    public FAudioLayerPrototype(FAudioLayer aLayer)
    {
        layer = aLayer;
    }
	
	
	public void Setup()
	{

    }

    public void Load()
    {
        // Without a saved key the current layerVolume stays, which is 1 unless it was set
        // otherwise.
        if (PlayerPrefs.HasKey("LYS_"+layer.ToString()))
            layerVolume = PlayerPrefs.GetFloat("LYS_" + layer.ToString());
    }

    public void Save()
    {
        PlayerPrefs.SetFloat("LYS_" + layer.ToString(), layerVolume); 
    }
    
    public float GetVolume()
    {
        // For example base 1, layer 0.8, scriptable 0.5 gives 0.4; any factor at 0 silences the
        // layer.
        return baseVolume * layerVolume * scriptableVolume;
    }
    
    public void ToggleZeroMode(bool status)
    {
        // Turning zero mode off restores 1, not a value set earlier through SetScriptableVolume.
        if (status)
            scriptableVolume = 0;
        else
            scriptableVolume = startScriptableVolume;
    }

    public void SetScriptableVolume(float volume)
    {
        scriptableVolume = volume;
    }
}
