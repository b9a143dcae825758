/*
 * Drives a fresh game from the splash through the title menu with simulated key presses and reads
 * private fields such as select, found_control and currentGameState by name. Most tests first call
 * TakeControl to pass the splash and wait for the save device, then Choose to move to a menu entry
 * and press Enter. The files checked on disk, lasercatconfig.txt and the save in LaserCatSave, lie
 * in the harness's scratch folder.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LaserCat.Tests
{
    // The start, the title menu and what it opens
    public class MenuTests
    {
        [Fact]
        public void SplashFadesInAndOutIntoTheTitleMenuAndTheFirstStartWritesTheConfig()
        {
            using (var h = new GameHarness())
            {
                // Restart has already run one frame, and the game is still in Start.
                Assert.Equal("Start", h.State);
                Assert.True(h.StepUntil(() => h.Get<float>("fade_amount") > 0.9f, 300));
                Assert.True(h.StepUntil(() => h.State == "Menu", 300));
                // The test never calls SaveConfig, so the config on disk was written by the game's
                // first start.
                Assert.True(File.Exists("lasercatconfig.txt"));
            }
        }

        [Fact]
        public void EnterTakesControlAndUpDownWalkTheEntriesSkippingBuy()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                Assert.True(h.Get<bool>("found_control"));
                var seen = new List<int>();
                for (int i = 0; i < 6; i++)
                {
                    h.Press(Keys.Down);
                    seen.Add(h.Get<int>("select"));
                }
                // Down from 0 goes 1, 3, 4, 5, 6 and wraps to 0: entry 2, Buy, is passed over, and
                // the Up presses show it is passed over going up as well.
                Assert.Equal(new[] { 1, 3, 4, 5, 6, 0 }, seen);
                h.Press(Keys.Up);
                Assert.Equal(6, h.Get<int>("select"));
                h.Press(Keys.Up);
                h.Press(Keys.Up);
                h.Press(Keys.Up);
                Assert.Equal(3, h.Get<int>("select"));
                h.Press(Keys.Up);
                Assert.Equal(1, h.Get<int>("select"));
            }
        }

        [Fact]
        public void InstructionsAndCreditsGoBackToTheMenuWithDSOrEscape()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                h.Choose(1);
                Assert.Equal("instructions", h.State);
                // D leaves instructions here, Escape leaves credits and S leaves instructions
                // again, so each of the three keys returns to the menu.
                h.Press(Keys.D);
                Assert.Equal("Menu", h.State);
                h.Choose(3);
                Assert.Equal("Credits", h.State);
                h.Press(Keys.Escape);
                Assert.Equal("Menu", h.State);
                h.Choose(1);
                h.Press(Keys.S);
                Assert.Equal("Menu", h.State);
            }
        }

        [Fact]
        public void ClearSaveAsksFirstThenQWOPDeletesTheSave()
        {
            // No key stored, every room discovered and checkpoint 43, the one in the start room
            // (0,9), so a save file exists before the menu opens.
            using (var h = new GameHarness(folder => GameHarness.WriteSave(folder, new bool[30], true, 43)))
            {
                string save = Path.Combine("LaserCatSave", "LaserCatSave.txt");
                h.TakeControl();
                h.Choose(5);
                Assert.Equal("DeleteSave", h.State);
                h.Press(Keys.D);
                Assert.Equal("Menu", h.State);
                Assert.True(File.Exists(save));

                h.Choose(5);
                // All four keys are held at once for three frames; D alone, above, answered no and
                // kept the file.
                h.Hold(Keys.Q, Keys.W, Keys.O, Keys.P);
                h.Step(3);
                h.Release(Keys.Q, Keys.W, Keys.O, Keys.P);
                h.Step();
                Assert.Equal("Menu", h.State);
                Assert.False(File.Exists(save));
                // With the save gone, show_intro is on again.
                Assert.True(h.Get<bool>("show_intro"));
            }
        }

        [Fact]
        public void ExitQuestionNCancelsAndYQuitsFromTheTitleMenu()
        {
            using (var h = new GameHarness())
            {
                bool exited = false;
                // Exiting is hooked because Y ends the game rather than moving to another state.
                h.Game.Exiting += (sender, args) => exited = true;
                h.TakeControl();
                h.Choose(6);
                Assert.Equal("Exit", h.State);
                h.Press(Keys.N);
                Assert.Equal("Menu", h.State);
                Assert.False(exited);
                h.Choose(6);
                h.Press(Keys.Y);
                Assert.True(exited);
            }
        }

        [Fact]
        public void AltF4Quits()
        {
            using (var h = new GameHarness())
            {
                bool exited = false;
                h.Game.Exiting += (sender, args) => exited = true;
                // No TakeControl: Alt+F4 quits within two frames while the splash is still
                // running.
                h.Hold(Keys.LeftAlt, Keys.F4);
                h.Step(2);
                Assert.True(exited);
            }
        }

        // The PC build (pc_test) never offers Buy, even when the stand-in answers "trial, nobody signed in"
        [Fact]
        public void BuyDoesNothingOnPcAndNothingCanBeBought()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                // Down never lands on Buy, so select is set to 2 directly; Enter on it leaves the
                // game in Menu.
                h.Set("select", 2);
                h.Press(Keys.Enter);
                Assert.Equal("Menu", h.State);
                // Guide.IsTrialMode answers true, yet isTrial is false, so the game's answer does
                // not come from Guide alone.
                Assert.False(h.Game.isTrial());
                Assert.False(h.Game.can_buy());
            }
        }
    }
}
