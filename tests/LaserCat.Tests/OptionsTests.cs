/*
 * Opens the options from the title menu and checks that each entry changes the game's fields, the
 * graphics device or the audio engine, and that leaving the options writes lasercatconfig.txt. Two
 * helpers read private MonoGame state by reflection: the music category's stored volume and the
 * number of active cues. Entry numbers passed to Choose follow the order of the options, key and
 * joypad screens.
 */
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LaserCat.Tests
{
    // The options, key binding, music and sound effects
    public class OptionsTests
    {
        private static float MusicVolume(GameHarness h)
        {
            AudioCategory music = h.Get<AudioCategory>("musicCategory");
            // The category keeps its volume in the first element of a private float array, which
            // is the value the game passed to it.
            return ((float[])typeof(AudioCategory).GetField("_volume", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(music))[0];
        }

        private static int PlayingCues(GameHarness h)
        {
            AudioEngine engine = h.Get<AudioEngine>("audioEngine");
            // The count of the engine's private ActiveCues list is compared before and after
            // play_cue, so a cue that plays shows up as one more entry.
            return ((System.Collections.IList)typeof(AudioEngine).GetField("ActiveCues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(engine)).Count;
        }

        [Fact]
        public void OptionsSetVolumeSoundScreenAndResolutionAndBackSavesThem()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                h.Choose(4);
                Assert.Equal("Options", h.State);
                // Two Left presses take the music from its default 1 down to 0.8, one step of 0.1
                // each, and the category must agree with the field.
                h.Press(Keys.Left);
                h.Press(Keys.Left);
                Assert.Equal(0.8f, h.Get<float>("user_music_volume"), 3);
                Assert.Equal(0.8f, MusicVolume(h), 3);

                h.Choose(1);
                Assert.Equal(0f, h.Get<float>("user_sfx_volume"));

                bool fullScreen = h.Get<Microsoft.Xna.Framework.GraphicsDeviceManager>("graphics").IsFullScreen;
                h.Choose(2);
                Assert.NotEqual(fullScreen, h.Get<Microsoft.Xna.Framework.GraphicsDeviceManager>("graphics").IsFullScreen);

                // tmp_resWidth and tmp_resHeight hold the pending choice: entry 3 moves 800x600 on
                // to 1024 wide, and entry 4 applies it to resWidth and the back buffer.
                h.Set("tmp_resWidth", 800);
                h.Set("tmp_resHeight", 600);
                h.Choose(3);
                Assert.Equal(1024, h.Get<int>("tmp_resWidth"));
                h.Choose(4);
                Assert.Equal(1024, h.Game.resWidth);
                Assert.Equal(768, h.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);

                h.Choose(8);
                Assert.Equal("Menu", h.State);
                string[] config = File.ReadAllLines("lasercatconfig.txt");
                Assert.Equal(0.8f, float.Parse(config[4]), 3);
                Assert.Equal("0", config[6]);
                Assert.Equal("1024x768", config[8]);
            }
        }

        [Fact]
        public void ResolutionCyclesFromTheLastOrAnUnlistedOneBackToTheFirst()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                h.Choose(4);
                h.Set("tmp_resWidth", 1920);
                h.Set("tmp_resHeight", 1200);
                h.Choose(3);
                // From 1920x1200, the last one listed, the choice wraps round to 800x600.
                Assert.Equal(800, h.Get<int>("tmp_resWidth"));
                Assert.Equal(600, h.Get<int>("tmp_resHeight"));

                // a resolution that is not in the list, as the display's can be
                h.Set("tmp_resWidth", 1000);
                h.Set("tmp_resHeight", 700);
                h.Choose(3);
                // An unlisted 1000x700 also goes to 800 instead of a nearby listed size.
                Assert.Equal(800, h.Get<int>("tmp_resWidth"));
            }
        }

        [Fact]
        public void ResetOptionsBringsBackTheDefaultKeys()
        {
            using (var h = new GameHarness())
            {
                // The jump key is changed before the menu, then options entry 7 brings back A and
                // returns to the title menu.
                h.Game.btn_jump = Keys.J;
                h.TakeControl();
                h.Choose(4);
                h.Choose(7);
                Assert.Equal("Menu", h.State);
                Assert.Equal(Keys.A, h.Game.btn_jump);
            }
        }

        [Fact]
        public void RedefinedKeyIsShownAndUsedAndEscapeCancels()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                h.Choose(4);
                h.Choose(5);
                Assert.Equal("bindkeys", h.State);
                h.Choose(4);
                // Entry 4 of the key screen is jump: keybindstate is 1 while a key is awaited and
                // 0 once J is taken, and dsp_jump, the name shown, follows it.
                Assert.Equal(1, h.Get<int>("keybindstate"));
                h.Press(Keys.J);
                Assert.Equal(Keys.J, h.Game.btn_jump);
                Assert.Equal("J", h.Game.dsp_jump);
                Assert.Equal(0, h.Get<int>("keybindstate"));

                h.Choose(6);
                // Escape while the save key is awaited keeps Q bound, so Escape cancels instead of
                // being bound itself.
                h.Press(Keys.Escape);
                Assert.Equal(Keys.Q, h.Game.btn_save);
                Assert.Equal(0, h.Get<int>("keybindstate"));

                h.Choose(10);
                Assert.Equal("Options", h.State);
                h.Press(Keys.Escape);
                Assert.Equal("Menu", h.State);
                h.Set("select", 1);
                // With select on 1, the new jump key J opens instructions, so the title menu
                // accepts the rebound key to confirm.
                h.Press(Keys.J);
                Assert.Equal("instructions", h.State);
            }
        }

        [Fact]
        public void EscapeCancelsAJoypadRebind()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                h.Choose(4);
                h.Choose(6);
                Assert.Equal("bindjoy", h.State);
                h.Choose(4);
                Assert.Equal(1, h.Get<int>("keybindstate"));
                h.Press(Keys.Escape);
                Assert.Equal(0, h.Get<int>("keybindstate"));
                Assert.Equal(Buttons.A, h.Game.joy_jump);
            }
        }

        [Fact]
        public void TitleMusicPlaysAndTheOptionsSilenceEffectsAndMusic()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                Cue title = h.Get<Cue>("cue_title");
                Assert.Same(title, h.Get<Cue>("current_cue"));
                // the placeholder is a second long: a frame plays it again once it has run out
                Assert.True(h.StepUntil(() => title.IsPlaying, 2));

                int before = PlayingCues(h);
                h.Game.play_cue("snd_jump");
                // A played effect adds one active cue while effects are on.
                Assert.Equal(before + 1, PlayingCues(h));

                h.Choose(4);
                h.Choose(1);
                before = PlayingCues(h);
                h.Game.play_cue("snd_jump");
                // After options entry 1 silences effects, play_cue adds no cue at all rather than
                // playing one quietly.
                Assert.Equal(before, PlayingCues(h));

                h.Choose(0);
                // Eleven Left presses are one more than the ten steps of 0.1 from 1, so the music
                // stops at exactly 0 and goes no lower.
                for (int i = 0; i < 11; i++)
                    h.Press(Keys.Left);
                Assert.Equal(0f, MusicVolume(h));
            }
        }
    }
}
