/*
 * News list. Each show destroys the previous tiles and clones the prototype once per entry in the
 * shared news list. It then hides the prototype and saves the news data.
 */
using UnityEngine;

public class FGUINewsPanel : FUGUIBasePanel {



	public FGUINewsButton buttonPrototype;
	public FGUINewsButton[] actualButtons;

	public Transform scrollPanel;
	

	public override void ShowPanel ()
	{
		base.ShowPanel ();

		if(actualButtons!=null)
		{
			for(int i=0;i<actualButtons.Length;i++)
			{
				Destroy(actualButtons[i].gameObject);
			}
		}
		// An empty news list leaves an empty array and no tiles.
		actualButtons = new FGUINewsButton[FGameDB.sharedDB.newsList.Count];

		for(int i=0;i<actualButtons.Length;i++)
		{
			actualButtons[i] = ((GameObject)GameObject.Instantiate (buttonPrototype.gameObject)).GetComponent<FGUINewsButton>();
			// Activated explicitly because clones copy the prototype's active state, and the
			// prototype is hidden after the first show.
			actualButtons[i].gameObject.SetActive(true);
			actualButtons[i].transform.SetParent(scrollPanel);
			actualButtons[i].transform.localPosition = Vector3.zero;
			actualButtons[i].transform.localScale = Vector3.one;

			actualButtons[i].SetNews(FGameDB.sharedDB.newsList[i]);
		}
		buttonPrototype.gameObject.SetActive (false);
		FGameDB.sharedDB.SaveNews ();
	}
}
