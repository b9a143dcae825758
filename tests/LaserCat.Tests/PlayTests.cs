/*
 * Plays the game through GameHarness to check the main features. Each test builds a harness, which
 * can first write a save file through a callback. It then starts or continues a game, presses or
 * holds keys, and steps until a condition holds. Every HoldUntil and StepUntil sits inside
 * Assert.True, so a condition that never comes true within the given limit fails the test. The two
 * route helpers stack: FetchTheFirstKey begins with the platform climb, so the key tests share one
 * path from the entrance.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LaserCat.Tests
{
    // A new game, playing, checkpoints and saving, keys and the Riddle Realm, warp, pause
    public class PlayTests
    {
        /// <summary>
        /// Builds the 30-slot key array that WriteSave takes, with only the listed slots set;
        /// Keys30(3, 7) marks two keys, which is why the loading test expects 28 keys left. An
        /// index outside 0 to 29 throws, and a repeated index changes nothing.
        /// </summary>
        private static bool[] Keys30(params int[] stored)
        {
            var keys = new bool[30];
            foreach (int i in stored)
                keys[i] = true;
            return keys;
        }

        // from the entrance, right into Platform Hall and up through its pass-through platform, landing on it
        private static void ClimbOntoThePassThroughPlatform(GameHarness h)
        {
            // The room check comes first, so an X past 450 while still in the entrance room does
            // not count.
            Assert.True(h.HoldUntil(Keys.Right, () => h.In("1,9") && h.Player.position.X > 450));
            // A yForce of zero above y 230 means the jump has ended standing on the platform, not
            // passing up through it.
            Assert.True(h.HoldUntil(Keys.A, () => h.Player.position.Y < 230 && h.Player.yForce == 0, 200));
        }

        // along the platform onto the key, to the Riddle Realm
        private static void FetchTheFirstKey(GameHarness h)
        {
            ClimbOntoThePassThroughPlatform(h);
            Assert.True(h.HoldUntil(Keys.Right, () => h.In("14,15"), 600));
            Assert.True(h.StepUntil(() => h.Get<int>("riddle_time") > 50, 100));
            h.Press(Keys.A);
            // Waiting until riddle_time passes 50 comes before the press, and that single A must
            // push riddle_time to at least 600.
            Assert.True(h.Get<int>("riddle_time") >= 600);
        }

        [Fact]
        public void NewGameShowsSixStoryPagesThenLoadsTheFirstRoom()
        {
            using (var h = new GameHarness())
            {
                h.TakeControl();
                h.Choose(0);
                Assert.Equal("Story", h.State);
                int pages = 0;
                // The loop ends when the state leaves Story or when loading turns nonzero, and A
                // is pressed only after storydelay has counted down to zero.
                while (h.State == "Story" && h.Get<int>("loading") == 0)
                {
                    Assert.True(h.StepUntil(() => h.Get<int>("storydelay") == 0, 200));
                    h.Press(Keys.A);
                    pages++;
                }
                Assert.Equal(6, pages);
                Assert.True(h.StepUntil(() => h.State == "InGame" && h.Level.loaded, 600));
                Assert.Equal("0,9", h.Room);
                Assert.Equal("The Castle Gate", h.Level.get_room_name(0, 9));
                Assert.Equal(43, h.Level.tcp);
            }
        }

        [Fact]
        public void WalkingOffTheScreenScrollsToTheNextRoomAndDiscoversIt()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                Assert.False(h.Game.check_discovered(1, 9));
                Assert.True(h.HoldUntil(Keys.Right, () => h.In("1,9")));
                Assert.Equal("Platform Hall", h.Level.get_room_name(1, 9));
                Assert.True(h.Game.check_discovered(1, 9));
                // The discovered flags form one flat array, 15 rooms to a row, so room (1,9) is
                // slot 9 * 15 + 1 = 136.
                Assert.True(h.Game.discovered_rooms[9 * 15 + 1]);
                Assert.False(h.Game.check_discovered(2, 9));
            }
        }

        [Fact]
        public void StandingOnASignShowsItsMessage()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                // a new game is saved first, and "Saving..." shows for a while
                Assert.True(h.StepUntil(() => !h.Level.showinfo, 300));
                // the entrance sign stands at column 3 (x 112), left of the start checkpoint
                Assert.True(h.HoldUntil(Keys.Left, () => h.Player.collision_ontop == "info", 200));
                // The message flag is only set one step after the cat lands on the sign.
                h.Step();
                Assert.True(h.Level.showinfo);
            }
        }

        [Fact]
        public void PassThroughPlatformHoldsFromAboveAndSDropsThrough()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                ClimbOntoThePassThroughPlatform(h);
                // Thirty idle steps with the cat still above y 230 show that the platform holds
                // when nothing is pressed.
                h.Step(30);
                Assert.True(h.Player.position.Y < 230);
                Assert.True(h.HoldUntil(Keys.S, () => h.Player.position.Y > 280 && h.Player.yForce == 0, 200));
            }
        }

        [Fact]
        public void GustColumnLiftsTheCat()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                Assert.True(h.HoldUntil(Keys.Right, () => h.In("2,9") && h.Player.position.X > 500));
                // No key is held during this wait, so the climb above y 150 comes from the gust
                // column alone.
                Assert.True(h.StepUntil(() => h.Player.position.Y < 150, 200));
            }
        }

        [Fact]
        public void RightAnswerReturnsWithTheKeyAndACheckpointStoresAndSavesIt()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                FetchTheFirstKey(h);
                // The test never changes riddle_answer from 0, and this is the answer that leads
                // back with the key.
                Assert.Equal(0, h.Get<int>("riddle_answer"));
                Assert.True(h.HoldUntil(Keys.Left, () => h.In("1,9"), 900));
                Assert.True(h.Player.holding_key);
                // Single throws unless exactly one key is pending. That key already shows as true
                // in key_state while it is held, before any checkpoint has stored it.
                int key = h.Game.temp_key.Single();
                Assert.True(h.Game.key_state[key]);

                Assert.True(h.HoldUntil(Keys.Left, () => !h.Player.holding_key, 900));
                Assert.Empty(h.Game.temp_key);
                h.WaitForSaveDevice();
                string[] save = File.ReadAllLines(Path.Combine("LaserCatSave", "LaserCatSave.txt"));
                Assert.Equal("True", save[key]);
                Assert.Equal("43", save[272]);
            }
        }

        [Fact]
        public void WrongAnswerSendsToChosePoorlyAndDyingThereLosesTheHeldKey()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                FetchTheFirstKey(h);
                // From the Riddle Realm, walking right instead of left ends in room 13,15.
                Assert.True(h.HoldUntil(Keys.Right, () => h.In("13,15"), 900));
                Assert.Equal("you chose...poorly", h.Level.get_room_name(13, 15));
                Assert.True(h.Player.holding_key);

                Assert.True(h.HoldUntil(Keys.Right, () => h.Player.dead > 0, 600));
                Assert.True(h.StepUntil(() => h.Player.dead > 100, 200));
                h.Press(Keys.A);
                // After death, A is pressed only once dead passes 100, and the cat then comes back
                // in 0,9 with dead reset to zero.
                Assert.True(h.StepUntil(() => h.In("0,9") && h.Player.dead == 0, 600));
                Assert.Empty(h.Game.temp_key);
                // The key lived only in temp_key, so dying clears it, and all 30 keys count as
                // free again.
                Assert.DoesNotContain(true, h.Game.key_state);
                Assert.Equal(30, h.Game.keys);
            }
        }

        [Fact]
        public void QOnACheckpointSavesAndAfterARestartStartContinuesFromTheSave()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                // Q is pressed only once a checkpoint has been touched on the way right.
                Assert.True(h.HoldUntil(Keys.Right, () => h.Level.checkpoint_touched, 100));
                h.Press(Keys.Q);
                h.WaitForSaveDevice();
                Assert.True(File.Exists(Path.Combine("LaserCatSave", "LaserCatSave.txt")));

                h.Restart();
                h.ContinueGame("0,9");
            }
        }

        [Fact]
        public void LoadReadsTheSavedKeysRoomsAndCheckpoint()
        {
            // The save holds keys 3 and 7 and checkpoint 5, and ContinueGame is told to expect
            // room 8,1.
            using (var h = new GameHarness(folder => GameHarness.WriteSave(folder, Keys30(3, 7), false, 5)))
            {
                h.ContinueGame("8,1");
                Assert.Equal(28, h.Game.keys);
                Assert.True(h.Game.key_state[3] && h.Game.key_state[7]);
                // Discovered rooms come from the save, so even the start room counts as
                // undiscovered here.
                Assert.False(h.Game.check_discovered(0, 9));
                Assert.True(h.Game.check_discovered(8, 1));
                Assert.False(h.Get<bool>("show_intro"));
            }
        }

        [Fact]
        public void WOnAGreenCheckpointWarpsToAPickedDiscoveredTeleportRoom()
        {
            using (var h = new GameHarness(folder => GameHarness.WriteSave(folder, new bool[30], true, 43)))
            {
                h.ContinueGame("0,9");
                Assert.True(h.HoldUntil(Keys.Right, () => h.Level.on_teleporter, 100));
                h.Press(Keys.W);
                // The first W opens the warp map and S closes it without warping, so the second W
                // below starts from a fresh map.
                Assert.Equal("teleportmap", h.State);
                h.Press(Keys.S);
                Assert.Equal("InGame", h.State);

                h.Press(Keys.W);
                for (int i = 0; i < 4; i++)
                    h.Press(Keys.Right);
                h.Press(Keys.Up);
                h.Press(Keys.A);
                // The state is InGame straight after the pick, but getting to room 4,8 still takes
                // steps.
                Assert.Equal("InGame", h.State);
                Assert.True(h.StepUntil(() => h.In("4,8"), 600));
            }
        }

        [Fact]
        public void PauseShowsTheMapAndQuitAsksThenReturnsToTheTitleMenu()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                h.Press(Keys.M);
                Assert.Equal("Pause", h.State);
                // Pausing with M shows the map at a map_total of 1 for this new game.
                Assert.Equal(1f, h.Get<float>("map_total"));
                h.Press(Keys.Enter);
                Assert.Equal("InGame", h.State);

                h.Press(Keys.Escape);
                Assert.Equal("Pause", h.State);
                h.Press(Keys.Down);
                h.Press(Keys.Down);
                // From the first pause entry, two Downs reach the quit entry, and N from the Exit
                // prompt goes back to Pause.
                h.Press(Keys.A);
                Assert.Equal("Exit", h.State);
                h.Press(Keys.N);
                Assert.Equal("Pause", h.State);
                h.Press(Keys.Up);
                // Up then A, followed by Y, must end at the title menu.
                h.Press(Keys.A);
                h.Press(Keys.Y);
                Assert.Equal("Menu", h.State);
            }
        }
    }
}
