// The Main scene's audio and the sounds of the prefabs: the layer prototypes, the music player with the menu playlist,
// the GUI sounds the scripts play by name, the ogre's ambient sounds, each level's music (gameplay, then a success or
// fail track) and the knights' impact sounds by the material hit. What the scripts load by name (music, GUI and
// ambient sounds) is a blank placeholder under src/Resources/Music or src/Resources/Sounds.
using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The GUI sounds the scripts play by name; the power meter and the score counter loop and play one at a time.</summary>
        static readonly string[] guiSounds =
        {
            "GeneralClick", "HintClose", "Score", "Score2", "ChainFx1", "Harp", "Brave", "SpoonChange", "LaunchAbort", "HandHitFx",
            "Punch1", "Punch2", "SpiderHit", "DartLaunch1",
        };
        static readonly string[] singleGuiSounds = { "Meter", "CounterFX" };

        /// <summary>The audio objects: a layer prototype for each FAudioLayer at its index, the music player, the GUI sounds and
        /// the menu playlist (two tracks in turn).</summary>
        static FGameModePlaylistManager BuildAudio()
        {
            var audio = Add<FMainAudioController>("Audio", null);
            audio.layerPrototypes = Enum.GetValues(typeof(FAudioLayer)).Cast<FAudioLayer>().Select(l => new FAudioLayerPrototype(l)).ToArray();
            var music = Add<FMusicController>("Music", audio.transform, typeof(AudioSource));
            music.playlist = Playlist("");
            music.vinylFXSource = Add<AudioSource>("VinylFx", music.transform);
            var gui = Add<GuiSoundController>("GuiSounds", audio.transform);
            gui.audio_sources = Enumerable.Range(1, 4).Select(i => Add<AudioSource>("GuiSource" + i, gui.transform)).ToArray();
            gui.cliplist = guiSounds.Select(n => new FSound { name = n })
                .Concat(singleGuiSounds.Select(n => new FSound { name = n, loop = true, single_play_at_once = true })).ToArray();
            var menuMusic = Add<FGameModePlaylistManager>("MenuMusic", audio.transform);
            menuMusic.playlist = new[] { Playlist("Menu", Track("MenuTheme"), Track("MenuReprise")) };
            menuMusic.actualPlaylist = "Menu";
            menuMusic.musicController = music;
            return menuMusic;
        }
        static FPlaylist Playlist(string name, params FMusicTrack[] tracks)
        {
            return new FPlaylist { playlist_name = name, songs_played = new System.Collections.Generic.List<int>(), playlist_songs = tracks };
        }
        static FMusicTrack Track(string resource, bool loop = false, bool endsPlaylist = false)
        {
            return new FMusicTrack { resource_name = resource, loop = loop, once_played_playlist_ends = endsPlaylist };
        }

        /// <summary>A level's music: its gameplay track looping. A golf level starts it with the level, stops it while paused and
        /// ends it with the end playlist's success (0) or fail (1) track, played once; darts and toss start it with a game.</summary>
        static FGameModePlaylistManager LevelMusic(Transform level, string theme, bool golf)
        {
            var music = Add<FGameModePlaylistManager>("LevelMusic", level);
            music.playlist = new[] { Playlist("Gameplay", Track(theme, loop: true)), Playlist("End", Track("Success", endsPlaylist: true), Track("Fail", endsPlaylist: true)) };
            music.gameplay_playlist = music.actualPlaylist = "Gameplay";
            music.gameEndPlaylist = "End";
            music.playMusicAtStart = music.stopMusicAtEnd = music.stopOnPause = golf;
            return music;
        }

        /// <summary>The ogre's ambient sounds on a pool of two sources: its breath, kept loaded and looping, and a mumble 3 s
        /// after the last began, loaded when due.</summary>
        static void OgreSounds(FAmbientSoundController ambient)
        {
            ambient.audio_sources = new[] { ambient.GetComponent<AudioSource>(), Add<AudioSource>("OgreMumbles2", ambient.transform) }
                .Select(s => new FAudioSource { source = s }).ToArray();
            ambient.soundLibraries = new[]
            {
                new AmbientSoundLibrary
                {
                    soundLibrary = new[]
                    {
                        new FAmbientSound { name = "OgreBreath", loop = true, needsPermanentLoad = true, volume = 0.4f, audio_source = new FAudioSource() },
                        new FAmbientSound { name = "OgreMumble", mytime = 3f, volume = 0.8f, audio_source = new FAudioSource() },
                    },
                },
            };
            ambient.generalVolume = 1f;
        }

        /// <summary>What a golf level's knight can hit in flight, each a trigger its flying knight reports with its speed: a wooden
        /// crate, a glass window and a pond.</summary>
        static void Hittables(Transform level)
        {
            Zone<HittableObject>("Crate", level, new Vector3(-2f, 0.5f, 8f), 1f).type = HittableObjectType.Wood;
            Zone<HittableObject>("Window", level, new Vector3(3f, 2f, 26f), 1.5f).type = HittableObjectType.Glass;
            Zone<HittableObject>("Pond", level, new Vector3(-3f, 0f, 32f), 3f).type = HittableObjectType.Liquid;
        }

        /// <summary>The knight's impact sounds by the material hit (its id is the HittableObjectType): a soft clip up to
        /// 60% of the full impact (20 m/s), a hard one above.</summary>
        static void ImpactSounds(KnightSoundController knight)
        {
            FMaterialCollisionSound Material(HittableObjectType type, string soft, string hard)
            {
                FCollisionSound Sound(string clip, float from, float to)
                {
                    return new FCollisionSound { sound = new FSound { name = clip, clip = new AudioClip(clip, 0.5f) }, valueRange = new Vector2(from, to) };
                }
                return new FMaterialCollisionSound { materialType = (int)type, sounds = new[] { Sound(soft, 0f, 0.6f), Sound(hard, 0.6f, 1f) } };
            }
            knight.coll_snd = knight.gameObject.AddComponent<FCollisionSoundHandler>();
            knight.coll_snd.materialSounds = new[]
            {
                Material(HittableObjectType.Wood, "WoodKnock", "WoodCrash"), Material(HittableObjectType.Glass, "GlassClink", "GlassShatter"),
                Material(HittableObjectType.Liquid, "Plop", "Splash"),
            };
        }
    }
}
