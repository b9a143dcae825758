/*
 * Supplies the game's text content and drives its background music and decorative effect bits. One
 * method picks a random loading message and another fills the riddle strings, three answers and
 * the riddle_answer number, chosen by how many keys the player holds. music_actions chooses the
 * music cue for the current game state, and musicstop, stoptracks and stoptracks2 dispose cues and
 * fetch fresh ones from the sound bank. The looping riddle and boss cues are paused and resumed by
 * room position. drawbits and reset_bits set the fade and the starting position of every effect
 * bit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using EasyStorage;

namespace LaserCat
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        public void get_loadmessage()
        {
            // The "arg" value is always overwritten before it is stored, because the random index
            // below is always inside the list.
            string temp_string = "arg";
            List<string> possible = new List<string>();

            // NextDouble returns a value in [0, 1), so this falls in [0, 5) and the int cast
            // truncates it to 0 through 4, one index per message added below; for example 0.63 * 5
            // = 3.15 becomes 3, "Checking the checkpoints...".
            double random_out = random.NextDouble() * 5;
            possible.Add("GET PSYCHED!");
            possible.Add("Retriculating rooms...");
            possible.Add("GET READY!!");
            possible.Add("Checking the checkpoints...");
            possible.Add("Stay a while!");
            // Adding another message without changing the multiplier of 5 would leave it
            // unreachable, and lowering the count below five would let ElementAt throw.
            temp_string = possible.ElementAt((int)random_out);

            // The choice is stored in the shared loadmessage field rather than returned, so
            // callers read the field after calling this.
            loadmessage = temp_string;
        }

        public void get_riddle()
        {
            // These defaults are set before the switch and are what remains whenever keys + 1
            // matches no case, so a keys value of 30 or more, or a negative one, shows this
            // riddle.
            riddle_text1 = "Welcome to the riddle realm!";
            riddle_text2 = "How many of each animal did Moses";
            riddle_text3 = "take onto the ark?";

            // Each riddle fills answer1 to answer3 with its three choices, and riddle_answer is
            // set alongside them for whatever code checks the player's pick.
            answer1 = "0";
            answer2 = "1";
            answer3 = "2";

            // The default riddle pairs riddle_answer 0 with the first answer, and the cases set 0,
            // 1, 2 or 4.
            riddle_answer = 0;
            // The case is keys + 1, so a player holding no keys gets case 1 and one holding 29
            // keys gets case 30; each case replaces all seven fields set above.
            switch (keys+1)
            {
                case 1:

                    riddle_text1 = "Only I have the brains to rule the riddle realm!";
                    riddle_text2 = "What is the name of Owl's pet ghost";
                    riddle_text3 = "that you keep forgetting to feed?";

                    answer1 = "Shoe";
                    answer2 = "Kevin";
                    answer3 = "Torgo";

                    // This case sets 4 rather than 0, 1 or 2, as cases 20 and 25 also do.
                    riddle_answer = 4;
                        break;
                case 2:

                    riddle_text1 = "A question about a vampire's favourite animal:";
                    riddle_text2 = "What color is a giraffe's tongue?";
                    riddle_text3 = "(when it's alive and not drinking paint)";

                    answer1 = "Pink";
                    answer2 = "Yellow";
                    answer3 = "Blue";

                    riddle_answer = 2;
                    break;
                case 3:

                    riddle_text1 = "Quiz sponsored by the Haggis advisory board";
                    riddle_text2 = "Mars has two small moons orbiting it,";
                    riddle_text3 = "which of these isn't one of them?";

                    answer1 = "Phobos";
                    answer2 = "Deimos";
                    answer3 = "Inferno";

                    riddle_answer = 2;
                    break;
                case 4:

                    riddle_text1 = "Question time, Pointless rhyme, it's a crime!";
                    riddle_text2 = "Which bird has the ability to rotate";
                    riddle_text3 = "it's neck 270 degrees in either direction?";

                    answer1 = "Emu";
                    answer2 = "Owl";
                    answer3 = "Ostrich";

                    riddle_answer = 1;
                    break;
                case 5:

                    riddle_text1 = "Brace yourself for....another question!";
                    riddle_text2 = "What is a young kangaroo called?";
                    // An empty third line is kept so a stale line from an earlier riddle is not
                    // left on screen.
                    riddle_text3 = "";

                    answer1 = "Skip'";
                    answer2 = "Joey";
                    answer3 = "Kangling";

                    riddle_answer = 1;
                    break;
                case 6:

                    riddle_text1 = "Cor Blimey! A question approaches!";
                    riddle_text2 = "According to legend, what birds are required";
                    riddle_text3 = "to stay at the Tower of London?";

                    answer1 = "Robins";
                    answer2 = "Ravens";
                    answer3 = "Flamingos";

                    riddle_answer = 1;
                    break;
                case 7:

                    riddle_text1 = "I aint afraid of no trivia questions";
                    riddle_text2 = "If I was Acrophobic,";
                    riddle_text3 = "What would I be scared of?";

                    answer1 = "Heights";
                    answer2 = "Upper case letters";
                    answer3 = "Crowds";

                    riddle_answer = 0;
                    break;
                case 8:

                    riddle_text1 = "I'm starting to get hungry..FOR ANSWERS!";
                    riddle_text2 = "Kulfi is a type of Indian food,";
                    riddle_text3 = "but what kind?";

                    answer1 = "Curry";
                    answer2 = "Dinosaur bacon";
                    answer3 = "Ice cream";

                    riddle_answer = 2;
                    break;
                case 9:

                    riddle_text1 = "Did you pay attention during Optician class?";
                    riddle_text2 = "Which animal has the largest";
                    riddle_text3 = "eyes on Earth?";

                    answer1 = "Elephants";
                    answer2 = "Giant Squid";
                    answer3 = "Killer Eyebeasts";

                    riddle_answer = 1;
                    break;
                case 10:

                    riddle_text1 = "I was a teenage riddlemaster";
                    riddle_text2 = "Which mythological beings are ";
                    riddle_text3 = "also known as lycanthropes?";

                    answer1 = "Vampires";
                    answer2 = "Mega-Ghosts";
                    answer3 = "Werewolves";

                    riddle_answer = 2;
                    break;
                case 11:

                    riddle_text1 = "I like the original stop motion version myself:";
                    riddle_text2 = "In the tale of Jason and the Argonauts,";
                    riddle_text3 = "What was the giant 'Talos' made from?";

                    answer1 = "Gold";
                    answer2 = "Delicious human flesh";
                    answer3 = "Bronze";

                    riddle_answer = 2;
                    break;
                case 12:

                    riddle_text1 = "QUESTIONS FOR THE QUESTION GOD!";
                    riddle_text2 = "They eat ants, termites and are pretty 'aard,";
                    riddle_text3 = "but what are Aardvarks also known as?";

                    answer1 = "Antburu";
                    answer2 = "Antgoblins";
                    answer3 = "Antbears";

                    riddle_answer = 2;
                    break;
                case 13:

                    riddle_text1 = "Get this wrong and you'll know all about it!";
                    riddle_text2 = "What is the second stage of the";
                    riddle_text3 = "'five stages of grief' (AKA: Kubler-Ross model)?";

                    answer1 = "Anger";
                    answer2 = "Bargaining";
                    answer3 = "Ice world";

                    riddle_answer = 0;
                    break;
                case 14:

                    riddle_text1 = "Quack... quack... quack...";
                    riddle_text2 = "Which of these is a species of Duck?";
                    riddle_text3 = "...quack...";

                    answer1 = "Emperor";
                    answer2 = "Mallard";
                    answer3 = "Galapagos";

                    riddle_answer = 1;
                    break;
                case 15:

                    riddle_text1 = "Do you know anything about owls? REALLY?";
                    riddle_text2 = "Your Owlfriend loves to eat marshmallows,";
                    riddle_text3 = "but what do REAL owls tend to eat?";

                    answer1 = "Squid and other cephalopods";
                    answer2 = "Small mammals";
                    answer3 = "Delicious human flesh";

                    riddle_answer = 1;
                    break;
                case 16:

                    riddle_text1 = "Goes great with fish and chips";
                    riddle_text2 = "If I wanted a lot of pickled eggs,";
                    riddle_text3 = "which of these would have the most?";

                    answer1 = "Two dozen pickled eggs";
                    answer2 = "A score of pickled eggs";
                    answer3 = "Half a gross of pickled eggs";

                    riddle_answer = 2;
                    break;
                case 17:

                    riddle_text1 = "Do you have the BRAINS for this undead puzzle?";
                    riddle_text2 = "What was the name of the first motion picture ";
                    riddle_text3 = "to contain Zombies?";

                    answer1 = "White Zombie";
                    answer2 = "Night of the living dead";
                    answer3 = "I was a teenage werewolf";

                    riddle_answer = 0;
                    break;
                case 18:

                    riddle_text1 = "I have the key, the price: one correct answer!";
                    riddle_text2 = "What was the first manned craft to land on ";
                    riddle_text3 = "the moon?";

                    answer1 = "A viking longship";
                    answer2 = "Apollo 11";
                    answer3 = "Voyager";

                    riddle_answer = 1;
                    break;
                case 19:

                    riddle_text1 = "The mind is a prison, and only I have the key!";
                    riddle_text2 = "If you commit a crime in Vatican city, ";
                    riddle_text3 = "Where do you serve your sentence?";

                    answer1 = "In an Italian prison";
                    answer2 = "In the Vatican dungeon";
                    answer3 = "In a gulag on the moon";

                    riddle_answer = 0;
                    break;
                case 20:

                    riddle_text1 = "There is a sale on BRAIN TEASERS today";
                    riddle_text2 = "We all know they are clever girls, ";
                    riddle_text3 = "but should Velociraptors have feathers?";

                    answer1 = "maybe?";
                    answer2 = "Yes, but they are cooler without them";
                    answer3 = "opinion based trivia questions are dumb";

                    riddle_answer = 4;
                    break;
                case 21:

                    riddle_text1 = "Once again, you enter the house of questions!";
                    riddle_text2 = "If I have 15 apples in one hand ";
                    riddle_text3 = "and 12 in the other, what do I have?";

                    answer1 = "20 Apples";
                    answer2 = "1 apple";
                    answer3 = "Large hands";

                    riddle_answer = 2;
                    break;
                case 22:

                    riddle_text1 = "I found that riddles can't replace love";
                    riddle_text2 = "Where did the Aztec people live? ";
                    riddle_text3 = "(aside from the obvious 'Aztec houses')";

                    answer1 = "Mesoamerica";
                    answer2 = "Mesopotamia";
                    answer3 = "Mesozoica";

                    riddle_answer = 0;
                    break;
                case 23:

                    riddle_text1 = "This question is OUT OF THE WORLD!";
                    riddle_text2 = "Which was the first animal ";
                    riddle_text3 = "to enter Earth's orbit?";

                    answer1 = "Maxwell the cow";
                    answer2 = "Laika the dog";
                    answer3 = "Vladimir the bear";

                    riddle_answer = 1;
                    break;
                case 24:

                    riddle_text1 = "This question will give you 'oooooooh?'";
                    riddle_text2 = "Mars is the Roman god of war, ";
                    riddle_text3 = "but Who is the Greek god of war?";

                    answer1 = "Pluto";
                    answer2 = "Ares";
                    answer3 = "Apollo";

                    riddle_answer = 1;
                    break;
                case 25:

                    riddle_text1 = "I bring a question, you bring the answer!";
                    riddle_text2 = "If LaserCat had a sports car, ";
                    riddle_text3 = "what colour would it be?";

                    answer1 = "Red";
                    answer2 = "Blue";
                    answer3 = "Transparent";

                    riddle_answer = 4;
                    break;
                case 26:

                    riddle_text1 = "This riddle will (possibly) melt your brain!";
                    riddle_text2 = "Orangutans are crazy orange apes that";
                    riddle_text3 = "live in the jungle. What do they like to eat?";

                    answer1 = "Delicious Human flesh";
                    answer2 = "Steel";
                    answer3 = "Fruit";

                    riddle_answer = 2;
                    break;
                case 27:

                    riddle_text1 = "Back for more? A fresh riddle for you!";
                    riddle_text2 = "What was the name of the computer that";
                    riddle_text3 = "beat Chess champion Garry Kasparov in 1997?";

                    answer1 = "Deep thought";
                    answer2 = "Deep hurting";
                    answer3 = "Deep blue";

                    riddle_answer = 2;
                    break;
                case 28:

                    riddle_text1 = "Answer my question, and you will go free!";
                    riddle_text2 = "What was the prison island,";
                    riddle_text3 = "Alcatraz Island, also refered to as?";

                    answer1 = "National Treasure";
                    answer2 = "8mm";
                    answer3 = "The Rock";

                    riddle_answer = 2;
                    break;
                case 29:

                    riddle_text1 = "You wanna key? Then I have a question for ye!";
                    riddle_text2 = "In what year did the Battle of Hastings";
                    riddle_text3 = "take place?";

                    answer1 = "1966";
                    answer2 = "1066";
                    answer3 = "2066";

                    riddle_answer = 1;
                    break;
                case 30:

                    riddle_text1 = "Welcome to the riddle realm!";
                    riddle_text2 = "What is considered to be the most";
                    riddle_text3 = "dangerous large animal in Africa?";

                    answer1 = "Hippo";
                    answer2 = "Polar bear";
                    answer3 = "Giraffe";

                    riddle_answer = 0;
                    break;
            }
        }

        public void stopmusic()
        {
        }

        private void musicstop()
        {
            // Only a cue that has been created is treated as needing a stop; a cue fetched fresh
            // from the sound bank and never played skips both steps.
            if (current_cue.IsCreated)
            {
                // stoptracks compares each music cue against the current_cue field, so it disposes
                // only the playing tracks that are not the current one.
                stoptracks(current_cue);
                // stoptracks2 then replaces every music cue that is not playing, which includes
                // stopped ones, so each of them is a fresh cue that Play can start.
                stoptracks2();
            }
        }

        private void music_actions(float v)
        {
            // Runs every call, so a track left playing after a state change is disposed here on
            // the following call, once current_cue already names the new track.
            stoptracks(current_cue);

            if (currentGameState == GameState.InGame)
            {
                if (user_music_volume != 0)
                {
                    // A riddle or boss cue reporting that it is not playing is started and paused
                    // at once, so the Resume calls below have a started cue to continue instead of
                    // starting it over.
                    if (!cue_riddle.IsPlaying)
                    {
                        cue_riddle.Play();
                        cue_riddle.Pause();
                    }
                    if (!cue_boss.IsPlaying)
                    {
                        cue_boss.Play();
                        cue_boss.Pause();
                    }
                }
                // The riddle music resumes only in the room at room_x 14, room_y 15, and only when
                // music volume is nonzero and MediaPlayer.GameHasControl is true, so a user's own
                // playlist is not mixed with it.
                if (level1.room_y == 15 && level1.room_x == 14 && user_music_volume != 0 && MediaPlayer.GameHasControl)
                {
                    cue_riddle.Resume();
                }
                else
                {
                    cue_riddle.Pause();
                }

                // The boss music plays across row 15 for room_x 0 to 9 while bridge is 0, with the
                // same volume and media control checks as the riddle music.
                if (level1.room_y == 15 && level1.room_x < 10 && level1.bridge == 0 && user_music_volume != 0 && MediaPlayer.GameHasControl)
                {
                    cue_boss.Resume();
                }
                else
                {
                    cue_boss.Pause();
                }

                // Any nonzero bridge value pauses the boss cue, matching the bridge == 0 condition
                // above.
                if (level1.bridge != 0)
                {
                    cue_boss.Pause();
                }
            }
            else
            {
                // Outside InGame both overlay cues are paused rather than disposed, so they can
                // resume when play returns.
                if (cue_riddle.IsPlaying)
                {
                    cue_riddle.Pause();
                }
                if (cue_boss.IsPlaying)
                {
                    cue_boss.Pause();
                }
            }

            // Each state check swaps current_cue to that state's track and returns at once; the
            // old track is handled by musicstop while it is still current_cue, and the new one
            // starts on a later call through the block at the end.
            if (currentGameState == GameState.Menu && current_cue != cue_title)
            {
                // Called before the reassignment, so the outgoing cue is excluded from stoptracks
                // and keeps playing until the next call's stoptracks disposes it; for example,
                // Menu to InGame stops the title music one call after current_cue becomes
                // cue_game.
                musicstop();
                current_cue = cue_title;
                return;
            }

            if (currentGameState == GameState.End && current_cue != cue_ending)
            {
                musicstop();
                current_cue = cue_ending;
                return;
            }

            if (currentGameState == GameState.InGame && current_cue != cue_game)
            {
                musicstop();
                current_cue = cue_game;
                return;
            }

            if (currentGameState == GameState.Story && current_cue != cue_story)
            {
                musicstop();
                current_cue = cue_story;
                return;
            }

            // Reached only when current_cue already matches the state; playback is retried each
            // call until the cue reports playing.
            if (!current_cue.IsPlaying)
            {
                // The audio engine is updated before the cue's state is read and Play is called.
                audioEngine.Update();
                // A cue that has never been created is new from the sound bank and is played; a
                // created cue that is not playing and not disposed, such as a paused one, is not
                // restarted here.
                if (current_cue.IsCreated == false)
                {
                    current_cue.Play();
                }
                else if (current_cue.IsDisposed == true)
                {
                    current_cue.Play();
                }
            }
        }

        private void stoptracks(Cue current)
        {
            // A cue that has been stopped cannot simply be played again, so each playing cue other
            // than the current one is disposed and replaced by a new cue fetched by the same sound
            // bank name.
            if (cue_game.IsPlaying && current_cue != cue_game)
            {
                // Dispose comes before the new GetCue so the old instance is released and the
                // field never holds two instances.
                cue_game.Dispose();
                cue_game = soundBank.GetCue("snd_music");
            }
            if (cue_title.IsPlaying && current_cue != cue_title)
            {
                cue_title.Dispose();
                cue_title = soundBank.GetCue("snd_music_title");
            }
            if (cue_ending.IsPlaying && current_cue != cue_ending)
            {
                cue_ending.Dispose();
                cue_ending = soundBank.GetCue("snd_music_end");
            }
            if (cue_story.IsPlaying && current_cue != cue_story)
            {
                cue_story.Dispose();
                cue_story = soundBank.GetCue("snd_music_story");
            }
        }

        private void stoptracks2()
        {
            // Unlike stoptracks, this checks only IsPlaying and not current_cue, so the current
            // cue is also replaced when it is not playing.
            if (!cue_title.IsPlaying)
            {
                cue_title.Dispose();
                cue_title = soundBank.GetCue("snd_music_title");
            }
            if (!cue_game.IsPlaying)
            {
                cue_game.Dispose();
                cue_game = soundBank.GetCue("snd_music");
            }
            if (!cue_ending.IsPlaying)
            {
                cue_ending.Dispose();
                cue_ending = soundBank.GetCue("snd_music_end");
            }
            if (!cue_story.IsPlaying)
            {
                cue_story.Dispose();
                cue_story = soundBank.GetCue("snd_music_story");
            }
        }

        public void fadeactions(GameTime gameTime)
        {

        }

        //draw the bits
        private void drawbits(GameTime gameTime)
        {
            // The fade defaults to 0.2 for every state other than InGame and End, such as Menu and
            // Story.
            float a = 0.2f;
            if (currentGameState == GameState.InGame)
            {
                // Bits are drawn fully opaque during play.
                a = 1f;
            }
            if (currentGameState == GameState.End)
            {
                // The End check comes after the InGame check, but the two states cannot both hold,
                // so their order does not change the result.
                a = 0.1f;
            }
            // Each bit gets the same alpha value and the shared spriteBatch, so this must be
            // called between the spriteBatch's Begin and End.
            foreach (effectBit b in bits)
            {
                b.Draw(gameTime, spriteBatch, a);
            }
        }

        public void reset_bits()
        {
            foreach (effectBit b in bits)
            {
                // Integer division puts each bit at the viewport centre, rounded down; a 1280 by
                // 720 viewport gives (640, 360), and an odd width of 1279 gives 639.
                b.position = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2,
                                         graphics.GraphicsDevice.Viewport.Height / 2);
            }
        }
    }
}
