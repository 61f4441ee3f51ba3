/*
 * Serializable settings for one music track: resource name, looping, timing, fade speeds and
 * playlist-ending flag.
 */
using System;
using UnityEngine;

[Serializable]
public class FMusicTrack
{
	public string resource_name;
	public bool loop;
	public bool adv_time;
	public bool always_restart;
	public float elapsed_time;
	public float fade_out_speed;
	public float fade_in_speed;
	public bool once_played_playlist_ends;
}
