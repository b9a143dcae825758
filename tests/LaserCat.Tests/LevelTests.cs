using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LaserCat.Tests
{
    // Content/data/0.dat, 2.dat and 3.dat as Level reads them, and the collision rules play rests on
    public class LevelTests
    {
        /// <summary>
        /// The start room 0,9 is index 43 in checkpoints_list, and every one of the 30 keys is
        /// still to be found.
        /// </summary>
        [Fact]
        public void LevelFilesGiveTheStartCheckpointThirtyKeysAndTeleportRooms()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                Level level = h.Level;
                Assert.True(h.In("0,9"));
                Assert.Equal(new Vector2(0, 9), level.checkpoints_list[43]);
                Assert.Equal(30, level.key_pos.Count);
                Assert.Equal(30, h.Game.keys);
                Assert.Contains(new Vector2(0, 9), level.teleport_rooms);
                Assert.True(level.teleport_rooms.Distinct().Count() >= 2);
                Assert.Equal("The Castle Gate", level.get_room_name(0, 9));
                // There are 240 rooms, 15 across by 16 down, so room i is at (i % 15, i / 15).
                // Every room needs an enemy name that parses as an int.
                Assert.Equal(240, Enumerable.Range(0, 240).Count(i => int.TryParse(level.get_enemy_name(i % 15, i / 15), out _)));
            }
        }

        // warps the cat to a room as the warp map does, to ask about the tiles there
        private static void GoTo(GameHarness h, int x, int y)
        {
            // The cat arrives at (320, 160) in the target room. Setting teleport_fade starts the
            // warp, and 300 frames is enough for it to finish.
            h.Level.teleport_target = new Vector2(x, y);
            h.Level.teleport_target_pos = new Vector2(320, 160);
            h.Level.teleport_fade = true;
            Assert.True(h.StepUntil(() => h.In(x + "," + y), 300));
        }

        [Fact]
        public void PlaceMeetingAnswersForPassBlocksFloorsSpikesAndPlayerBlocks()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                Level level = h.Level;

                // Platform Hall: pass-through platform at row 7 (y 240), floor at row 9 (y 304)
                GoTo(h, 1, 9);
                h.Player.position = new Vector2(440, 220);
                // Tiles sit at index * 32 + 16, so row 7 is at y 240. A box at y 226 that is 16
                // high reaches y 242 and touches the platform.
                Assert.Equal("block", level.PlaceMeeting(440, 226, 16, 16));
                // What the pass-through tile answers depends on the player: holding down lets the
                // cat drop through it.
                h.Player.helddown = true;
                Assert.Equal("empty", level.PlaceMeeting(440, 226, 16, 16));
                h.Player.helddown = false;
                // With the cat below the platform, the same tile is empty, so it holds only from
                // above.
                h.Player.position = new Vector2(440, 250);
                Assert.Equal("empty", level.PlaceMeeting(440, 236, 16, 16));
                Assert.Equal("block", level.PlaceMeeting(100, 290, 16, 16));
                Assert.Equal("empty", level.PlaceMeeting(100, 200, 16, 16));

                // the Royal Toilet: spikes on the floor at row 8, columns 13 to 17
                GoTo(h, 6, 5);
                Assert.Equal("hurt", level.PlaceMeeting(450, 280, 16, 16));

                // Minion Barracks: a wall at column 12 only the cat is stopped by
                GoTo(h, 3, 8);
                Assert.Equal("playerblock", level.PlaceMeeting(400, 60, 16, 16));
                // PlaceMeeting2 does not count playerblock tiles.
                Assert.Equal("empty", level.PlaceMeeting2(400, 60, 16, 16));
            }
        }

        [Fact]
        public void ConveyorCarriesTheCatAlong()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                GoTo(h, 10, 7);
                // conveyors in the floor: right at columns 12 to 14, left at 15 to 17
                h.Player.position = new Vector2(400, 286);
                h.Step(20);
                Assert.True(h.Player.position.X > 420);
            }
        }

        [Fact]
        public void MovingPlatformCarriesTheCatStandingOnIt()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                GoTo(h, 6, 5);
                // the Royal Toilet: a platform at row 7 (y 240) goes to and fro between x 400 and 592
                h.Player.position = new Vector2(480, 222);
                // The first 5 frames let the cat settle onto the platform before its x is taken.
                h.Step(5);
                float x = h.Player.position.X;
                h.Step(20);
                Assert.True(System.Math.Abs(h.Player.position.X - x) > 10);
                // Staying between y 215 and 230 means the cat rode on top and did not fall off.
                Assert.InRange(h.Player.position.Y, 215f, 230f);

                // a wall just beside the cat, on the side the platform goes: the cat is not carried into it
                Funct platform = LevelList<Funct>(h, "functs2").First(f => f.getID() == "moveside");
                foreach (int way in new[] { -1, 1 })
                {
                    // The sign of get_xx gives the platform's direction. Each pass waits until it
                    // moves that way.
                    Assert.True(h.StepUntil(() => System.Math.Sign(platform.get_xx()) == way, 300));
                    h.Player.position = new Vector2(platform.position.X + 8, platform.position.Y - 18);
                    h.Step(3);
                    Vector2 cat = h.Player.position;
                    // The wall is 32 to the left or 16 to the right, on the side the platform is
                    // heading.
                    Block wall = new Block(h.Level, (int)(way < 0 ? cat.X - 32 : cat.X + 16), (int)cat.Y - 8, "block", true, false, "");
                    LevelList<Block>(h, "blocks2").Add(wall);
                    h.Step(10);
                    Assert.Equal(0, h.Player.dead);
                    // The wall is removed so the next pass starts without it.
                    LevelList<Block>(h, "blocks2").Remove(wall);
                }
            }
        }

        private static List<T> LevelList<T>(GameHarness h, string field)
        {
            // These field names must match Level's private fields, or the lookup returns null and
            // the cast fails.
            return (List<T>)typeof(Level).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(h.Level);
        }

        [Fact]
        public void AMovingBlockAndAPlayerPlacedByPositionUpdateAndDraw()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                // The 1, 0 overload makes a block that moves right, which is what the assert below
                // checks.
                Block mover = new Block(h.Level, 320, 100, "block", true, false, 1, 0);
                LevelList<Block>(h, "blocksdraw").Add(mover);
                // A player made from a position takes that x as start_x.
                h.Level.player = new Player(h.Level, new Vector2(320, 200));
                h.Step(5);
                Assert.True(mover.position.X > 320);
                Assert.Equal(320f, h.Level.player.start_x);
                Assert.Equal(0, h.Level.player.dead);
            }
        }

        [Fact]
        public void TheThwompDropsOnACatStandingUnderIt()
        {
            using (var h = new GameHarness())
            {
                h.StartGame();
                GoTo(h, 7, 4);
                // the Crushing Hall: a thwomp hangs at x 496 under the ceiling and falls on what is under it
                Assert.True(h.HoldUntil(Keys.Right, () => h.Player.position.X > 490, 300));
                Assert.True(h.StepUntil(() => h.Player.dead > 0, 300));
            }
        }
    }
}
