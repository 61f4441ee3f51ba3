/*
 * One row of the darts score list. The three-argument overload also stores the color in wColor and
 * tints both texts; the two-argument overload leaves colors unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DartsPlayerLIne : MonoBehaviour {

	public Text playerNameDisp;
	public Text playerScoreDisp;
	public Color wColor;

	public void DisplayPlayer(string playerName, string score)
	{
		playerNameDisp.text = playerName;
		playerScoreDisp.text = score;
	}
	public void DisplayPlayer(string playerName, string score, Color color)
	{
		playerNameDisp.text = playerName;
		playerScoreDisp.text = score;

		wColor = color;

		playerNameDisp.color = wColor;
		playerScoreDisp.color = wColor;
	}
}
