/*
 * Serializable playlist settings and playback state, with a picker that draws random track indices
 * not yet in songs_played.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class FPlaylist
{
	public bool ignore_daytime = true;
	public string playlist_name;
	public bool plays_once;
	public bool randomize_order;
	public bool ignore_last_played_track;
	public float wait_time;
	public float wait_time_elapsed;
	public FMusicTrack[] playlist_songs;
	public int last_played_track;
	public bool started;
	public bool finished;

	/// <summary>
	/// List to be used when randomizing
	/// </summary>
	public List<int> songs_played;

	public int custom_rnd;

    /// <summary>
	/// Custom Random
	/// Returns -1 if playlist ended
	/// </summary>
	public int CustomRandomer2()
	{
		// Once songs_played covers the track count, a plays_once playlist is marked finished; a
		// finished playlist returns -1, otherwise the history clears for a new round.
		if (this.songs_played.Count >= this.playlist_songs.Length && !this.ignore_last_played_track)
		{
			if (this.plays_once)
			{
				this.finished = true;
				this.started = false;
			}
			if (!this.finished)
			{
				this.songs_played.Clear();
			}
			else
			{
				return -1;
			}
		}
		if (this.ignore_last_played_track)
		{
			// Clearing here on every call means any index, including the previous one, can be
			// drawn.
			this.songs_played.Clear();
		}
		this.custom_rnd = UnityEngine.Random.Range(0, this.playlist_songs.Length);
		// Redraws until the index is absent from songs_played; e.g. with 3 tracks and {0,2}
		// played, only 1 is accepted.
		while (this.songs_played.Contains(this.custom_rnd))
		{
			this.custom_rnd = UnityEngine.Random.Range(0, this.playlist_songs.Length);
		}
		return this.custom_rnd;
	}
}
