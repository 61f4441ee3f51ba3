using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the darts results: a name and a score in the same colour.
/// </summary>
public class DartsPlayerLIne : MonoBehaviour {

	public Text playerNameDisp;
	public Text playerScoreDisp;
	public Color wColor;

	public void DisplayPlayer(string nm, string sc)
	{
		playerNameDisp.text = nm;
		playerScoreDisp.text = sc;
	}
	/// <summary>
	/// The colour is stored in wColor and applied to both texts.
	/// </summary>
	public void DisplayPlayer(string nm, string sc, Color cl)
	{
		playerNameDisp.text = nm;
		playerScoreDisp.text = sc;

		wColor = cl;

		playerNameDisp.color = wColor;
		playerScoreDisp.color = wColor;
	}
}
