/*
 * Starts from a save with all 30 keys stored and every room discovered, continues at a chosen
 * checkpoint and walks the cat right to the ending. Every wait is bounded by a frame count, so a
 * route that stalls fails an assert instead of hanging.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LaserCat.Tests
{
    // With all 30 keys stored, from the locked door to the credits
    public class EndingTests
    {
        /// <summary>
        /// WriteSave writes one line per entry, so 30 trues match the 30 keys the level files
        /// place.
        /// </summary>
        private static readonly bool[] AllKeys = Enumerable.Repeat(true, 30).ToArray();

        [Fact]
        public void TheLockedDoorOpensAndOwlsCellSpringsTheTrapToTheLair()
        {
            // checkpoint 5 stands in The Locked Door, room (8,1)
            using (var h = new GameHarness(folder => GameHarness.WriteSave(folder, AllKeys, true, 5)))
            {
                h.ContinueGame("8,1");
                Assert.Equal(0, h.Level.keys);
                // HoldUntil lets Right go once the room is reached and steps once more, so the
                // second walk starts from (9,1) with the key held again.
                Assert.True(h.HoldUntil(Keys.Right, () => h.In("9,1"), 1500));
                Assert.True(h.HoldUntil(Keys.Right, () => h.In("0,15"), 1500));
                // A live cat at (0,15) shows that the trap moved it to the lair and did not kill
                // it.
                Assert.Equal(0, h.Player.dead);
            }
        }

        [Fact]
        public void TheSwitchDropsTheBridgeAndOwlStartsTheEndingPagesPicturesAndCredits()
        {
            // checkpoint 59 stands in (4,14), on the way down into the bridge room
            using (var h = new GameHarness(folder => GameHarness.WriteSave(folder, AllKeys, true, 59)))
            {
                h.ContinueGame("4,14");
                Assert.True(h.HoldUntil(Keys.Right, () => h.Level.bridge != 0, 3000));
                Assert.Equal("6,15", h.Room);
                Assert.True(h.StepUntil(() => h.State == "End", 2000));

                int pages = 0;
                // Enter is pressed only once storydelay is 0, and pages are counted until the
                // state leaves End, which must happen after exactly five.
                while (h.State == "End")
                {
                    Assert.True(h.StepUntil(() => h.Get<int>("storydelay") == 0, 200));
                    h.Press(Keys.Enter);
                    pages++;
                }
                Assert.Equal(5, pages);
                Assert.Equal("End2", h.State);
                for (int picture = 0; picture < 2; picture++)
                {
                    // Each picture is waited for until fade_amount is exactly 1 before Enter moves
                    // on; two of them lead to Credits.
                    Assert.True(h.StepUntil(() => h.Get<float>("fade_amount") == 1f, 400));
                    h.Press(Keys.Enter);
                }
                Assert.True(h.StepUntil(() => h.State == "Credits", 400));
            }
        }
    }
}
