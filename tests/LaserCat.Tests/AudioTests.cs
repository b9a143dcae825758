/*
 * Builds a game through GameHarness, takes its sound bank out by field name and plays each cue
 * name the game code uses, asserting that every one starts; a name the bank cannot play fails the
 * test.
 */
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace LaserCat.Tests
{
    // the placeholder XACT files: every cue the code names plays from the sound bank, the music in "Music"
    public class AudioTests
    {
        [Fact]
        public void EveryCueTheGameUsesPlaysFromTheSoundBank()
        {
            string[] cues =
            {
                "snd_music", "snd_music_title", "snd_music_story", "snd_music_end", "snd_music_boss", "snd_music_riddle",
                "snd_bridge", "snd_checkpoint", "snd_hurt", "snd_jump", "snd_key", "snd_menuback", "snd_menuoption",
                "snd_menuselect", "snd_pause", "snd_respawn", "snd_teleport_fire", "snd_teleport_prepare", "snd_unpause",
                "snd_walk", "snd_wizzorddie"
            };
            using (var h = new GameHarness())
            {
                SoundBank bank = h.Get<SoundBank>("soundBank");
                foreach (string name in cues)
                {
                    Cue cue = bank.GetCue(name);
                    cue.Play();
                    // The cue name is the assert's message, so a failure says which cue did not
                    // start.
                    Assert.True(cue.IsPlaying, name);
                }
                // Nothing is asserted here: the call going through is the whole check that a Music
                // category exists and takes a volume.
                h.Get<AudioEngine>("audioEngine").GetCategory("Music").SetVolume(0.5f);
            }
        }
    }
}
