/*
 * Maps game-mode events onto named playlists of the base playlist manager and the shared music
 * controller. Start plays the gameplay playlist after clearing the end playlist's finished flag,
 * and success, failure, cinematic, interlude and boss events stop the music and play a fixed track
 * index from a named playlist. Pausing stops or resumes music when the base allows it.
 */
using UnityEngine;


public class FGameModePlaylistManager : FPlaylistManager 
{
    public bool playMusicAtStart;
    public bool stopMusicAtEnd;
    public bool resetPlaylistOnRetry;

    public string gameplay_playlist;
    public string gameEndPlaylist;
    public string cinematicPlaylist;
    public string interludePlaylist;

    
    public void  GameModeStart()
    {
        // Clears the finished flag so the end tracks can play again in a new round.
        ResetPlaylist(gameEndPlaylist);

        if(playMusicAtStart)
        Play(gameplay_playlist);
    }
    
    public void PreGameModeStart()
    {
        Play(gameplay_playlist);
    }

    public void GameModeEnd()
    {
        // Does nothing unless stopMusicAtEnd is set; the same flag also gates the success and
        // failure tracks.
        if(stopMusicAtEnd)
        musicController.StopMusic();
    }

    public void GameModeSuccess()
    {
        if(stopMusicAtEnd)
        {
            musicController.StopMusic();            
            // The success track is index 0 of the end playlist; failure uses index 1.
            PlaySingleTrack(gameEndPlaylist, 0);
        }
    }

    public void GameModeFailed()
    {
        if(stopMusicAtEnd)
        {
            musicController.StopMusic();
            PlaySingleTrack(gameEndPlaylist, 1);
        }
    }

    public void CinematicStart()
    {
        PlaySingleTrack(cinematicPlaylist, 0);
    }

    public void FadeOut()
    {
        StartCoroutine(musicController.FadeOut());
    }

    public void Interlude()
    {
        musicController.StopMusic();
        // Interlude and Boss share one playlist: track 0 for the interlude, track 1 for the boss.
        PlaySingleTrack(interludePlaylist,0);
    }

    public void Boss()
    {
        musicController.StopMusic();
        PlaySingleTrack(interludePlaylist, 1);
    }

    public override void GamePaused(bool status)
    {
        gamePaused = status;
        // Only the pause flag is recorded when stopOnPause is off; the music is left alone.
        if (!stopOnPause) return;

        if (status)
        {
            Stop();
        }
        else
        {
            // Resume only when music would be running, either started automatically or playing at
            // the time of the pause.
            if (!playMusicAtStart && !was_playing)
                return;

            // The set playlist plays on from where Stop left it (Play would ask for it by name, which does nothing).
            musicController.PlayMusic();
        }
    }



    public override void Awake()
    {
        // Looked up in the scene when not set in the inspector, before the base Awake runs.
        if (musicController == null)
            musicController = GameObject.FindObjectOfType<FMusicController>();

        base.Awake();
    }

    public void ResetPlaylist(string name)
    {
        // Clears finished on every playlist with this name, not only the first.
        for (int i = 0; i < playlist.Length; i++)
        {
            if (playlist[i].playlist_name == name)
                playlist[i].finished = false;
        }
    }

}
