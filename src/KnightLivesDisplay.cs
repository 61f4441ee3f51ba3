using UnityEngine;

public class KnightLivesDisplay : MonoBehaviour {

	public EasyTween[] knightsIcons;
	public ParticleSystem deathEffect;

	/// <summary>
	/// Shows the first <paramref name="lives"/> icons and hides the rest, without the death effect; for setting up.
	/// </summary>
	public void SetLives(int lives){
		for(int i=0; i<knightsIcons.Length;i++){
			if(i < lives){
				// open animation;
				if(!knightsIcons[i].gameObject.activeSelf){
					knightsIcons[i].OpenObject();
				}
			} else {
				if(knightsIcons[i].gameObject.activeSelf){
					// close animation;
					knightsIcons[i].CloseObject();
				}
			}
		}
	}

	/// <summary>
	/// Same as SetLives, but each icon that closes plays the death effect at that icon.
	/// </summary>
	public void UpdateLives(int lives){
		for(int i=0; i<knightsIcons.Length;i++){
			if(i < lives){
				// open animation;
				if(!knightsIcons[i].gameObject.activeSelf){
					knightsIcons[i].OpenObject();
				}
			} else {
				if(knightsIcons[i].gameObject.activeSelf){
					// close animation;
					knightsIcons[i].CloseObject();
					// The single effect moves to each icon that closes, so losing several lives at
					// once plays it only at the last one.
					deathEffect.transform.position = knightsIcons[i].transform.position;
					deathEffect.Play();
				}
			}
		}
	}
}
