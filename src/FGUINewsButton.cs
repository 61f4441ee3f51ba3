/*
 * One news tile. SetNews hides the image, shows the loading indicator and starts a coroutine. The
 * coroutine loads the picture from the cached local path when there is one, otherwise from the
 * remote URL, and caches it through SaveImage. Clicking opens the news link if one is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FGUINewsButton : MonoBehaviour {


	public FNews actualnews;
	public RawImage image;
	public GameObject loadingGUI;

	public void SetNews(FNews news)
	{
		actualnews = news;
		if (loadingGUI) {
			loadingGUI.SetActive(true);
		}
		StartCoroutine (LoadImage ());
		image.gameObject.SetActive (false);
	}

	IEnumerator LoadImage()
	{
		string imagePath = string.Empty;
		bool hasToSave = false;
		if (!string.IsNullOrEmpty(actualnews.localImagePath)) {
			imagePath = "file://" + actualnews.localImagePath;
		}
		else{
			imagePath = actualnews.imageUrl;
			hasToSave = true;
		}

		WWW www = new WWW (imagePath);
		// Polls once per frame until the request finishes.
		while(!www.isDone)
		{
			yield return null;
		}
		
		// A failed request still gives a placeholder texture, so its error decides.
		Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
		www.Dispose();
		
		if (texture != null) {
			if(hasToSave)
				actualnews.SaveImage(texture);
			image.texture = texture;

		}
		else{
			Debug.LogError("Could Not Load News Image at path " + imagePath);
		}
		if (loadingGUI) {
			loadingGUI.SetActive(false);
		}
		// The image is shown even after a failure, keeping whatever texture it already had.
		image.gameObject.SetActive (true);
	}

	public void NewsClicked()
	{
		if(!string.IsNullOrEmpty(actualnews.externalUrl))
		{
			Application.OpenURL(actualnews.externalUrl);
		}
	}
	
}
