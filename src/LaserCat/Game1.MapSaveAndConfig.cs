/*
 * Draws the discovered-room map, reads and writes saved progress through EasyStorage's saveDevice,
 * and reads and writes a plain-text config file holding volumes, resolution, fullscreen state and
 * control bindings, all as Game1 members that share its fields. Save writes key flags, room flags,
 * position, checkpoint and intro flag in a fixed line order, and Load reads them back in the same
 * order. SaveConfig writes label/value line pairs that LoadConfig consumes two lines at a time;
 * any bad or missing value sends LoadConfig to reset_configsave, which rebuilds the defaults and
 * rewrites the file. Every resolution change ends in setResolution, which also picks the zoom.
 * Snow and flake keep a fixed set of particles falling and wrapping inside the level's visible
 * area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using System.IO;
using EasyStorage;
using Microsoft.Xna.Framework.GamerServices;

namespace LaserCat
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        //game state storage

        //start - Story - Pause - Menu - Credits - Exit

        private enum GameState
        {
            /// <summary>
            /// Start is the first member, so it is the value of any GameState field that has not
            /// been assigned.
            /// </summary>
            Start, InGame, Pause, Menu, Credits, Story, Exit, End, End2, Debug, DeleteSave, Options, cantbuy, instructions, memoryerror, teleportmap,bindkeys, bindjoy
        }

        /// <summary>
        /// Static, so every Game1 instance draws from this one generator and its single seed
        /// sequence.
        /// </summary>
        private static Random random = new Random();



        /// <summary>
        /// Linear search of level1.teleport_rooms, whose X and Y hold room coordinates. It returns
        /// true at the first entry equal to (xx, yy) and false for an empty list or no match. The
        /// int arguments are compared to float components by exact equality, so a stored room must
        /// hold whole-number X and Y to match.
        /// </summary>
        private bool is_teleport_location(int xx, int yy)
        {
            bool check = false;
            for (int i = 0; i < level1.teleport_rooms.Count; i++)
            {
                Vector2 new_check = level1.teleport_rooms.ElementAt(i);
                if (new_check.X == xx && new_check.Y == yy)
                {
                    check = true;
                    break;
                }


            }

            return check;
        }

        /// <summary>
        /// teleport_rooms and teleport_points are read as parallel lists: the index of the first
        /// room matching (xx, yy) selects the point at that same index. With no match the fallback
        /// (320, 160) comes back, which looks the same as a room whose point really is (320, 160);
        /// is_teleport_location tells the two cases apart.
        /// </summary>
        private Vector2 get_teleport_position(int xx, int yy)
        {
            Vector2 pos = new Vector2(320,160);
            for (int i = 0; i < level1.teleport_rooms.Count; i++)
            {
                Vector2 new_check = level1.teleport_rooms.ElementAt(i);
                if (new_check.X == xx && new_check.Y == yy)
                {
                    pos = level1.teleport_points.ElementAt(i);
                    break;
                }
            }

            return pos;
        }


        /// <summary>
        /// Draws a 15 by 15 grid with one 32-pixel cell per discovered room, then a legend and the
        /// explored percentage. map_total is recounted from zero on every call. icon_size advances
        /// once per call, and only when the current room is drawn without an active key; that is
        /// what makes the player marker pulse over successive frames. With select true the marker
        /// is grey and a cursor is drawn at (map_select_x, map_select_y); otherwise the marker is
        /// gold and no cursor appears.
        /// </summary>
        private void draw_map(bool select)
        {
            int i = 0, j = 0;
            map_total = 0;
            Color color = Color.White;
            Color color2 = Color.Gray;
            //set up map ref



            Vector2 font_origin = font1.MeasureString("<Start> = Unpause") / 2;

            Vector2 origin = new Vector2(mapgrid.Width / 2, mapgrid.Height / 2);
            Vector2 origin2 = new Vector2(mapkey.Width / 2 + 20, mapkey.Height / 2 - 20);
            Vector2 origin3 = new Vector2(mapkey.Width / 2, mapkey.Height / 2);


            // Places a 480-pixel square (15 cells of 32) centred vertically and left of centre. At
            // 1280x720 this gives (1280*0.40-240, 360-240) = (272, 120).
            mapStartPos = new Vector2(resWidth * 0.40f - 240, resHeight / 2 - 240);


            // The background uses layer depth 0.2, cells 0.5, the player marker 0.6 and the cursor
            // 0.7. These depths set the stacking order only if the sprite batch was begun with a
            // depth-sorting mode.
            spriteBatch.Draw(mapgrid, new Vector2(mapStartPos.X - 68, mapStartPos.Y + 12),
                       null,
                      Color.Gray, 0f,
                     new Vector2(0, 0),
                      1.0f,
                    SpriteEffects.None,
              0.2f);

            // i is the column, compared against room_x, and j the row, compared against room_y;
            // each step moves the cell 32 pixels from mapStartPos.
            while (i < 15)
            {
                j = 0;
                while (j<15)
                {
                    // Only discovered rooms are counted and drawn; undiscovered cells leave the
                    // background showing through.
                    if (check_discovered(i, j))
                    {
                        map_total++;


                        // Base colour priority: checkpoint yellow, then current room white, then
                        // room (9, 1) red to match the legend's red entry, else grey. The branches
                        // below may replace it.
                        if (level1.check_checkpoint_pos(i, j))
                        {
                            color = Color.Yellow;
                        }
                        else if (level1.room_x == i && level1.room_y == j)
                        {
                            color = Color.White;
                        }
                        else if (i == 9 && j == 1)
                        {
                            color = Color.Red;
                        }
                        else
                        {
                            color = Color.Gray;
                        }

                        // In the current room, an active key draws the combined key-and-player
                        // icon in place of the separate pulsing marker.
                        if (level1.room_x == i && level1.room_y == j)
                        {

                            if (level1.check_key_pos(i, j) && level1.check_key_active(i, j))
                            {
                                color = Color.White;
                                spriteBatch.Draw(mapkeyplayer, new Vector2(mapStartPos.X + i * 32,
          mapStartPos.Y + j * 32),
                        null,
                      color, 0f,
                     origin2,
                      2.0f,
                    SpriteEffects.None,
              0.5f);
                            }
                            else
                            {
                                color = Color.White;





                                // Oscillates icon_size in steps of 0.1: it climbs from 2, is
                                // clamped at 3 and turned downward, then is clamped at 2 and
                                // turned upward again, about ten calls each way.
                                icon_size += icon_increase;
                                if (icon_size > 3f)
                                {
                                    icon_size = 3f;
                                    icon_increase = -0.1f;
                                }
                                if (icon_size < 2f)
                                {
                                    icon_size = 2f;
                                    icon_increase = 0.1f;
                                }







                                // The current room's cell is yellow for a checkpoint and grey
                                // otherwise; the white chosen above is not used for this cell.
                                if (level1.check_checkpoint_pos(i, j))
                                {
                                    color = Color.Yellow;

                                    if (is_teleport_location(i, j))
                                    {
                                        color = Color.Yellow;
                                    }

                                    spriteBatch.Draw(mapblank, new Vector2(mapStartPos.X + i * 32,
                                                                mapStartPos.Y + j * 32),
                                                        null,
                                                      color, 0f,
                                                     origin2,
                                                      2.0f,
                                                    SpriteEffects.None,
                                              0.5f);

                                }
                                else
                                {
                                    spriteBatch.Draw(mapblank, new Vector2(mapStartPos.X + i * 32,
                                                                               mapStartPos.Y + j * 32),
                                                                       null,
                                                                     Color.Gray, 0f,
                                                                    origin2,
                                                                     2.0f,
                                                                   SpriteEffects.None,
                                                             0.5f);


                                }
                                // The marker is gold in the plain view and grey while selecting.
                                // color2 keeps this value after the loop, and the cursor below
                                // uses it.
                                color2 = Color.Gray;
                                if (!select)
                                {
                                    color2 = Color.Gold;
                                }
                                spriteBatch.Draw(mapplayer, new Vector2(mapStartPos.X + i * 32 - 40,
                          mapStartPos.Y + j * 32 + 40),
                        null,
                     color2, 0,
                     origin3,
                      icon_size,
                    SpriteEffects.None,
              0.6f);



                            }
                        }
                        else
                        {

                            // Any other discovered room shows the key icon if its key is still
                            // active. Otherwise it shows a blank cell in the base colour, turned
                            // yellow when the room is a teleport location.
                            if (level1.check_key_pos(i, j) && level1.check_key_active(i, j))
                            {
                                color = Color.White;
                                spriteBatch.Draw(mapkey, new Vector2(mapStartPos.X + i * 32,
                                        mapStartPos.Y + j * 32),
                                        null,
                                      color, 0f,
                                     origin2,
                                      2.0f,
                                    SpriteEffects.None,
                              0.5f);
                            }
                            else
                            {
                                if (is_teleport_location(i, j))
                                {
                                    color = Color.Yellow;
                                }


                                spriteBatch.Draw(mapblank, new Vector2(mapStartPos.X + i * 32,
  mapStartPos.Y + j * 32),
        null,
      color, 0,
     origin2,
      2.0f,
    SpriteEffects.None,
              0.5f);
                            }
                        }

                    }
                    j++;
                }
                i++;
            }

            if (select)
            {
                // The cursor turns yellow only over a discovered teleport room. Otherwise it stays
                // grey, since in select mode the loop never sets color2 to anything else.
                if (is_teleport_location(map_select_x, map_select_y) && check_discovered(map_select_x, map_select_y))
                {
                    color2 = Color.Yellow;
                }
                spriteBatch.Draw(mapplayer, new Vector2(mapStartPos.X + map_select_x * 32 - 40,
                                         mapStartPos.Y + map_select_y * 32 + 40),
                       null,
                    color2, 0,
                    origin3,
                      icon_size,
                    SpriteEffects.None,
                            0.7f);
            }



            // Legend: four sample icons in a column at X+500, 50 pixels apart, each with a label
            // at X+610. Every label is offset by font_origin, half the size of the "<Start> =
            // Unpause" text, so all labels shift by the same amount rather than centring on their
            // own width.
            spriteBatch.Draw(mapplayer, new Vector2(mapStartPos.X + 500,
                        mapStartPos.Y + 5),
                    null,
                      Color.White, 0,
                     origin2,
                      2.0f,
                    SpriteEffects.None,
                              0.5f);
            spriteBatch.DrawString(font1, "Cat", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 50), Color.White, 0, font_origin, 1.0f, SpriteEffects.None, 0.5f);

            spriteBatch.Draw(mapkey, new Vector2(mapStartPos.X + 500,
                       mapStartPos.Y + 55),
                   null,
                 Color.White, 0,
                origin2,
                 2.0f,
               SpriteEffects.None,
                         0.5f);
            spriteBatch.DrawString(font1, "Key", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 100), Color.White, 0, font_origin, 1.0f, SpriteEffects.None, 0.5f);


            spriteBatch.Draw(mapblank, new Vector2(mapStartPos.X + 500,
                       mapStartPos.Y + 105),
                   null,
                     Color.Yellow, 0,
                    origin2,
                     2.0f,
                   SpriteEffects.None,
                             0.5f);
            spriteBatch.DrawString(font1, "Checkpoint", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 150), Color.White, 0, font_origin, 1.0f, SpriteEffects.None, 0.5f);

            spriteBatch.Draw(mapblank, new Vector2(mapStartPos.X + 500,
                      mapStartPos.Y + 155),
                  null,
                Color.Red, 0,
               origin2,
                2.0f,
              SpriteEffects.None,
                        0.5f);
            spriteBatch.DrawString(font1, "Owl's Cell", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 200), Color.White, 0, font_origin, 1.0f, SpriteEffects.None, 0.5f);


            // 0.44444444 is about 100/225, so each discovered room of the 15 by 15 grid adds about
            // 0.444 percent. Example: 112 rooms gives 49.77777728, rounded to 49.78; all 225 give
            // 99.999999, which rounds to 100. Any result above 99.6 is shown as 100.
            double percent = 0.44444444 * map_total;

            percent = Math.Round(percent, 2);
            if (percent > 99.6) percent = 100;
            // double.ToString follows the current culture, so the decimal separator shown can
            // differ between systems.
            String percent_s = "Map:" + percent.ToString() + "%";

            spriteBatch.DrawString(font1, percent_s, new Vector2(mapStartPos.X + 610, mapStartPos.Y + 300), Color.White, 0, font_origin, 1.0f, SpriteEffects.None, 0.5f);
        }



        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Returns true only when pc_test is false and Guide.IsTrialMode reports trial mode; with
        /// pc_test set it always returns false.
        /// </summary>
        public bool isTrial()
        {
            bool result = false;
            if (!pc_test)
            {
                if (Guide.IsTrialMode)
                {
                    result = true;
                }

            }

            return result;
        }

        /// <summary>
        /// With no gamer, purchase is refused. Otherwise both the content-purchase privilege and a
        /// Live sign-in are required; the single &amp; evaluates both property reads.
        /// </summary>
        public bool can_buy()
        {
            if (gamer == null)
            {
                return false;
            }
            if (gamer.Privileges.AllowPurchaseContent & gamer.IsSignedInToLive)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Queues an asynchronous write through saveDevice. If saving is nonzero or the device is
        /// not ready, the call does nothing and the save is dropped without notice. The lambda runs
        /// later, on the device's save path, and sets saving to 100 there; Save and SaveConfig both
        /// skip their work while saving is nonzero. ttcp goes into the checkpoint slot, which Load
        /// reads into tcp.
        /// </summary>
        public void Save(int ttcp)
        {
            if (saving == 0)
            {
                if (saveDevice.IsReady)
                {


                    saveDevice.SaveAsync("LaserCatSave", "LaserCatSave.txt", stream =>
                    {
                        Thread.Sleep(50);

                        saving = 100;
                        using (StreamWriter sw = new StreamWriter(stream))
                        {
                            // This line order is the file format: key_state flags, exactly 240
                            // room flags, sx, sy, checkpoint, intro flag. Load reads the same
                            // sequence, so any change here must be made there too.
                            // discovered_rooms must hold at least 240 entries, and bools are
                            // written as "True" or "False".
                            for (int i = 0; i < key_state.Count; i++)
                            {
                                sw.WriteLine(key_state[i]);
                            }
                            for (int i = 0; i < 240; i++)
                            {
                                sw.WriteLine(discovered_rooms[i]);
                            }
                            sw.WriteLine(sx);
                            sw.WriteLine(sy);
                            sw.WriteLine(ttcp);
                            sw.WriteLine(show_intro.ToString());
                        }
                    }
                   );


                }
            }
        }

        /// <summary>
        /// Reads the file in the order Save wrote it and overwrites key_state, discovered_rooms,
        /// sx, sy, tcp and show_intro inside the asynchronous callback, then sets loaded. Only the
        /// exact text "False" becomes false; any other line, including null at end of file, becomes
        /// true. float.Parse and int.Parse throw on a malformed or missing number, and nothing in
        /// this method catches that.
        /// </summary>
        public void Load()
        {
            if (saveDevice.IsReady)
            {

                saveDevice.LoadAsync("LaserCatSave", "LaserCatSave.txt", stream =>
                {
                    Thread.Sleep(50);
                    using (StreamReader sr = new StreamReader(stream))

                    {
                        // Consumes key_state.Count lines, so key_state must have the same size as
                        // when the file was saved, or every later field is read from the wrong
                        // line.
                        for (int i = 0; i < key_state.Count; i++)
                        {
                            string line = sr.ReadLine();
                            if (line == "False")
                            {
                                key_state[i] = false;
                            }
                            else
                            {
                                key_state[i] = true;
                            }
                        }
                        for (int i = 0; i < 240; i++)
                        {
                            string line = sr.ReadLine();
                            if (line == "False")
                            {
                                discovered_rooms[i] = false;
                            }
                            else
                            {
                                discovered_rooms[i] = true;
                            }
                        }
                        sx = float.Parse(sr.ReadLine());
                        sy = float.Parse(sr.ReadLine());
                        // The saved checkpoint goes into tcp. If level1 already exists it is also
                        // copied into the level below; otherwise only the field holds it.
                        tcp = int.Parse(sr.ReadLine());
                        string line2 = sr.ReadLine();
                        if (line2 == "False")
                        {
                            show_intro = false;
                        }
                        else
                        {
                            show_intro = true;
                        }
                        //don't ask...
                        show_intro = false;



                        //this is for restoring the checkpoint stuff
                        loaded = true;
                        if (level1 != null)
                        {
                            level1.tcp = tcp;
                        }
                    }
                }
                );

            }

        }

        /// <summary>
        /// Clears in-memory progress through default_stats and deletes the save file; unlike
        /// reset_save, nothing is written back.
        /// </summary>
        public void remove_save()
        {

            default_stats();

            saveDevice.Delete("LaserCatSave", "LaserCatSave.txt");

        }
        /// <summary>
        /// Restores default progress and writes it out at once, so the stored checkpoint becomes
        /// default_stats' tcp of 43. Save skips the write if saving is nonzero or the device is not
        /// ready.
        /// </summary>
        public void reset_save()
        {
            default_stats();

            Save(tcp);

        }

        //write to config files


        private void WriteConfig(StreamWriter sw, String line1, String line2)
        {
            // Each setting takes two lines, a label followed by its value; LoadConfig depends on
            // this pairing to step over the labels.
            sw.WriteLine(line1);
            sw.WriteLine(line2);
        }

        /// <summary>
        /// Overwrites lasercatconfig.txt in the working directory (FileMode.Create truncates an
        /// existing file). It writes three header lines, then 25 label/value pairs: music volume,
        /// sound, resolution, fullscreen, 11 keyboard bindings and 10 controller bindings.
        /// joy_start is not stored; LoadConfig copies it from joy_map. Nothing is written while
        /// saving is nonzero.
        /// </summary>
        public void SaveConfig()
        {
            if (saving == 0)
            {
                FileStream newfs = new FileStream("lasercatconfig.txt", FileMode.Create);

                // Construct a StreamWriter from the FileStream.
                StreamWriter sw = new StreamWriter(newfs);

                // Write to the file using StreamWriter class method.
                sw.WriteLine("Before manually editing this file, please backup your save and config");
                sw.WriteLine("I only recommend trying to modify these settings here if you're having problems using menus in game");
                sw.WriteLine(".");
                // float.ToString follows the current culture, and LoadConfig's float.Parse reads
                // it back correctly only under a culture with the same decimal separator.
                WriteConfig(sw, "Music volume(0.0 -> 1.0)", user_music_volume.ToString());
                WriteConfig(sw, "Sound (0 or 1)", user_sfx_volume.ToString());
                // Written as WIDTHxHEIGHT, for example "1280x720"; LoadConfig accepts it only if
                // that exact string is in supportedRes.
                WriteConfig(sw, "Resolution:", resWidth.ToString() + "x" + resHeight.ToString());
                // bool.ToString gives "True" or "False", the only two values LoadConfig accepts.
                WriteConfig(sw, "fullscreen(true/false)", graphics.IsFullScreen.ToString());
                WriteConfig(sw, "Left keyboard button", btn_left.ToString());
                WriteConfig(sw, "Right keyboard button", btn_right.ToString());
                WriteConfig(sw, "Up keyboard button", btn_up.ToString());
                WriteConfig(sw, "Down keyboard button", btn_down.ToString());
                WriteConfig(sw, "Jump keyboard button", btn_jump.ToString());
                WriteConfig(sw, "Fall keyboard button", btn_fall.ToString());
                WriteConfig(sw, "Warp keyboard button", btn_warp.ToString());
                WriteConfig(sw, "Save keyboard button", btn_save.ToString());
                WriteConfig(sw, "Start keyboard button", btn_start.ToString());
                WriteConfig(sw, "Back keyboard button", btn_back.ToString());
                WriteConfig(sw, "Map keyboard button", btn_map.ToString());
                WriteConfig(sw, "Left controller button", joy_left.ToString());
                WriteConfig(sw, "Right controller button", joy_right.ToString());
                WriteConfig(sw, "Up controller button", joy_up.ToString());
                WriteConfig(sw, "Down controller button", joy_down.ToString());
                WriteConfig(sw, "Jump controller button", joy_jump.ToString());
                WriteConfig(sw, "Fall controller button", joy_fall.ToString());
                WriteConfig(sw, "Warp controller button", joy_warp.ToString());
                WriteConfig(sw, "Save controller button", joy_save.ToString());
                WriteConfig(sw, "Map controller button", joy_map.ToString());
                WriteConfig(sw, "Back controller button", joy_back.ToString());


                sw.Close();
                newfs.Close();
            }
        }






        /// <summary>
        /// This Enum.Parse overload is case-sensitive and also accepts numeric strings. An
        /// unparseable name, or a null line at end of file (ArgumentNullException is an
        /// ArgumentException), marks the config as failed and returns Escape, which setKeyboard
        /// treats as no value.
        /// </summary>
        private Keys convertKeyboardstr(String str)
        {
            Keys key = Keys.Escape;
            try
            {
                key = (Keys)Enum.Parse(typeof(Keys), str);
            }
            catch (ArgumentException e)
            {
                loadconfigsuccess = false;
                key = Keys.Escape;
            }

            return key;
        }

        /// <summary>
        /// Same pattern for gamepad buttons, with LeftStick returned on failure.
        /// </summary>
        private Buttons convertControllerstr(String str)
        {
            Buttons tbutton = Buttons.LeftStick;
            try
            {
                tbutton = (Buttons)Enum.Parse(typeof(Buttons), str);
            }
            catch (ArgumentException e)
            {
                loadconfigsuccess = false;
                tbutton = Buttons.LeftStick;
            }

            return tbutton;
        }

        /// <summary>
        /// Expects the reader to sit on a value line. It reads that value, then reads and discards
        /// the next line, which is the following setting's label. An Escape result, whether from a
        /// parse failure or a stored "Escape", keeps the current binding, so Escape cannot be
        /// loaded from the file.
        /// </summary>
        private Keys setKeyboard(Keys target, StreamReader sr)
        {
            Keys temp = Keys.Escape;
            Keys ret = target;
            temp = convertKeyboardstr(sr.ReadLine());
            if (temp != Keys.Escape)
            {
                ret = temp;
            }
            sr.ReadLine();

            return ret;
        }

        /// <summary>
        /// Controller counterpart of setKeyboard. LeftStick takes Escape's role, so a stored
        /// LeftStick also leaves the existing button unchanged.
        /// </summary>
        private Buttons setController(Buttons target, StreamReader sr)
        {
            Buttons temp;
            Buttons ret = target;
            temp = convertControllerstr(sr.ReadLine());
            if (temp != Buttons.LeftStick)
            {
                ret = temp;
            }
            sr.ReadLine();
            return ret;
        }

        /// <summary>
        /// Returns part i of a WIDTHxHEIGHT string: for "1280x720", i=0 gives 1280 and i=1 gives
        /// 720. A non-numeric part returns -1 and marks the config as failed.
        /// </summary>
        private int splitStr(String input, int i)
        {
            int tint = -1;
            String[] Res = input.Split('x');
            try
            {
                tint = Int32.Parse(Res[i]);
            }
            catch (FormatException e)
            {
                loadconfigsuccess = false;
            }
            return tint;
        }


        /// <summary>
        /// When supportedRes lists the desktop display mode, that mode is used and toggleFS is
        /// raised if the window is not already fullscreen. Otherwise the first supportedRes entry
        /// is used and the fullscreen state is left alone. setResolution then applies the choice.
        /// </summary>
        private void autoSetRes()
        {

            int width = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            int height = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            String curRes = width.ToString() + "x" + height.ToString();



            if (supportedRes.Contains(curRes))
            {
                resWidth = width;
                resHeight = height;
                if (!graphics.IsFullScreen)
                {
                    toggleFS = true;
                }
            }
            else
            {
                resWidth = splitStr(supportedRes.First(), 0);
                resHeight = splitStr(supportedRes.First(), 1);
            }
            setResolution();

        }
        //central res set

        private void setResolution()
        {

            // Every resolution change passes through here. The zoom checks run in ascending order,
            // so the last threshold passed wins: 1366 wide passes 800 through 1360 and ends at
            // 2.05, and 1920 or wider gives 2.95. Below 800 wide, zoom is not assigned and keeps
            // its previous value.
            graphics.PreferredBackBufferHeight = resHeight;
            graphics.PreferredBackBufferWidth = resWidth;
            graphics.ApplyChanges();
            if (resWidth >= 800)
            {
                zoom = 1.24f;

            }
            if (resWidth >=1024)
            {
                zoom = 1.55f;
            }

            if (resWidth >= 1152)
            {
                zoom = 1.7f;
            }
            if (resWidth >= 1280)
            {
                zoom = 1.95f;
            }
            if (resWidth >= 1360)
            {
                zoom = 2.05f;
            }
            if (resWidth >= 1440)
            {
                zoom = 2.18f;
            }
            if (resWidth >= 1536)
            {
                zoom = 2.34f;
            }
            if (resWidth >= 1600)
            {
                zoom = 2.45f;
            }
            if (resWidth >= 1680)
            {
                zoom = 2.58f;
            }
            if (resWidth >= 1920)
            {
                zoom = 2.95f;
            }
        }


        //load in all config values from config file




        public void LoadConfig()
        {
            // Reads lasercatconfig.txt line by line in the exact layout SaveConfig writes.
            // loadconfigsuccess starts true; any check or helper below can clear it, and a missing
            // file clears it too. When it is cleared, reset_configsave replaces controls and
            // resolution with defaults and rewrites the file. Volumes already parsed, or their 1.0
            // fallbacks, and any toggleFS request are kept. setResolution runs in every case.
            loadconfigsuccess = true;

            Console.WriteLine("load config.");
            if (File.Exists("lasercatconfig.txt"))
            {
                using FileStream newfs = new FileStream("lasercatconfig.txt", FileMode.Open);

                // Construct a StreamReader from the FileStream.
                using StreamReader sr = new StreamReader(newfs);
                // Three header lines plus the music label; they are only echoed to the console.
                Console.WriteLine(sr.ReadLine());  //header stuff
                Console.WriteLine(sr.ReadLine());
                Console.WriteLine(sr.ReadLine());
                Console.WriteLine(sr.ReadLine());

                String mus_line = sr.ReadLine();
                // Skips the sound label between the two volume values.
                Console.WriteLine(sr.ReadLine());
                String sfx_line = sr.ReadLine();

                try
                {
                    user_music_volume = float.Parse(mus_line);

                }
                catch (Exception e)
                {
                    Console.WriteLine("error in music value, using default");
                    loadconfigsuccess = false;
                    user_music_volume = 1.0f;
                }
                try
                {
                    user_sfx_volume = float.Parse(sfx_line);

                }
                catch (Exception e)
                {
                    Console.WriteLine("error in sound value, using default");
                    loadconfigsuccess = false;
                    user_sfx_volume = 1.0f;
                }



                // Skips the resolution label.
                Console.WriteLine(sr.ReadLine());


                String resolution_line = sr.ReadLine();
                Console.WriteLine("resolution = " + resolution_line);
                // The resolution is taken only if the value exactly matches an entry in
                // supportedRes; otherwise the current size stays and the load counts as failed.
                if (supportedRes.Contains(resolution_line))
                {
                    resWidth = splitStr(resolution_line, 0);
                    resHeight = splitStr(resolution_line, 1);
                }
                else { loadconfigsuccess = false; }

                Console.WriteLine(sr.ReadLine()); //fullscreen
                String fullscreen_line = sr.ReadLine();
                Console.WriteLine("full screen input = " + fullscreen_line);
                // toggleFS is raised only when the stored state differs from the current one. Any
                // text other than exactly "True" or "False" counts as a failure.
                if (fullscreen_line == "True")
                {
                    if (!graphics.IsFullScreen)
                    {
                        toggleFS = true;
                    }
                }
                else if (fullscreen_line == "False")
                {
                    if (graphics.IsFullScreen)
                    {
                        toggleFS = true;
                    }
                }
                else
                {
                    loadconfigsuccess = false;
                }

                // Consumes the left-keyboard label so the first setKeyboard call starts on a value
                // line. Each call then eats the next label. The last controller call reads past
                // the final value, where ReadLine returns null without harm.
                Console.WriteLine(sr.ReadLine());
                //controls
                btn_left = setKeyboard(btn_left, sr);
                btn_right = setKeyboard(btn_right, sr);
                btn_up = setKeyboard(btn_up, sr);
                btn_down = setKeyboard(btn_down, sr);
                btn_jump = setKeyboard(btn_jump, sr);
                btn_fall = setKeyboard(btn_fall, sr);
                btn_warp = setKeyboard(btn_warp, sr);
                btn_save = setKeyboard(btn_save, sr);
                btn_start = setKeyboard(btn_start, sr);
                btn_back = setKeyboard(btn_back, sr);
                btn_map = setKeyboard(btn_map, sr);

                joy_left = setController(joy_left, sr);
                joy_right = setController(joy_right, sr);
                joy_up = setController(joy_up, sr);
                joy_down = setController(joy_down, sr);
                joy_jump = setController(joy_jump, sr);
                joy_fall = setController(joy_fall, sr);
                joy_warp = setController(joy_warp, sr);
                joy_save = setController(joy_save, sr);
                joy_map = setController(joy_map, sr);
                joy_back = setController(joy_back, sr);
                // The file has no joy_start line, so start is bound to the same button as map, as
                // in default_controls.
                joy_start = joy_map;




                sr.Close();
                newfs.Close();

            }
            else
            {
                loadconfigsuccess = false;
            }


            if (!loadconfigsuccess)
            {
                Console.WriteLine("Config file is invalid, reseting config save");
                reset_configsave();
            }
            else
            {
                Console.WriteLine("load config successful.");
            }
            setResolution();
            Console.WriteLine("res = " + resWidth.ToString() + "x" + resHeight.ToString());
        }

        /// <summary>
        /// Rebuilds the configuration from defaults: default bindings, resolution from the desktop
        /// mode, then a rewrite of the file. The file is not rewritten while saving is nonzero,
        /// because SaveConfig checks it.
        /// </summary>
        public void reset_configsave()
        {



            default_controls();
            autoSetRes();
            SaveConfig();
        }

        /// <summary>
        /// Bindings used when the config is missing or invalid; on the gamepad, map and start share
        /// the Start button.
        /// </summary>
        public void default_controls()
        {

            //keyboard
            btn_jump = Keys.A;
            btn_fall = Keys.S;
            btn_save = Keys.Q;
            btn_warp = Keys.W;
            btn_left = Keys.Left;
            btn_right = Keys.Right;
            btn_up = Keys.Up;
            btn_down = Keys.Down;
            btn_map = Keys.M;
            btn_start = Keys.Enter;
            btn_back = Keys.D;
            //360 pad
            joy_jump = Buttons.A;
            joy_fall = Buttons.B;
            joy_save = Buttons.Y;
            joy_warp = Buttons.X;
            joy_left = Buttons.DPadLeft;
            joy_right = Buttons.DPadRight;
            joy_up = Buttons.DPadUp;
            joy_down = Buttons.DPadDown;
            joy_map = Buttons.Start;
            joy_start = Buttons.Start;
            joy_back = Buttons.Back;



        }

        /// <summary>
        /// Resets in-memory progress only: every key flag and every discovered-room entry is
        /// cleared, position zeroed, checkpoint set to 43, hardmode turned off and the intro flag
        /// turned on. reset_save and remove_save add the storage step.
        /// </summary>
        public void default_stats()
        {
            show_intro = true;
            for (int i = 0; i < key_state.Count; i++)
            {
                key_state[i] = false;
            }
            for (int i = 0; i < discovered_rooms.Count; i++)
            {
                discovered_rooms[i] = false;
            }
            sx = 0;
            sy = 0;
            tcp = 43;
            hardmode = false;
        }



        /// <summary>
        /// Receives the save device's disconnect event and does nothing with it.
        /// </summary>
        void saveDevice_DeviceDisconnected(object sender, SaveDeviceEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Directs the storage device's prompts to controllingPlayer.
        /// </summary>
        public void SetControllerIndex(object sender, SaveDeviceEventArgs eventArgs)
        {
            eventArgs.PlayerToPrompt = controllingPlayer;
        }



    }

    /// <summary>
    /// A fixed pool of flakes is created once; Update and Draw just forward to each flake. The
    /// viewport size is captured at construction, so a later resolution change does not resize the
    /// area the flakes cover.
    /// </summary>
    class Snow
    {
        List<flake> flakes = new List<flake>();
        public Level level;
        Texture2D texture;
        public int maxWidth;

        public int maxHeight;
        public Snow(Level level, Texture2D tex)
        {

            //initialize
            texture = tex;
            this.level = level;
            maxWidth = level.game.GraphicsDevice.Viewport.Width;
            maxHeight = level.game.GraphicsDevice.Viewport.Height;
            // Starts at 1 and stops before 35, so 34 flakes are created. The Vector2(0, 0) passed
            // in is overwritten by each flake's random start position.
            for (int i = 1; i < 35; i++)
            {
                flakes.Add(new flake(this, new Vector2(0, 0), tex));


            }

        }


        public void Update()
        {
            foreach (flake ex in flakes)
            {
                ex.Update();


            }
        }

        public void UpdateFlake()
        {
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (flake ex in flakes)
            {
                ex.Draw(gameTime, spriteBatch);
            }
        }
    }

    /// <summary>
    /// One particle falling one pixel per Update inside a band that starts at the level's offset_y
    /// and spans the viewport height. When it passes the bottom of the band it restarts at the top
    /// with a fresh random X.
    /// </summary>
    class flake
    {
        // Properties

        public Vector2 position;

        Texture2D texture;
        Vector2 origin;
        public float yForce = -1;
        Snow snow;
        public float xForce;

        Vector2 pos;
        Color color;
        int speed;
        /// <summary>
        /// Private and not assigned anywhere in the class, so it keeps its default of 0 in every
        /// calculation below.
        /// </summary>
        int offset;

        // Constructors
        public flake(Snow snow, Vector2 poss, Texture2D tex)
        {
            // Picks a random start anywhere in the visible area: X in [offset_x, offset_x +
            // maxWidth) and Y in [offset_y, offset_y + maxHeight), using the shared
            // explosion.random generator.
            position = poss;
            this.snow = snow;
            texture = tex;

            position.X = snow.level.offset_x + (float)explosion.random.NextDouble() * snow.maxWidth;
            position.Y = snow.level.offset_y + offset + (float)explosion.random.NextDouble() * snow.maxHeight;
            speed = 1;
            origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);

        }



        /// <summary>
        /// Replaces the texture passed to the constructor with the glow_small content asset and
        /// recomputes origin from it.
        /// </summary>
        public void LoadContent()
        {
            texture = snow.level.Content.Load<Texture2D>("glow_small");

            origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
        }


        public void Update()
        {
            // Example: with offset_y 0 and maxHeight 720, a flake at Y 720 moves to 721, passes
            // the check and restarts at Y 0 with a new X.
            position.Y += speed;
            //this ones falling
            if (position.Y > snow.level.offset_y + offset + snow.maxHeight)
            {
                position.Y = snow.level.offset_y + offset;
                position.X = snow.level.offset_x + (float)explosion.random.NextDouble() * snow.maxWidth;
            }


        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            pos = position;
            origin = new Vector2(texture.Width / 2, texture.Height / 2);


        }



    }
}
