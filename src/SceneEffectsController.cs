/*
 * Holds the scene's shared particle effects behind a static instance. The last instance to wake is
 * the one exposed, and it is cleared only by itself.
 */
using UnityEngine;

public class SceneEffectsController : MonoBehaviour
{
	public static SceneEffectsController instance;
	public ParticleSystem deathEffect_1;
	public ParticleSystem dartDeathEffect_1;
	public ParticleSystem onFireEffect;
	public ParticleSystem waterSplash;
    public ParticleSystem waterStaySplash;
    public ParticleSystem soupSplash;
    public ParticleSystem soupStaySplash;

	public void Awake()
	{
		instance = this;
	}
	
	public void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
}
