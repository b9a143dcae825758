/*
 * Writes settings through Game1.SaveConfig, then uses Restart to build a fresh Game1 in the same
 * scratch folder and checks what it reads back from lasercatconfig.txt. The second test spoils
 * single lines and then cuts the file short, checking that bad values fall back to defaults and
 * that the file is written again with them.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LaserCat.Tests
{
    // lasercatconfig.txt, read at start
    public class ConfigTests
    {
        [Fact]
        public void WhatSaveConfigWritesIsReadBackAtTheNextStart()
        {
            using (var h = new GameHarness())
            {
                // The volumes are private fields, so they are set by name through reflection;
                // btn_jump and joy_save are public.
                h.Set("user_music_volume", 0.4f);
                h.Set("user_sfx_volume", 0f);
                h.Game.btn_jump = Keys.J;
                h.Game.joy_save = Buttons.LeftShoulder;
                h.Game.SaveConfig();

                h.Restart();
                Assert.Equal(0.4f, h.Get<float>("user_music_volume"));
                Assert.Equal(0f, h.Get<float>("user_sfx_volume"));
                Assert.Equal(Keys.J, h.Game.btn_jump);
                Assert.Equal(Buttons.LeftShoulder, h.Game.joy_save);
            }
        }

        [Fact]
        public void AnInvalidConfigIsReplacedByTheDefaultsAndTheDisplaysResolution()
        {
            using (var h = new GameHarness())
            {
                h.Game.btn_jump = Keys.J;
                h.Game.SaveConfig();
                string[] lines = File.ReadAllLines("lasercatconfig.txt");
                // Index 4 holds the music volume, 8 the resolution as widthxheight and 20 the jump
                // key, as the asserts after Restart show.
                lines[4] = "loud";
                lines[8] = "123x45";
                lines[20] = "NotAKey";
                File.WriteAllLines("lasercatconfig.txt", lines);

                h.Restart();
                Assert.Equal(1f, h.Get<float>("user_music_volume"));
                Assert.Equal(Keys.A, h.Game.btn_jump);
                // 123x45 is not accepted, and the resolution that replaces it is one from
                // supportedRes.
                Assert.Contains(h.Game.resWidth + "x" + h.Game.resHeight, h.Game.supportedRes);
                lines = File.ReadAllLines("lasercatconfig.txt");
                Assert.Equal("1", lines[4]);
                Assert.Equal("A", lines[20]);

                // a config cut short
                File.WriteAllLines("lasercatconfig.txt", new[] { lines[0], lines[1], lines[2] });
                h.Restart();
                Assert.Equal(1f, h.Get<float>("user_music_volume"));
                Assert.Equal("1", File.ReadAllLines("lasercatconfig.txt")[4]);
            }
        }
    }
}
