using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LaserCat.Tests
{
    // Runs a real Game1 frame by frame in a scratch folder that holds the level data, as the game's
    // own folder does; keys are held and let go through the key list MonoGame's SDL layer fills.
    internal sealed class GameHarness : IDisposable
    {
        /// <summary>
        /// "_keys" is the private static list that Keyboard state is built from, so adding to it
        /// makes the game see a key as held. Every game in the process shares it, which is why
        /// tests run one at a time.
        /// </summary>
        private static List<Keys> keys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }
        private readonly string oldDirectory = Directory.GetCurrentDirectory();

        public Game1 Game { get; private set; }
        /// <summary>
        /// A new folder for each harness, so saves and config from one test never reach another.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "lasercat-" + Guid.NewGuid().ToString("N"));

        public GameHarness(Action<string> prepare = null)
        {
            Directory.CreateDirectory(Path.Combine(Folder, "Content", "data"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Content", "data")))
                File.Copy(file, Path.Combine(Folder, "Content", "data", Path.GetFileName(file)));
            // prepare runs before the first game starts, so a save written there is read at that
            // start.
            prepare?.Invoke(Folder);
            // Relative paths such as lasercatconfig.txt and Content/data resolve in the scratch
            // folder.
            Directory.SetCurrentDirectory(Folder);
            Restart();
        }

        // a new Game1 in the same folder, as when the player starts the game again
        public void Restart()
        {
            if (Game != null)
                Close();
            Game = new Game1();
            // Each RunOneFrame runs at once instead of waiting for the next fixed step.
            Game.IsFixedTimeStep = false;
            // One frame so the new game initialises before the test drives it.
            Step();
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        public void Hold(params Keys[] pressed)
        {
            // A key is never added twice, so a single Remove lets it go.
            foreach (Keys key in pressed)
                if (!keys.Contains(key))
                    keys.Add(key);
        }

        public void Release(params Keys[] released)
        {
            foreach (Keys key in released)
                keys.Remove(key);
        }

        // a short press: held for a few frames, then let go
        public void Press(Keys key, int frames = 3)
        {
            Hold(key);
            Step(frames);
            Release(key);
            // The idle frames let the game see the release before any next press.
            Step(12);
        }

        public bool StepUntil(Func<bool> done, int maxFrames = 3000)
        {
            // done is checked before each step and once more at the end, so a condition met on the
            // last frame counts. With maxFrames 0 it is checked without stepping.
            for (int i = 0; i < maxFrames && !done(); i++)
                Step();
            return done();
        }

        // holds a key until something happens, then lets it go
        public bool HoldUntil(Keys key, Func<bool> done, int maxFrames = 3000)
        {
            Hold(key);
            bool happened = StepUntil(done, maxFrames);
            Release(key);
            // One frame so the game sees the key let go.
            Step();
            return happened;
        }

        // the splash runs out, then Enter takes control of the title menu and the save is read;
        // frames run faster than a player's 60 a second, so the read is waited for
        public void TakeControl()
        {
            Assert.True(StepUntil(() => State == "Menu", 600));
            Press(Keys.Enter);
            WaitForSaveDevice();
            StepUntil(() => Get<int>("selectdelay") == 0);
        }

        public void Choose(int entry)
        {
            // After at most 12 Downs, Enter is pressed on whatever entry is selected.
            for (int i = 0; i < 12 && Get<int>("select") != entry; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
        }

        // Start on the title menu, through the story pages of a new game, into the first room
        public void StartGame()
        {
            TakeControl();
            Choose(0);
            // Pages are turned until the story gives way or loading starts.
            while (State == "Story" && Get<int>("loading") == 0)
            {
                Assert.True(StepUntil(() => Get<int>("storydelay") == 0, 200));
                Press(Keys.Enter);
            }
            Arrive("0,9");
        }

        // Start on the title menu with a save: no story, straight into the saved checkpoint's room
        public void ContinueGame(string room)
        {
            TakeControl();
            Choose(0);
            Arrive(room);
        }

        // the level is loaded and the cat stands settled in that room
        private void Arrive(string room)
        {
            Assert.True(StepUntil(() => In(room) && Get<int>("loading") == 0, 600));
        }

        public void WaitForSaveDevice()
        {
            Assert.True(StepUntil(() => !Get<EasyStorage.IAsyncSaveDevice>("saveDevice").IsBusy, 300));
        }

        public static void WriteSave(string folder, bool[] stored, bool discovered, int checkpoint)
        {
            var lines = new List<string>();
            foreach (bool key in stored)
                lines.Add(key.ToString());
            // Save layout: one line per key flag, 240 room flags all set alike, two zeros, the
            // checkpoint number, then False.
            for (int i = 0; i < 240; i++)
                lines.Add(discovered.ToString());
            lines.AddRange(new[] { "0", "0", checkpoint.ToString(), "False" });
            Directory.CreateDirectory(Path.Combine(folder, "LaserCatSave"));
            File.WriteAllLines(Path.Combine(folder, "LaserCatSave", "LaserCatSave.txt"), lines);
        }

        public T Get<T>(string field)
        {
            return (T)FieldOf(field).GetValue(Game);
        }

        public void Set(string field, object value)
        {
            FieldOf(field).SetValue(Game, value);
        }

        public string State
        {
            get { return FieldOf("currentGameState").GetValue(Game).ToString(); }
        }

        public Level Level
        {
            get { return Get<Level>("level1"); }
        }

        public Player Player
        {
            get { return Level.player; }
        }

        public string Room
        {
            get { return Level.room_x + "," + Level.room_y; }
        }

        // in that room with the screen settled: not scrolling, fading or loading
        public bool In(string room)
        {
            // Level is null until a level has been created.
            return Level != null && Room == room && Level.screen_still() && !Level.teleport_fade && Level.loaded && !Level.dead_room_move;
        }

        private static FieldInfo FieldOf(string name)
        {
            // GetField returns null for an unknown name, so Get and Set then throw
            // NullReferenceException.
            return typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        }

        // MonoGame shuts OpenAL down with a game but keeps its "initialised" mark, so the next game of
        // this process would find no sound: the mark is cleared as a new process would have it
        private void Close()
        {
            // Keys still held would otherwise carry over into the next game.
            keys.Clear();
            Game.Dispose();
            typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        }

        public void Dispose()
        {
            Close();
            // The folder is left before it is deleted.
            Directory.SetCurrentDirectory(oldDirectory);
            Directory.Delete(Folder, true);
        }
    }
}
