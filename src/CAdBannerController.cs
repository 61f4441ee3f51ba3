/*
 * Shows a randomly chosen banner image loaded from Resources on a button and opens that banner's
 * link when pressed. Awake replaces cAds with cAds_android, so only the Android list is used.
 * ToggleCAd(true) picks a banner and loads its texture before showing the button; ToggleCAd(false)
 * only hides the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CAdBannerController : MonoBehaviour
{
	[Serializable]
	public class CAdBanner
	{
		public string imageResource;
		public string wantedLink;
	}
	
	public CAdBanner[] cAds;
	public CAdBanner[] cAds_android;
	
	public CAdBanner currentCAd;
	public Button cAdButton;
	public RawImage cAdImage_display;
	
	public void Awake() {
		
		cAds = cAds_android;
	}
	        
	public void BannerPressed()
	{

		if(currentCAd != null)
		{			
			Application.OpenURL(currentCAd.wantedLink);
		}
	}
	
	public void ToggleCAd(bool show)
	{
		if(!cAdButton || !cAdImage_display) return;
		
		if(show)
		{
			SelectCurrentAd();
			
			if(cAdImage_display.texture != null)
			{
				cAdImage_display.texture = null;	
			}
			
			cAdImage_display.texture = (Texture2D)Resources.Load(currentCAd.imageResource);
		}
		
		if(cAdButton != null)
		{
			cAdButton.gameObject.SetActive(show);
		}
	}
	
	
	
	private void SelectCurrentAd()
	{
		// The int overload of Random.Range excludes its upper bound, so every index is in range.
		// cAds must hold at least one entry.
		currentCAd = cAds[UnityEngine.Random.Range(0,cAds.Length)];
	}
}
