/*
 * Pulses the shader global colour _FGlobalHighlight between two colours every frame, so every
 * material reading that property shares one synchronised highlight.
 */
using UnityEngine;

public class FGlobalHighlightController : MonoBehaviour 
{
	private const string k_FGlobalHighlightPropertyName = "_FGlobalHighlight";
	private int _FGlobalHighlightID;
	
	public Color highlightColorLow = Color.black;
	public Color highlightColorHigh = new Color(0.4f,0.4f,0,1);
	public float timeMultiplier = 1;
	
	void Start () 
	{
		_FGlobalHighlightID = Shader.PropertyToID(k_FGlobalHighlightPropertyName);
	}
	
	/// <summary>
	/// With timeMultiplier 1, PingPong goes 0 to 1 and back over two seconds of scaled time.
	/// </summary>
	void Update () 
	{
		// Ping-pongs the global highlight color between the low and high colors.
		Shader.SetGlobalColor(_FGlobalHighlightID,Color.Lerp(highlightColorLow,highlightColorHigh,Mathf.PingPong(Time.time*timeMultiplier, 1.0f)));
	}
}
