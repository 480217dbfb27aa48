/*
 * Drives help & options through GameHarness with typed pad key names, then checks both the text
 * the harness reports as shown and the game's internal state, which it reads through reflection
 * where the state is private. Each test builds its own harness and goes from the main menu into
 * help & options with ToOptionsEntry. Volume tests compare the slider text with the audio
 * categories, MediaPlayer and the menu sound field. Stereo tests compare it with the static
 * Settings and the scene's stereo effect. xUnit creates a new class instance for each test, so
 * Dispose runs after every test and puts the shared static stereo settings back.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using AvatarKarateGame;
using AvatarKarateMenu;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using UtilityLib;
using Xunit;

namespace AvatarKarate.Tests
{
    /// <summary>
    /// Help & options from the main menu (or the pause menu): the information screens, the volumes and the anaglyph
    /// stereo settings, driven by typed pad input.
    /// </summary>
    public class OptionsTests : System.IDisposable
    {
        /// <summary>From the main menu to help & options, then selects its entry at the given place.</summary>
        static void ToOptionsEntry(GameHarness harness, int entry)
        {
            // Three Downs from the top of the main menu reach help & options. RunUntil then waits
            // for its screen, recognised by the Anaglyph Stereo entry, so the next keys reach the
            // new menu rather than the old one.
            harness.Type("Down", "Down", "Down", "A");
            Assert.True(harness.RunUntil(() => harness.Shows("Anaglyph Stereo")), "help & options shows");
            // The entry number becomes that many Downs followed by A. Entry 0 just presses A on
            // the first item; entry 2 types Down, Down, A and opens the volume screen.
            harness.Type(Enumerable.Repeat("Down", entry).Concat(new[] { "A" }).ToArray());
        }

        /// <summary>
        /// Accepts either an instance or a Type. For a Type, the field is looked up on that type
        /// itself and read with a null target, as a static. For an instance, it is looked up on the
        /// object's runtime type. GetField returns null for an unknown name, so a wrong name
        /// surfaces as a NullReferenceException.
        /// </summary>
        static object Field(object owner, string name)
        {
            System.Type type = owner as System.Type ?? owner.GetType();
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(owner is System.Type ? null : owner);
        }

        static float CategoryVolume(string field)
        {
            // The named static field of SoundSystem holds an AudioCategory. Its Volume property is
            // reached with non-public instance binding and unboxed to float.
            return (float)typeof(AudioCategory).GetProperty("Volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field(typeof(SoundSystem), field));
        }

        static float MenuSoundVolume()
        {
            // MenuSoundSystem is resolved by name from the assembly that holds GlobalSettings, and
            // its static soundFXVolume field is read.
            return (float)Field(typeof(GlobalSettings).Assembly.GetType("AvatarKarateMenu.MenuSoundSystem"), "soundFXVolume");
        }

        /// <summary>The stereo settings are static: back to their defaults for the next test.</summary>
        public void Dispose()
        {
            Settings.WithStereo3D = false;
            Settings.GlassType = Stereo3DGlassTypeEnum.RedCyan;
            Settings.EyeDistance = Stereo3EyeDistanceEnum.Medium;
            // Bloom is restored as well, because the screen-size test turns it off.
            Settings.WithBloom = true;
        }

        [Fact]
        public void HowToPlayControlsAndCreditsShowTheirPictureAndClose()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                ToOptionsEntry(harness, 0);
                // The help screen is recognised by its texture name together with the continue
                // prompt. A single A closes it.
                Assert.True(harness.RunUntil(() => harness.Shows("How_To_Play") && harness.Shows("to Continue")));
                harness.Type("A");
                Assert.True(harness.RunUntil(() => !harness.Shows("How_To_Play")));

                // One Down from how to play reaches the controls entry. Unlike the help picture,
                // this screen is closed with B.
                harness.Type("Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Controller_Description")));
                harness.Type("B");
                Assert.True(harness.RunUntil(() => !harness.Shows("Controller_Description")));

                // Three more Downs reach the credits. They close by themselves once scrolled out,
                // so the second RunUntil gets a limit of 5000 instead of the default.
                harness.Type("Down", "Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Texture\\Menu\\Credits")));
                Assert.True(harness.RunUntil(() => !harness.Shows("Texture\\Menu\\Credits"), 5000), "the credits close when scrolled out");
                // Closing each of the three screens returns to help & options.
                Assert.True(harness.Shows("Anaglyph Stereo"));
            }
        }

        [Fact]
        public void AVolumeChangeReachesTheSoundSystemsAndIsSavedInTheFullGame()
        {
            using (GameHarness harness = new GameHarness(purchased: true))
            {
                harness.ToMainMenu();
                ToOptionsEntry(harness, 2);
                // The slider draws one bar among six positions, 0 to 5. A bar at position 1 means
                // music level 1.
                Assert.True(harness.RunUntil(() => harness.Shows("Music Volume: _|____")), "music starts at 1");
                // Right raises music from 1 to 2. Down moves to SFX, and Left lowers it from its
                // starting 3 to 2.
                harness.Type("Right", "Down", "Left");
                Assert.True(harness.Shows("Music Volume: __|___") && harness.Shows("SFX Volume: __|___"));
                // Level 2 gives 0.4, so each step is worth 0.2 over the range 0 to 5. Music drives
                // its category and MediaPlayer; SFX drives the default category and the menu
                // sound.
                Assert.Equal(0.4f, CategoryVolume("musicCategory"), 3);
                Assert.Equal(0.4f, CategoryVolume("defaultCategory"), 3);
                Assert.Equal(0.4f, MediaPlayer.Volume, 3);
                Assert.Equal(0.4f, MenuSoundVolume(), 3);

                // B leaves the screen and the full game saves. The ten-tick run lets the save
                // finish before the file is searched for.
                harness.Type("B");
                harness.RunUntil(() => false, 10);
                // Single asserts that exactly one settings file exists under the storage root. The
                // file stores the 0-to-5 levels, not the 0.4 volumes.
                string file = Directory.GetFiles(harness.StorageRoot, "PlayerSettings.xml", SearchOption.AllDirectories).Single();
                string saved = File.ReadAllText(file);
                Assert.Contains("<MusicVolume>2</MusicVolume>", saved);
                Assert.Contains("<SFXVolume>2</SFXVolume>", saved);
            }
        }

        [Fact]
        public void VolumesStopAt0And5AndXResetsThemAndTheTrialSavesNothing()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                ToOptionsEntry(harness, 2);
                Assert.True(harness.RunUntil(() => harness.Shows("Music Volume: _|____")));
                // Two Lefts from 1 push music past 0, and three Rights from 3 push SFX past 5,
                // which shows that both ends clamp.
                harness.Type("Left", "Left", "Down", "Right", "Right", "Right");
                Assert.True(harness.Shows("Music Volume: |_____") && harness.Shows("SFX Volume: _____|"));
                // Level 0 maps to volume 0 and level 5 to volume 1.
                Assert.Equal(0f, CategoryVolume("musicCategory"), 3);
                Assert.Equal(1f, MenuSoundVolume(), 3);

                // X resets the levels to music 1 and SFX 3, which gives volumes 0.2 and 0.6.
                harness.Type("X");
                Assert.True(harness.Shows("Music Volume: _|____") && harness.Shows("SFX Volume: ___|__"));
                Assert.Equal(0.2f, CategoryVolume("musicCategory"), 3);
                Assert.Equal(0.6f, CategoryVolume("defaultCategory"), 3);
                Assert.Equal(0.6f, MenuSoundVolume(), 3);

                // Left changes SFX, so a save would be due. Yet after B the trial harness has
                // created no storage folder at all.
                harness.Type("Left", "B");
                Assert.False(Directory.Exists(harness.StorageRoot), "the trial saves nothing");
            }
        }

        [Fact]
        public void AStereoSettingReachesSettingsThePreviewAndTheScenesStereoEffectAndPausedOptionsOfferNoCredits()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                ToOptionsEntry(harness, 3);
                // The stereo screen opens on the defaults, and the glasses picture stays hidden
                // while stereo is off.
                Assert.True(harness.RunUntil(() => harness.Shows("Glasses: RedCyan")));
                Assert.False(harness.Shows("Anaglyph_Glasses"));
                // Right turns stereo on, Down moves to glasses, and Right steps from RedCyan to
                // RedGreen. Settings changes at once, without leaving the screen.
                harness.Type("Right", "Down", "Right");
                Assert.True(harness.Shows("Enable Stereo: True") && harness.Shows("Glasses: RedGreen"));
                Assert.True(harness.Shows("Anaglyph_Glasses"), "the preview shows the glasses");
                Assert.True(Settings.WithStereo3D && Settings.GlassType == Stereo3DGlassTypeEnum.RedGreen);

                // Two Bs back out to the main menu, and three Ups reach single player at the top.
                // A, Down, Down, A then start a match, as StartMatch does.
                harness.Type("B", "B", "Up", "Up", "Up", "A", "Down", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Energy_Bar")), "the match runs");
                // A few extra ticks let the scene apply the stereo parameters before they are
                // read.
                harness.RunUntil(() => false, 2);
                // The game's private scene field is read first, then that scene's effectStereo
                // field. The effect's boolean parameters mirror the chosen glasses.
                Effect stereo = (Effect)Field(Field(GlobalSettings.AvatarKarate, "scene"), "effectStereo");
                Assert.Equal(true, stereo.Parameters["RedGreen"].Value);
                Assert.Equal(false, stereo.Parameters["RedCyan"].Value);

                // Start pauses, and Down, A open help & options from the pause menu, which lists
                // no credits entry there.
                harness.Type("Start", "Down", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("Anaglyph Stereo")), "help & options from the pause menu");
                Assert.False(harness.Shows("credits"));
                // B returns to the pause menu, two Ups move to the quit entry, and the two As
                // choose and confirm it.
                harness.Type("B", "Up", "Up", "A", "A");
                Assert.True(harness.RunUntil(() => harness.Shows("single player")), "the match is quit");
            }
        }

        [Fact]
        public void GlassesAndScreenSizeStopAtTheirDeclaredEndsAndXResetsTheDefaults()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                ToOptionsEntry(harness, 3);
                Assert.True(harness.RunUntil(() => harness.Shows("Glasses: RedCyan")));
                // Down to glasses, where one Left stays on RedCyan, the first type. Down to screen
                // size, where three Lefts stop at Small.
                harness.Type("Down", "Left", "Down", "Left", "Left", "Left");
                Assert.True(harness.Shows("Glasses: RedCyan") && harness.Shows("Screen Size: Small"));
                // Four Rights take screen size up to Huge, then Up returns to glasses. The next
                // line steps glasses to its last type and moves two entries down to switch bloom
                // off.
                harness.Type("Right", "Right", "Right", "Right", "Up");
                harness.Type("Right", "Right", "Right", "Right", "Down", "Down", "Left");
                Assert.True(harness.Shows("Glasses: GreenMagenta") && harness.Shows("Screen Size: Huge") && harness.Shows("Enable Bloom: False"));

                // X restores every stereo default, including stereo and bloom, to the same values
                // Dispose sets.
                harness.Type("X");
                Assert.True(harness.Shows("Enable Stereo: False") && harness.Shows("Glasses: RedCyan") && harness.Shows("Screen Size: Medium") && harness.Shows("Enable Bloom: True"));
            }
        }
    }
}
