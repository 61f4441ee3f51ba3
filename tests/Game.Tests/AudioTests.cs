/*
 * Drives the game's audio through the engine host. The job tests boot the Main scene and click
 * through menus with Do command strings, reading the Screen text. The rule tests set controller
 * fields directly and call the audio API. Playing scans every live object for an AudioSource that
 * is playing a clip of the given name, and WaitFor steps the host in 0.1 s frames until such a
 * source appears. Assertions then check which source is sounding and at what volume.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 11 through the host's Main scene and level prefabs, then the rules it rests on.</summary>
    public class AudioTests : TestBase
    {
        /// <summary>
        /// The music controller's singleton source; tests read its volume, time and isPlaying after
        /// stepping the host.
        /// </summary>
        static AudioSource Music { get { return FMusicController.instance.audio_source; } }
        /// <summary>
        /// Strips the "(Clone)" suffix that Instantiate gives copies, so the name matches the plain
        /// knight names the enter commands take, such as Galahad.
        /// </summary>
        static string KnightName { get { return MainController.actualKnight.name.Replace("(Clone)", ""); } }

        /// <summary>The source playing a clip of that name, if any.</summary>
        static AudioSource Playing(string clip)
        {
            // Null when nothing matches; if several sources play the same clip, the first in
            // AllObjects order is returned.
            return EngineHost.AllObjects().Select(g => g.GetComponent<AudioSource>()).FirstOrDefault(a => a != null && a.isPlaying && a.clip != null && a.clip.name == clip);
        }
        /// <summary>Runs frames until a clip of that name plays (at most S seconds) and returns its source.</summary>
        static AudioSource WaitFor(string clip, float seconds = 6f)
        {
            // The check comes before each step, so a clip that is already playing returns at once;
            // otherwise the default 6 s allows about 60 steps of 0.1 s.
            for (float t = 0f; t < seconds && Playing(clip) == null; t += 0.1f) EngineHost.Run(0.1f);
            // Checked again after the loop, so a null result means the time ran out; callers
            // assert on it or use it directly.
            return Playing(clip);
        }
        /// <summary>
        /// Boots, closes the opening panel, starts a new golf game, waits out the level load and
        /// dismisses its hint.
        /// </summary>
        static void NewGolfSession() { Boot(); Do("click Close", "click Golf", "click Load", "click New", "wait 3", "click CloseHint", "wait 1"); }
        /// <summary>
        /// Holds Launch for a second, releases it, then lets the knight fly for a second.
        /// </summary>
        static void Launch() { Do("down Launch", "wait 1", "up Launch", "wait 1"); }

        // ---- jobs ----

        [Fact]
        public void TheMenuPlaylistPlaysAtBootTrackAfterTrack()
        {
            Boot();
            // The Screen line reads "Music: <track>, volume <v>", or ", stopped" while paused.
            Assert.Contains("Music: MenuTheme, volume 1", Screen);
            // MenuReprise follows MenuTheme, and the list then starts over at MenuTheme, so the
            // menu playlist loops.
            Assert.NotNull(WaitFor("MenuReprise"));
            Assert.NotNull(WaitFor("MenuTheme"));
        }

        [Fact]
        public void TheMusicAndMainVolumeSettingsSetWhatTheMusicIsHeardAt()
        {
            Boot();
            Do("click Close", "click Settings", "set MusicVolume 0.4");
            Assert.Equal(0.4f, Music.volume, 3);
            Do("set MainVolume 0.5");
            // MainVolume leaves the source alone: the screen shows the heard level 0.4 × 0.5 =
            // 0.2, while the next track's source still gets the music setting of 0.4.
            Assert.Contains("Music: MenuTheme, volume 0.2", Screen);
            Assert.Equal(0.4f, WaitFor("MenuReprise").volume, 3);
        }

        [Fact]
        public void ALevelStartsItsGameplayTrackAndTheSuccessOrFailTrackEndsIt()
        {
            NewGolfSession();
            Assert.Contains("Music: GolfTheme, volume 1", Screen);
            Launch();
            Do("enter Finish " + KnightName);
            Assert.NotNull(WaitFor("Success"));
            // Four seconds after Success starts, the music has stopped and the playlist reports
            // finished, so the result track does not loop.
            Do("wait 4");
            Assert.False(Music.isPlaying);
            Assert.True(FMusicController.instance.playlist.finished);

            // Next loads the following level, which starts GolfTheme again.
            Do("wait 1", "click Next", "wait 3", "click CloseHint");
            Assert.Contains("Music: GolfTheme", Screen);
            // Each knight lands on the floor in turn, four seconds apart; after the third, the
            // level fails and Fail plays.
            Do("enter Floor Galahad", "wait 4", "enter Floor Percival", "wait 4", "enter Floor Lancelot");
            Assert.NotNull(WaitFor("Fail"));
        }

        [Fact]
        public void PausingStopsAndResumesTheMusicWhereTheLevelsStopOnPauseSaysSo()
        {
            NewGolfSession();
            // The track position just before pausing.
            float at = Music.time;
            Do("click Pause");
            Assert.Contains("Music: GolfTheme, stopped", Screen);
            Do("click Resume", "wait 0.2");
            Assert.True(Music.isPlaying);
            // The elapsed position is taken modulo 3 s, so a wrap back to the start still passes:
            // a pause at 2.9 and a later time of 0.1 give (0.1 − 2.9 + 3) % 3 = 0.2.
            Assert.InRange((Music.time - at + 3f) % 3f, 0f, 0.5f);

            // Leaves the golf level through the pause menu and opens the first darts level.
            Do("click Pause", "click Menu", "click Darts", "click Level1", "click Play", "click OnePlayer", "wait 1");
            // Pauses from code rather than through a button; after one step the screen still shows
            // DartsTheme at volume 1 rather than stopped.
            GameController.TogglePause(true);
            EngineHost.Step();
            Assert.Contains("Music: DartsTheme, volume 1", Screen);
        }

        [Fact]
        public void AClickPlaysItsClipOnAFreeGuiSourceAtTheGuiLayerVolume()
        {
            Boot();
            // Set before the click, so the click sound starts at the new GUI level.
            FMainAudioController.SetVolume(FAudioLayer.GUI, 0.7f);
            Do("click Close");
            // There is no wait here: the click's sound is already playing in the frame of the
            // click.
            AudioSource click = Playing("GeneralClick");
            // The click plays on one of the GUI controller's pooled sources.
            Assert.Contains(click, GuiSoundController._instance.audio_sources);
            Assert.Equal(0.7f, click.volume, 3);
        }

        [Fact]
        public void APanelPlaysItsShowSoundOnOpeningAndItsHideSoundOnClosing()
        {
            Boot();
            // The settings panel's show and hide sounds are set to two known clips, so each can be
            // found by name.
            MenuGUIController.instance.settingsPanel.guiSoundName = "Harp";
            MenuGUIController.instance.settingsPanel.guiSoundName_hide = "HintClose";
            Do("click Close", "click Settings");
            Assert.NotNull(Playing("Harp"));
            // Opening the panel plays only the show sound.
            Assert.Null(Playing("HintClose"));
            Do("click Back");
            Assert.NotNull(Playing("HintClose"));
        }

        [Fact]
        public void TheOgresAmbientSoundsPlayOnTheirPooledSources()
        {
            Boot();
            // The ogre's pool of FAudioSource wrappers; .source is the AudioSource that each one
            // wraps.
            FAudioSource[] pool = Object.FindObjectOfType<OgreTalkController>().ogreRandomSounds.audio_sources;
            AudioSource breath = Playing("OgreBreath");
            // Right after boot, the breath is already on the first pooled source, looping at 0.4;
            // the mumble later starts on the second source.
            Assert.Same(pool[0].source, breath);
            Assert.True(breath.loop);
            Assert.Equal(0.4f, breath.volume, 3);
            Assert.Same(pool[1].source, WaitFor("OgreMumble"));
        }

        [Fact]
        public void AFlyingKnightHittingWoodGlassOrLiquidPlaysThatMaterialsClipAtTheImpactsVolume()
        {
            NewGolfSession();
            Launch();
            // A one-second hold on Launch leaves the knight moving at speed 10.
            Assert.Equal(10f, MainController.actualKnight.thisRigidbody.velocity.magnitude, 1);
            foreach (var (target, clip) in new[] { ("Crate", "WoodKnock"), ("Window", "GlassClink"), ("Pond", "Plop") })
            {
                // The knight enters each target in turn, and that material's clip must sound at
                // 0.5; the knight then leaves the target and 1.1 s pass before the next one.
                Do("enter " + target + " " + KnightName);
                Assert.Equal(0.5f, Playing(clip).volume, 2);
                Do("exit " + target + " " + KnightName, "wait 1.1");
            }
        }

        // ---- rules ----

        [Fact]
        public void ALayersVolumeIsBaseTimesLayerTimesScriptableOnEverySourceOfTheLayer()
        {
            Boot();
            FAudioLayerPrototype gui = FMainAudioController.GetLayerPrototype(FAudioLayer.GUI);
            gui.baseVolume = 0.5f;
            gui.SetScriptableVolume(0.8f);
            FMainAudioController.SetVolume(FAudioLayer.GUI, 0.5f);
            // 0.5 base × 0.5 layer × 0.8 scriptable = 0.2 on every GUI source.
            Assert.All(GuiSoundController._instance.audio_sources, s => Assert.Equal(0.2f, s.volume, 3));
            // Turning the layer off puts every GUI source at 0, whatever those factors are.
            FMainAudioController.ToggleLayer(FAudioLayer.GUI, false);
            Assert.All(GuiSoundController._instance.audio_sources, s => Assert.Equal(0f, s.volume));

            // Prototypes in another order than the layers' numbers: setting one layer leaves the others.
            FAudioLayerPrototype[] prototypes = FMainAudioController.sharedController.layerPrototypes;
            (prototypes[0], prototypes[1]) = (prototypes[1], prototypes[0]);
            float second = prototypes[0].layerVolume;
            // SetVolume finds the prototype by its layer, not by its array index: after the swap
            // only prototypes[1] takes 0.3, and prototypes[0] keeps the volume read before the
            // call.
            FMainAudioController.SetVolume(prototypes[1].layer, 0.3f);
            Assert.Equal((0.3f, second), (prototypes[1].layerVolume, prototypes[0].layerVolume));
        }

        [Fact]
        public void ATrackThatFailsToLoadLeavesTheMusicFreeAndAFadeInEndsAtItsVolume()
        {
            Boot();
            // The second track fades in, and the first names a resource that cannot be loaded.
            FMusicController.instance.playlist.playlist_songs[1].fade_in_speed = 5f;
            FMusicController.instance.playlist.playlist_songs[0].resource_name = "Missing";
            // The unloadable first track is skipped, and MenuReprise plays.
            Assert.NotNull(WaitFor("MenuReprise"));
            // The music volume is changed 1.5 s into the fading track; half a second later the
            // source sits at the new setting of 0.4.
            Do("click Close", "click Settings", "wait 1.5", "set MusicVolume 0.4", "wait 0.5");
            Assert.Equal(0.4f, Music.volume, 3);
            // The failed load left the music free, so the golf level still switches it to
            // GolfTheme.
            Do("wait 2", "click Back", "click Golf", "click Load", "click New", "wait 3");
            Assert.Contains("Music: GolfTheme", Screen);
        }

        [Fact]
        public void AClipPlayedAtAPositionLastsItsLengthAtItsPitch()
        {
            Boot();
            // A 1 s clip whose random pitch is pinned at 0.5 (min equals max), so it lasts 2 s: it
            // is still playing at 1.5 s, and its object is gone by 2.1 s.
            var sound = new FSound { name = "Boing", clip = new AudioClip("Boing", 1f), needs_random_pitch = true, minpitch = 0.5f, maxpitch = 0.5f };
            FMainAudioController.PlayClipAtPositionWithCustomProperties(new AudioSourceProps(sound, Vector3.zero, FAudioLayer.Effects, 0f));
            Do("wait 1.5");
            Assert.NotNull(Playing("Boing"));
            Do("wait 0.6");
            // The sound is more than stopped: no object is left holding a source with the Boing
            // clip.
            Assert.DoesNotContain(EngineHost.AllObjects(), g => g.GetComponent<AudioSource>()?.clip?.name == "Boing");
        }

        [Fact]
        public void APlayOncePlaylistStopsAfterItsLastTrack()
        {
            Boot();
            // Makes the menu playlist stop after its last track instead of starting over.
            FMusicController.instance.playlist.plays_once = true;
            Assert.NotNull(WaitFor("MenuReprise"));
            Do("wait 4");
            Assert.False(Music.isPlaying);
            Assert.True(FMusicController.instance.playlist.finished);
            // songs_played holds the indices of the tracks played, in the order they played.
            Assert.Equal(new[] { 0, 1 }, FMusicController.instance.playlist.songs_played);
        }

        [Fact]
        public void ASinglePlayGuiSoundPlaysOnceAtATimeUntilItIsReleased()
        {
            Boot();
            FSound meter = GuiSoundController._instance.cliplist.First(s => s.name == "Meter");
            // A free sound gives an id of 0 or more; -1 means this single-play sound is already
            // sounding.
            int id = GuiSoundController.PlayClip("Meter");
            Assert.True(id >= 0);
            Assert.Equal(-1, GuiSoundController.PlayClip("Meter"));
            // Stopping with that id releases the sound and drops refCount to 0, after which it can
            // play again.
            GuiSoundController.StopClip("Meter", id);
            Assert.Equal(0, meter.refCount);
            Assert.True(GuiSoundController.PlayClip("Meter") >= 0);
        }

        [Theory]
        [InlineData(16f, "GlassShatter", 0.8f)]
        [InlineData(40f, "GlassShatter", 1f)]
        public void TheImpactsIntensityPicksTheMaterialsClipAndItsVolume(float speed, string clip, float volume)
        {
            Boot();
            // The knight prefab as loaded, not instantiated; Hit is called on its sound controller
            // directly with a material and a speed.
            var knight = ((GameObject)Resources.Load("Knights/Galahad")).GetComponentInChildren<KnightSoundController>();
            knight.Hit(HittableObjectType.Glass, speed);
            Assert.Equal(volume, Playing(clip).volume, 3);
        }

        [Fact]
        public void AnEmitterLoadsItsSoundByNameAndDropsItAfterPlaying()
        {
            Boot();
            var emitter = new GameObject("Emitter", typeof(AudioSource), typeof(FGeneralSoundEmitter)).GetComponent<FGeneralSoundEmitter>();
            // needs_load makes Play load the clip named by sound_name; 0.3 s later the clip has
            // been unloaded, leaving the source's clip null.
            emitter.needs_load = true;
            emitter.sound_name = "Harp";
            emitter.Play();
            Assert.Same(Playing("Harp"), emitter.audioSource);
            Do("wait 0.3");
            Assert.Null(emitter.audioSource.clip);

            // A random delay (1 to 2 s here) counts in the unload: the clip stays until its delayed play is over.
            emitter.needs_random_play = true;
            // The clip is checked at 0.5 s, inside the shortest delay, and at 2.5 s, after the
            // longest.
            emitter.max_play_time = 2f;
            emitter.Play();
            Do("wait 0.5");
            Assert.NotNull(emitter.audioSource.clip);
            Do("wait 2");
            Assert.Null(emitter.audioSource.clip);
        }
    }
}
