/*
 * Starts the assigned playlist once at scene start, if one is set.
 */
using UnityEngine;



public class MenuMusicStarter : MonoBehaviour 
{
	public FGameModePlaylistManager playlistManager;
	
	void Start () 
	{
		if (playlistManager != null)
			playlistManager.Play();
	}
	
	void OnDisable()
	{
	}
}
