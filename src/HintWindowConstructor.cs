/*
 * Serializable data for one hint: a title, body text and a sprite image.
 */
using UnityEngine;

using System;

[System.Serializable]
public class HintWindowConstructor
{
	public string 	title;
	public string	text;
	public Sprite	hintImage;
}
