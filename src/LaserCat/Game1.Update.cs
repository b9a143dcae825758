/*
 * Runs the per-frame logic of the game. It begins with shared housekeeping: player sign-in and
 * save loading, the deferred fullscreen toggle, FPS counting, the audio engine tick, controller
 * discovery, rumble and the background particle bits, whose style and colour follow the current
 * state. A switch on currentGameState then reads input and moves between screens. After it come
 * the loading countdown and the menu repeat delay. Edge-triggered input compares against
 * previousPadState and previousKeyboardState, which are written only at the end of Update.
 * selectdelay and the holdstart/holdjump flags are debounce state that all screens share, so a
 * press that changes screen is not read again by the next one.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserCat
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Updates        
        /// <summary>
        /// Called by the framework once per frame. Every branch below counts in frames, not
        /// seconds: selectdelay, storydelay, rumbletime, saving and loading all step by one per
        /// call.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Kept in a field so get_time can report this frame's elapsed milliseconds to code
            // that runs outside Update.
            GT = gameTime;
            #region general
            // On the console path, once a pad has claimed control, this polls each frame for a
            // signed-in gamer at that index. It calls Load as soon as one appears, which also
            // stops the polling because gamer is then non-null.
            if (gamer == null && found_control && !pc_test)
            {
                // Indexing SignedInGamers by the controlling index gives null while that player is
                // not signed in, which is why the check below follows.
                gamer = Gamer.SignedInGamers[controllingPlayer];
                if (gamer != null)
                    Load();
            }

            // found_control is tested first because the save device is created by init_save, which
            // only runs when control is claimed. The loaded flag makes this load happen once, on
            // the first frame the device reports ready.
            if (found_control && !loaded && saveDevice.IsReady)
            {
                Load();
                loaded = true;
            }

            // toggleFS is a one-shot request flag. The toggle is applied here and the flag cleared
            // at once, so one request flips the display mode exactly once.
            if (toggleFS)
            {
                graphics.ToggleFullScreen();
                graphics.ApplyChanges();
                toggleFS = false;
            }

            //FPS Calculations

            //for testing...
            elapseTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Counts Update calls, not drawn frames, so FPS reflects update rate.
            frameCounter++;

            //UPDATE AUDIO
            audioEngine.Update();

            // When more than one second has gathered, FPS takes the count for that window. Both
            // counters then restart from zero, so the fraction above one second is dropped rather
            // than carried into the next window.
            if (elapseTime > 1)
            {
                FPS = frameCounter;
                frameCounter = 0;
                elapseTime = 0;
            }

            //check if it is trial mode
            if (!pc_test) { is_trial = Guide.IsTrialMode; }

            // Alt+F4 quits only while saving is 0. saving is a countdown decremented further down,
            // so the exit is held back until it runs out.
            if (Keyboard.GetState().IsKeyDown(Keys.LeftAlt) && Keyboard.GetState().IsKeyDown(Keys.F4) && saving == 0)
                Exit();

            // get controller state
            GamePadState currentPadState = GamePad.GetState(controllingPlayer);

            // Get analog stick values.
            Vector2 leftThumbstick = currentPadState.ThumbSticks.Left;
            // Once a player owns control, check_controls runs every frame. It switches between
            // keyboard and pad display names as soon as the other device is used.
            if (found_control) { check_controls(currentPadState); }

            #endregion

            // flashing text stuffs
            bgfade += bgfadeamount;
            // Bounces bgfade between about 0 and 1. Adding minus twice the step negates it, so
            // 0.01 becomes -0.01. bgfade can overshoot the range by one step before it turns back.
            if (bgfade > 1 || bgfade < 0)
                bgfadeamount += -bgfadeamount * 2;

            #region check controls            

            //skip controls if testing
            if (pc_test)
                if (!found_control)
                    if (currentPadState.IsButtonDown(joy_start) || Keyboard.GetState().IsKeyDown(btn_start))
                    {
                        // PC path: the first Start press claims control. It reveals every map
                        // room, creates the save device and marks a save as present. selectdelay
                        // 20 stops the same press from acting on the menu during the next 20
                        // frames.
                        found_control = true;
                        selectdelay = 20;
                        discover_all();
                        init_save();
                        got_save = true;
                    }

            // check controls for other players...
            if (!pc_test && !found_control && currentGameState == GameState.Menu)
                for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; ++index)
                    if (GamePad.GetState(index).Buttons.Start == ButtonState.Pressed)
                    {
                        // Console path: the first of pads One to Four found holding Start becomes
                        // the controlling player, and break stops the search. If creating the save
                        // device throws, the game goes to the memoryerror screen instead of
                        // marking got_save.
                        controllingPlayer = index;
                        found_control = true;
                        try
                        {
                            init_save();
                            got_save = true;
                        }
                        catch { currentGameState = GameState.memoryerror; }
                        // Fetched right away so the sign-in check at the top of Update does not
                        // need another frame. It may still be null if that player is not signed
                        // in.
                        gamer = Gamer.SignedInGamers[controllingPlayer];
                        break;
                    }
            #endregion
            #region Generic Updates


            // save debounce
            if (saving > 0)
                saving -= 1;

            // rumble effects
            if (rumbletime > 0)
            {
                // Both motors run at 0.7 for as many frames as rumbletime holds, and the counter
                // drops by one each frame.
                GamePad.SetVibration(controllingPlayer, 0.7f, 0.7f);
                rumbletime -= 1;
            }
            else
            {
                GamePad.SetVibration(controllingPlayer, 0.0f, 0.0f);
            }
            // Outside gameplay the vibration is forced off even while rumbletime is still counting
            // down, so rumble started in game stops when play pauses.
            if (currentGameState != GameState.InGame)
                GamePad.SetVibration(controllingPlayer, 0.0f, 0.0f);

            // bit effect presets
            Color temp_color = Color.Gold;
            // MENU EFFECT
            if (currentGameState == GameState.Menu) { biteffectstyle = "speed"; temp_color = Color.Gold; }
            // PAUSE EFFECT
            if (currentGameState == GameState.Pause) { biteffectstyle = "randomstars"; temp_color = Color.Violet; }
            // STORY EFFECT
            if (currentGameState == GameState.Story) { biteffectstyle = "starfield"; temp_color = Color.White; }
            // END EFFECT
            if (currentGameState == GameState.End) { biteffectstyle = "starfield2"; temp_color = Color.Violet; }
            // LEVEL EFFECT
            if (level1 != null && currentGameState == GameState.InGame && (level1.teleport_fade || level1.room_y == 15)) { biteffectstyle = "starfield"; temp_color = Color.White; }
            // update bits
            foreach (effectBit bit in bits)
            {
                // The style and colour chosen above apply to every bit. States with no preset,
                // such as Options or InGame away from teleports and row 15, keep whatever style
                // the last frame set, while temp_color falls back to Gold.
                bit.Update(biteffectstyle, new Vector2(resWidth, resHeight), game_speed, temp_color);
            }
            #endregion


            // Only the branch for the current state runs. A state changed inside a branch takes
            // effect for input on the next frame, although the common code after the switch still
            // runs this frame.
            switch (currentGameState)
            {
                #region InGame
                // Records the state so Options, Exit, DeleteSave and memoryerror have somewhere to
                // return to.
                case GameState.InGame:
                    // Pause, Menu and InGame are the only states that write PreviousGameState, so
                    // screens opened from one of them go back to it.
                    PreviousGameState = GameState.InGame;

                    // speed up walk-in-text
                    if (riddle_time > 50 && (currentPadState.IsButtonDown(joy_jump) || Keyboard.GetState().IsKeyDown(btn_jump)) && riddle_time < 600)
                        riddle_time = 600;

					// The stick counts past ±0.4, a looser threshold than the 0.8 the menu helpers
					// use. move_left takes a positive amount for left and a negative one for
					// right, and each input that is true makes its own call.
					if (leftThumbstick.X < -0.4 || Keyboard.GetState().IsKeyDown(btn_left))
						level1.player.move_left(1.5f);

					// Mirror of the left check, using the key bound to right and a negative
					// amount.
					if (leftThumbstick.X > 0.4 || Keyboard.GetState().IsKeyDown(btn_right))
						level1.player.move_left(-1.5f);

					// The rebindable pad buttons for left and right are checked apart from the
					// stick, so d-pad bindings also steer.
					if (currentPadState.IsButtonDown(joy_left))
						level1.player.move_left(1.5f);

					if (currentPadState.IsButtonDown(joy_right))
						level1.player.move_left(-1.5f);

					//jump controls
					if (currentPadState.IsButtonDown(joy_jump) || Keyboard.GetState().IsKeyDown(btn_jump))
					{
						// holdjump makes Jump fire once per press. While the button stays down the
						// flag blocks further calls until a frame with the button up clears it.
						if (!holdjump)
							level1.player.Jump();

					// During the owl fight holdjump is not set here, so Jump is called on every
					// frame the button is held.
					if (!owl_game)
						holdjump = true;
					}
                    else
                    {
                        // Any frame without jump input re-arms the jump and calls stopJump, which
                        // runs every frame the button is up.
                        holdjump = false;
                        level1.player.stopJump();
                    }
                    // In trial mode the pad's back button opens the marketplace when can_buy
                    // allows it.
                    if (!pc_test && Guide.IsTrialMode && currentPadState.IsButtonDown(joy_back) && can_buy())
                        Guide.ShowMarketplace(controllingPlayer);

                    // Auto-pauses when the controlling pad disconnects (console only) or the game
                    // window is not active.
                    if ((!currentPadState.IsConnected && !pc_test) || !IsActive)
                    {
                        currentGameState = GameState.Pause;
                        play_cue("snd_pause");
                    }

                    // holdSave follows the save input each frame, so it is true exactly while the
                    // key or button is held.
                    if (currentPadState.IsButtonDown(joy_save) || Keyboard.GetState().IsKeyDown(btn_save))
                        holdSave = true;
                    else
                        holdSave = false;

                    // Warping is only offered while the player stands on a teleporter. The map
                    // cursor starts on the current room.
                    if ((currentPadState.IsButtonDown(joy_warp) || Keyboard.GetState().IsKeyDown(btn_warp)) && level1.on_teleporter)
                    {
                        map_select_x = level1.room_x;
                        map_select_y = level1.room_y;
                        currentGameState = GameState.teleportmap;
                    }

                    // helddown follows the fall input each frame.
                    if (currentPadState.IsButtonDown(joy_fall) || Keyboard.GetState().IsKeyDown(btn_fall))
                        level1.player.helddown = true;
                    else
                        level1.player.helddown = false;

                    // Once the death counter passes 100, jump or fall sets dead to 200 and clears
                    // keys picked up since the last checkpoint. Because this is the head of an
                    // else-if chain, the pause check below cannot run while the death prompt is
                    // shown.
                    if (level1.player.dead > 100)//death timeout
                    {
                        if (currentPadState.IsButtonDown(joy_jump) || currentPadState.IsButtonDown(joy_fall) ||
                            Keyboard.GetState().IsKeyDown(btn_jump) || Keyboard.GetState().IsKeyDown(btn_fall))
                        {
                            // holdstart is set so the same press cannot open the pause menu on the
                            // next frame.
                            level1.player.dead = 200;
                            reset_temp_keys();
                            holdstart = true;
                        }
                    }

                    else if (currentPadState.IsButtonUp(joy_start) && Keyboard.GetState().IsKeyUp(btn_start) && holdstart)
                    {//debounce start key
                        // Start is released on both pad and keyboard, so the pause input is
                        // re-armed.
                        holdstart = false;
                    }

                    else if ((currentPadState.IsButtonDown(joy_map) ||
                        (Keyboard.GetState().IsKeyDown(btn_map) && previousKeyboardState.IsKeyUp(btn_map))
                        || (Keyboard.GetState().IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape))) && !holdstart)
                    {
                        // The pad map button is level-triggered, while the keyboard map key and
                        // Escape need a fresh press. holdstart blocks a held button from reopening
                        // the menu the frame after unpausing. select is reset so the pause menu
                        // opens on Resume.
                        holdstart = true;
                        currentGameState = GameState.Pause;
                        select = 0;
                        play_cue("snd_pause");
                    }

                    //update music - levels 10, 14, and 15 are the no music levels
                    if ((level1.room_y == 11 && level1.room_x == 10) || level1.bridge != 0 ||
                        (level1.room_y == 15 && level1.room_x == 14) || (level1.room_y == 15 && level1.room_x < 10))
                    {
                        //play no soundtrack mix
                        music_actions(0.0f);
                        // These rooms play the silent mix and mute the music category: x 10 on row
                        // 11, x 14 on row 15, any x below 10 on row 15, and any room while bridge
                        // is non-zero.
                        musicCategory.SetVolume(0);
                    }
                    else
                    {
                        // Every other room plays the normal mix at the player's chosen music
                        // volume.
                        music_actions(0.3f);
                        musicCategory.SetVolume(user_music_volume);
                    }


                    // call update on level
                    level1.Update(gameTime);

                    #region Debugging!          
                    // Holding Home and K marks every map room as discovered.
                    if (Keyboard.GetState().IsKeyDown(Keys.Home) && Keyboard.GetState().IsKeyDown(Keys.K))
                    {
                        discover_all();
                    }

                    // Console: opening the system Guide overlay pauses the game, and any exception
                    // from querying Guide is swallowed. PC: losing window focus pauses with the
                    // cursor reset to Resume.
                    if (!pc_test)
                    {
                        try
                        {
                            if (Guide.IsVisible)
                            {
                                currentGameState = GameState.Pause;
                                play_cue("snd_pause");
                                select = 0;
                            }
                        }
                        catch
                        { }
                    }
                    else
                        if (!IsActive)
                        {
                            currentGameState = GameState.Pause;
                            play_cue("snd_pause");
                            select = 0;
                        }

                    #endregion
                    break;
                #endregion
                #region Start
                // Title screen. A fresh press of pad Start, or of the jump or start key, goes to
                // the menu, but only while mFadeIncrement is negative.
                case GameState.Start:
                    if ((currentPadState.IsButtonDown(joy_start) && !previousPadState.IsButtonDown(joy_start)) || (Keyboard.GetState().IsKeyDown(btn_jump) && previousKeyboardState.IsKeyUp(btn_jump)) || (Keyboard.GetState().IsKeyDown(btn_start) && previousKeyboardState.IsKeyUp(btn_start)))
                        if (mFadeIncrement < 0)//debounce
                        {
                            holdstart = true;
                            currentGameState = GameState.Menu;
                        }

                    // Fades the title in and out at twice fade_speed per frame. With the default
                    // 0.005 that is 0.01 a frame, about 100 frames each way. The screen moves on
                    // by itself once the fade-out drops below zero.
                    fade_amount += fade_speed * 2.0f;
                    if (fade_amount > 1.0f) { fade_speed = -fade_speed; }
                    if (fade_amount < 0 && fade_speed < 0)
                        currentGameState = GameState.Menu;
                    break;
                #endregion
                #region Pause
                // Pause menu with three entries: 0 resume, 1 options, 2 exit. Down or right steps
                // forward and up or left steps back, at most once every 10 frames. The entries
                // wrap, so up from 0 goes to 2.
                case GameState.Pause:
                    PreviousGameState = GameState.Pause;
                    if ((generic_cont_down(currentPadState, leftThumbstick) || generic_cont_right(currentPadState, leftThumbstick)) && selectdelay == 0)
                    {
                        // selectdelay 10 is the repeat rate while a direction is held, because the
                        // direction helpers are level-triggered.
                        select++; selectdelay = 10;
                        play_cue("snd_menuoption");
                    }

                    if ((generic_cont_up(currentPadState, leftThumbstick) || generic_cont_left(currentPadState, leftThumbstick)) && selectdelay == 0)
                    {
                        select--; selectdelay = 10;
                        play_cue("snd_menuoption");
                    }

                    //RANGE
                    if (select < 0) { select = 2; }
                    // Wrap is applied after both moves, so holding opposite directions can move
                    // forward and back in one frame.
                    if (select > 2) { select = 0; }

                    //BACK BUTTON FOR MAP
                    if ((currentPadState.IsButtonDown(joy_back) && !previousPadState.IsButtonDown(joy_back)) || (Keyboard.GetState().IsKeyDown(btn_back) && previousKeyboardState.IsKeyUp(btn_back)) || (Keyboard.GetState().IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape)))
                    {
                        // Back or Escape resumes play. holdstart and holdjump are set so the
                        // pressed input neither pauses again nor makes the player jump.
                        holdstart = true;
                        holdjump = true;
                        currentGameState = GameState.InGame;
                        play_cue("snd_unpause");
                    }

                    //CONTROLS
                    if (generic_cont_accept(currentPadState))
                        switch (select)
                        {

                            // Resume: same hand-back as the back button.
                            case 0:
                                {
                                    holdstart = true;
                                    holdjump = true;
                                    currentGameState = GameState.InGame;
                                    play_cue("snd_unpause");
                                    break;
                                }

                            // Options works on tmp_resWidth and tmp_resHeight, a copy of the live
                            // resolution, so cycling sizes changes nothing until Apply is chosen.
                            case 1:
                                {
                                    currentGameState = GameState.Options;
                                    selectdelay = 10;
                                    play_cue("snd_menuselect");
                                    select = 0;
                                    tmp_resWidth = resWidth;
                                    tmp_resHeight = resHeight;
                                    break;
                                }

                            // Because PreviousGameState is Pause here, confirming on the Exit
                            // screen returns to the menu instead of quitting the program.
                            case 2:
                                {
                                    holdstart = true;
                                    currentGameState = GameState.Exit;
                                    select = 0;
                                    play_cue("snd_menuselect");
                                    break;
                                }
                        }// end select switch

                    //update music - levels 10, 14, and 15 are the no music levels
                    if ((level1.room_y == 11 && level1.room_x == 10) || level1.bridge != 0 ||
                        (level1.room_y == 15 && level1.room_x == 14) || (level1.room_y == 15 && level1.room_x < 10))
                    {
                        //play no soundtrack mix
                        music_actions(0.0f);
                        // While paused, silent rooms stay muted.
                        musicCategory.SetVolume(0);
                    }
                    else
                        if (user_music_volume > 0.0f)
                    {
                        music_actions(0.3f);
                        // Other rooms play at a quarter of the player's volume. When that volume
                        // is 0 neither branch runs and the music settings are left as they were.
                        musicCategory.SetVolume(user_music_volume / 4);
                    }

                    break;
                #endregion
                #region Menu
                // Main menu with seven entries: 0 start, 1 instructions, 2 buy, 3 credits, 4
                // options, 5 delete save, 6 exit.
                case GameState.Menu:
                    PreviousGameState = GameState.Menu;
                    // The logo bobs between Y 190 and 210 by 0.5 per frame, reversing by negation
                    // just as bgfade does.
                    Logo_pos.Y += logo_dir;
                    if ((Logo_pos.Y) > 210 || Logo_pos.Y < 190)
                        logo_dir += -logo_dir * 2;
                    // Menu input is ignored until a player has claimed control and while a load is
                    // running.
                    if (found_control && loading == 0)
                    {
                        // Confirm is handled before navigation, so a confirm and a move in the
                        // same frame act on the entry that was highlighted before the move.
                        if (generic_cont_accept(currentPadState) && selectdelay == 0)
                        {
                            play_cue("snd_menuselect");
                            switch (select)
                            {
                                case 0:
                                    // Without the intro, loading = 1 starts the countdown after
                                    // the switch and Load is also called now. With the intro, the
                                    // story plays first and show_intro is cleared, so later starts
                                    // skip it.
                                    if (!show_intro)
                                    {
                                        // Any non-zero loading value also blocks menu input at the
                                        // top of this case.
                                        loading = 1;
                                        get_loadmessage();
                                        Load();
                                    }
                                    else
                                    {//start game - check skip intro
                                        storydelay = 100;
                                        storypart = 0;
                                        show_intro = false;
                                        currentGameState = GameState.Story;
                                    }
                                    mAlphaValue = 0;
                                    break;

                                case 1:
                                    currentGameState = GameState.instructions;
                                    break;


                                // On the console the buy entry opens the marketplace only when a
                                // gamer is signed in, may buy content and can_buy agrees;
                                // otherwise the cantbuy screen shows. On PC it does nothing.
                                case 2://if play as demo is selected
                                    if (!pc_test)
                                    {
                                        if (gamer != null && gamer.Privileges.AllowPurchaseContent && can_buy())
                                            Guide.ShowMarketplace(controllingPlayer);
                                        else
                                            currentGameState = GameState.cantbuy;
                                    }
                                    break;

                                case 3://credits
                                    currentGameState = GameState.Credits;
                                    break;

                                // Opening options from the menu copies the live resolution into
                                // the temporary holders, as the pause path does.
                                case 4://options menu
                                    currentGameState = GameState.Options;
                                    selectdelay = 10;
                                    select = 0;
                                    tmp_resHeight = resHeight;
                                    tmp_resWidth = resWidth;
                                    break;

                                // Delete save is reachable on PC, and on the console only outside
                                // trial mode.
                                case 5://delete save
                                    if (!pc_test)
                                    {
                                        if (!Guide.IsTrialMode)
                                        {
                                            currentGameState = GameState.DeleteSave;
                                        }
                                    }
                                    else
                                    {
                                        currentGameState = GameState.DeleteSave;
                                    }
                                    break;

                                case 6://end game
                                    currentGameState = GameState.Exit;
                                    break;
                            }
                        }
                        //down/right button
                        if ((generic_cont_down(currentPadState, leftThumbstick) || generic_cont_right(currentPadState, leftThumbstick)) && selectdelay == 0)
                        {
                            // Navigation skips entries that are hidden in the current mode: buy
                            // (2) in the full version and on PC, and delete save (5) in trial
                            // mode. For example, in the full version moving down from 1 lands on 2
                            // and is pushed on to 3.
                            select++; selectdelay = 10;
                            play_cue("snd_menuoption");
                            if (!pc_test)
                            {
                                if ((!Guide.IsTrialMode && select == 2))
                                    select = 3;

                                if ((Guide.IsTrialMode && select == 5))
                                    select = 6;
                            }
                            else
                            {
                                if (select == 2)
                                    select = 3;
                            }
                        }
                        //up/left button
                        if ((generic_cont_up(currentPadState, leftThumbstick) || generic_cont_left(currentPadState, leftThumbstick)) && selectdelay == 0)
                        {
                            // Skipping upward mirrors the downward case, so in trial mode moving
                            // up from 6 lands on 5 and is pushed on to 4.
                            select--; selectdelay = 10;
                            play_cue("snd_menuoption");
                            if (!pc_test)
                            {
                                if ((!Guide.IsTrialMode && select == 2))
                                    select = 1;

                                if ((Guide.IsTrialMode && select == 5))
                                    select = 4;
                            }
                            else
                            {
                                if (select == 2)
                                    select = 1;
                            }
                        }

                        //RANGE LIMITS
                        if (select < 0) { select = 6; }
                        // Wrap runs after the skip, and since 0 and 6 are never hidden, wrapping
                        // cannot land on a skipped entry.
                        if (select > 6) { select = 0; }
                    }
                    // The menu always plays music at the full user volume, including before
                    // control is found.
                    musicCategory.SetVolume(user_music_volume);
                    music_actions(0.3f);
                    break;
                #endregion
                #region Credits
                // Credits: cancel, or Escape held, returns to the menu.
                case GameState.Credits:
                    if (generic_cont_cancel(currentPadState) || Keyboard.GetState().IsKeyDown(Keys.Escape))
                    {
                        holdstart = true;
                        currentGameState = GameState.Menu;
                        play_cue("snd_menuback");
                    }

                    // storydelay counts down each frame and stops at -1000. The Story and End
                    // screens reset anything below 0 to 0 when they next run.
                    if (storydelay > -1000)
                        storydelay -= 1;

                    //update music
                    music_actions(0.3f);

                    break;
                #endregion
                #region instructions
                case GameState.instructions:
                    if (generic_cont_cancel(currentPadState) || Keyboard.GetState().IsKeyDown(Keys.Escape))
                    {
                        holdstart = true;
                        currentGameState = GameState.Menu;
                        play_cue("snd_menuback");
                    }

                    //update music
                    music_actions(0.3f);
                    break;
                #endregion
                #region cant buy
                // Shown when buying is not possible. Only the cancel inputs leave it, and Escape
                // is not checked here.
                case GameState.cantbuy:
                    if (generic_cont_cancel(currentPadState))
                    {
                        holdstart = true;
                        currentGameState = GameState.Menu;
                        play_cue("snd_menuback");
                    }

                    //update music
                    music_actions(0.3f);
                    break;
                #endregion
                #region memory error
                case GameState.memoryerror:
                    // Returns to whichever of Menu, Pause or InGame was last recorded.
                    if (generic_cont_cancel(currentPadState))
                    { try { currentGameState = PreviousGameState; } catch { } }
                    //update music
                    music_actions(0.3f);
                    break;
                #endregion
                #region options
                // Options list with nine rows: 0 music volume, 1 sound effects on/off, 2
                // fullscreen, 3 cycle resolution, 4 apply resolution, 5 bind keys, 6 bind pad, 7
                // reset config, 8 save config and return.
                case GameState.Options:
                    if (generic_cont_down(currentPadState, leftThumbstick) && selectdelay == 0)
                    {
                        select++;
                        selectdelay = 10;
                        play_cue("snd_menuoption");
                    }
                    if (generic_cont_up(currentPadState, leftThumbstick) && selectdelay == 0)
                    {
                        select--;
                        selectdelay = 10;
                        play_cue("snd_menuoption");
                    }
                    if (generic_cont_left(currentPadState, leftThumbstick) && selectdelay == 0)
                    {
                        // Left and right change the volume only on row 0. On other rows they still
                        // start the 10-frame delay without changing anything.
                        if (select == 0) { user_music_volume -= 0.1f; play_cue("snd_menuselect"); }
                        selectdelay = 10;
                    }
                    if (generic_cont_right(currentPadState, leftThumbstick) && selectdelay == 0)
                    {
                        if (select == 0) { user_music_volume += 0.1f; play_cue("snd_menuselect"); }
                        selectdelay = 10;
                    }
                    if (generic_cont_accept(currentPadState) && selectdelay == 0)
                    {
                        if (select == 1)
                        {
                            // Sound effects are a two-value toggle. The cue after switching on
                            // plays because play_cue requires a volume of exactly 1; switching off
                            // plays nothing.
                            if (user_sfx_volume == 0) { user_sfx_volume = 1; play_cue("snd_menuselect"); }
                            else user_sfx_volume = 0;
                            selectdelay = 10;
                        }
                        else if (select == 2)
                        {
                            // Applied at once, unlike resolution, which has separate cycle and
                            // apply rows.
                            graphics.ToggleFullScreen();
                            graphics.ApplyChanges();
                            selectdelay = 10;
                            play_cue("snd_menuback");
                        }
                        else if (select == 3)
                        {
                            // Finds the pending resolution in supportedRes by comparing splitStr
                            // part 0 with the width and part 1 with the height. It then steps to
                            // the next entry, wrapping to 0 after the last. If the pending size is
                            // not in the list the loop ends at Count and the choice resets to
                            // index 0. Example: 1280x720 at index 4 becomes 1280x800, and
                            // 1920x1200 at index 13 becomes 800x600.
                            int index;
                            for (index = 0; index < supportedRes.Count; index++)
                            {
                                if (tmp_resWidth == splitStr(supportedRes[index], 0) &&
                                    tmp_resHeight == splitStr(supportedRes[index], 1))
                                {
                                    break;
                                }
                            }
                            if (index >= supportedRes.Count - 1) { index = 0; }
                            else index++;
                            tmp_resWidth = splitStr(supportedRes[index], 0);
                            tmp_resHeight = splitStr(supportedRes[index], 1);
                            selectdelay = 10;
                            play_cue("snd_menuback");
                        }
                        else if (select == 4)
                        {//apply resolution                            

                            // Copies the pending size to the live fields and applies it. The story
                            // frame rectangles are then recomputed from the new viewport, using
                            // the story image in sp for the frame size.
                            resHeight = tmp_resHeight;
                            resWidth = tmp_resWidth;
                            setResolution();
                            setStoryBorders(graphics.GraphicsDevice.Viewport.Width,
                                    graphics.GraphicsDevice.Viewport.Height, sp);

                            selectdelay = 10;
                            play_cue("snd_menuback");
                        }
                        else if (select == 5)
                        {//bind keys
                            // The state is switched to bindkeys before check_controls runs, so its
                            // device auto-detect is skipped and the PC_controls value set here
                            // decides which names dsp_* show.
                            holdstart = true;
                            currentGameState = GameState.bindkeys;
                            PC_controls = true;
                            check_controls(currentPadState);
                            keybindstate = 0;
                            select = 0;
                            selectdelay = 10;
                            play_cue("snd_menuback");
                        }

                        else if (select == 6)
                        {//bind joypad buttons
                            // Same as the keyboard row, but with pad names shown.
                            holdstart = true;
                            currentGameState = GameState.bindjoy;
                            PC_controls = false;
                            check_controls(currentPadState);
                            keybindstate = 0;
                            select = 0;
                            selectdelay = 10;
                            play_cue("snd_menuback");
                        }

                        else if (select == 7)
                        {
                            // Resets the saved configuration through reset_configsave and returns
                            // to the screen that opened options.
                            holdstart = true;
                            currentGameState = PreviousGameState;
                            reset_configsave();
                            selectdelay = 10;
                            play_cue("snd_menuback");
                        }

                        else if (select == 8)
                        {
                            // Keeps the current settings with SaveConfig, then returns.
                            holdstart = true;
                            currentGameState = PreviousGameState;
                            selectdelay = 10;
                            SaveConfig();
                            play_cue("snd_menuback");
                        }
                    }

                    // Cancel or Escape returns without calling SaveConfig. The changed fields are
                    // not rolled back.
                    if ((generic_cont_cancel(currentPadState) || Keyboard.GetState().IsKeyDown(Keys.Escape)) && selectdelay == 0)
                    {
                        holdstart = true;
                        currentGameState = PreviousGameState;
                        selectdelay = 10;
                        play_cue("snd_menuback");
                    }
                    // Volume steps of 0.1 can go past 0 or 1, so both volumes are clamped after
                    // any change.
                    if (user_sfx_volume < 0) user_sfx_volume = 0;
                    if (user_music_volume < 0) user_music_volume = 0;
                    if (user_sfx_volume > 1) user_sfx_volume = 1;
                    if (user_music_volume > 1) user_music_volume = 1;

                    //range limits
                    if (select < 0) select = 8;
                    // Wraps the cursor over the nine rows.
                    if (select > 8) select = 0;

                    //specific volume changes
                    musicCategory.SetVolume(user_music_volume);

                    //play music
                    music_actions(0.3f);
                    break;
                #endregion
                #region bind keys
                // One handler serves both binding screens. currentGameState decides whether a key
                // or a pad button is captured, and keybindstate runs a four-step cycle: 0 pick a
                // row, -1 wait for release, 1 capture, -2 wait for release again.
                case GameState.bindkeys:
                case GameState.bindjoy:
                    //check if any buttons are pressed
                    bool joyPressed = true;
                    // Finds the first held pad button in a fixed order, A first and Back last, and
                    // sets joyPressed when one is found. Triggers are not scanned, so they cannot
                    // be bound.
                    Buttons tmp_button = Buttons.A;
                    if (currentPadState.IsButtonDown(Buttons.A))
                        tmp_button = Buttons.A;
                    else if (currentPadState.IsButtonDown(Buttons.B))
                        tmp_button = Buttons.B;
                    else if (currentPadState.IsButtonDown(Buttons.X))
                        tmp_button = Buttons.X;
                    else if (currentPadState.IsButtonDown(Buttons.Y))
                        tmp_button = Buttons.Y;
                    else if (currentPadState.IsButtonDown(Buttons.DPadDown))
                        tmp_button = Buttons.DPadDown;
                    else if (currentPadState.IsButtonDown(Buttons.DPadUp))
                        tmp_button = Buttons.DPadUp;
                    else if (currentPadState.IsButtonDown(Buttons.DPadLeft))
                        tmp_button = Buttons.DPadLeft;
                    else if (currentPadState.IsButtonDown(Buttons.DPadRight))
                        tmp_button = Buttons.DPadRight;
                    else if (currentPadState.IsButtonDown(Buttons.LeftShoulder))
                        tmp_button = Buttons.LeftShoulder;
                    else if (currentPadState.IsButtonDown(Buttons.RightShoulder))
                        tmp_button = Buttons.RightShoulder;
                    else if (currentPadState.IsButtonDown(Buttons.LeftStick))
                        tmp_button = Buttons.LeftStick;
                    else if (currentPadState.IsButtonDown(Buttons.RightStick))
                        tmp_button = Buttons.RightStick;
                    else if (currentPadState.IsButtonDown(Buttons.Start))
                        tmp_button = Buttons.Start;
                    else if (currentPadState.IsButtonDown(Buttons.Back))
                        tmp_button = Buttons.Back;
                    else
                        joyPressed = false;

                    // Picking stage: rows 0 to 9 are the bindable actions and row 10 returns to
                    // options. Moving is allowed only in this stage, so select cannot change while
                    // a capture is under way.
                    if (keybindstate == 0)//OBTAIN COMMANDS
                    {
                        if (generic_cont_down(currentPadState, leftThumbstick) && selectdelay == 0)
                        {
                            select++;
                            selectdelay = 10;
                            play_cue("snd_menuoption");
                        }
                        if (generic_cont_up(currentPadState, leftThumbstick) && selectdelay == 0)
                        {
                            select--;
                            selectdelay = 10;
                            play_cue("snd_menuoption");
                        }

                        if (generic_cont_accept(currentPadState) && selectdelay == 0)
                        {
                            if (select == 10)
                            {
                                holdstart = true;
                                currentGameState = GameState.Options;
                                select = 0;
                                selectdelay = 10;
                                play_cue("snd_menuback");
                            }
                            else
                            {
                                // Going to -1 first makes the player let go of the confirm input,
                                // so it is not captured as the new binding.
                                keybindstate = -1;
                                rebindkeytarget = select;
                            }
                        }

                    }//end keybind 0

                    else if (keybindstate == -1)//RELEASE KEY
                    {
                        // Keyboard mode moves on once no key at all is held. Escape cancels the
                        // rebind.
                        if (currentGameState == GameState.bindkeys)
                        {
                            //cancel rebind                            
                            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                                keybindstate = -2;
                            else
                                if (Keyboard.GetState().GetPressedKeys().Length == 0)
                                    keybindstate = 1;
                        }
                        else if (currentGameState == GameState.bindjoy)
                        {
                            // Pad mode moves on once no scanned button is held. Escape or a
                            // left-stick click cancels.
                            if (Keyboard.GetState().IsKeyDown(Keys.Escape) || currentPadState.IsButtonDown(Buttons.LeftStick))
                                keybindstate = -2;
                            else
                                if (!joyPressed)
                                    keybindstate = 1;
                        }
                    }//end keybindstate -1
                    else if (keybindstate == 1)//Await input
                    {
                        //cancel rebind
                        if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                            keybindstate = -2;
                        else if (currentGameState == GameState.bindkeys)
                        {
                            // Escape is tested first, so it cancels and can never be bound.
                            // Otherwise the first entry of the pressed-key array is taken when
                            // several keys are down.
                            if (Keyboard.GetState().GetPressedKeys().Length != 0)
                            {
                                // Row order for rebindkeytarget: 0 up, 1 down, 2 left, 3 right, 4
                                // jump, 5 fall, 6 save, 7 warp, 8 map, 9 back. Start, yes and no
                                // are not rebindable here.
                                Keys temp_key = Keyboard.GetState().GetPressedKeys().First();
                                if (rebindkeytarget == 0)
                                    btn_up = temp_key;
                                else if (rebindkeytarget == 1)
                                    btn_down = temp_key;
                                else if (rebindkeytarget == 2)
                                    btn_left = temp_key;
                                else if (rebindkeytarget == 3)
                                    btn_right = temp_key;
                                else if (rebindkeytarget == 4)
                                    btn_jump = temp_key;
                                else if (rebindkeytarget == 5)
                                    btn_fall = temp_key;
                                else if (rebindkeytarget == 6)
                                    btn_save = temp_key;
                                else if (rebindkeytarget == 7)
                                    btn_warp = temp_key;
                                else if (rebindkeytarget == 8)
                                    btn_map = temp_key;
                                else if (rebindkeytarget == 9)
                                    btn_back = temp_key;

                                // Moving to -2 makes the new key be released before the picking
                                // stage reads input again.
                                keybindstate = -2;
                            }//end if keypressed      
                        }//end if state key
                        else if (currentGameState == GameState.bindjoy)
                        {
                            // Takes the button found by the scan above, using the same row order
                            // as the keyboard branch.
                            if (joyPressed)
                            {
                                if (rebindkeytarget == 0)
                                    joy_up = tmp_button;
                                else if (rebindkeytarget == 1)
                                    joy_down = tmp_button;
                                else if (rebindkeytarget == 2)
                                    joy_left = tmp_button;
                                else if (rebindkeytarget == 3)
                                    joy_right = tmp_button;
                                else if (rebindkeytarget == 4)
                                    joy_jump = tmp_button;
                                else if (rebindkeytarget == 5)
                                    joy_fall = tmp_button;
                                else if (rebindkeytarget == 6)
                                    joy_save = tmp_button;
                                else if (rebindkeytarget == 7)
                                    joy_warp = tmp_button;
                                else if (rebindkeytarget == 8)
                                    joy_map = tmp_button;
                                else if (rebindkeytarget == 9)
                                    joy_back = tmp_button;

                                keybindstate = -2;
                            }//end if joy input
                        }//end if state joy
                    }//end keybindstate 1
                    else if (keybindstate == -2)//await release
                    {
                        // Returns to picking only when both the keyboard and the pad are idle.
                        if (Keyboard.GetState().GetPressedKeys().Length == 0 && !joyPressed)
                            keybindstate = 0;
                    }//end keybindstate -2


                    //range limits
                    if (select < 0) select = 10;
                    // Wraps over the eleven rows, 0 to 10.
                    if (select > 10) select = 0;
                    break;
                #endregion
                #region Story
                // Intro story pages. The jump release re-arms input. storydelay must count down to
                // 0 before a confirm turns the page, which gives each page 100 frames.
                case GameState.Story:
                    //debounce
                    if (currentPadState.IsButtonUp(joy_jump) && Keyboard.GetState().IsKeyUp(btn_jump) && holdstart)
                        holdstart = false;

                    //decrement story line
                    if (storydelay > 0 && loading == 0)
                        storydelay -= 1;

                    //reset debounce
                    if (storydelay < 0 || storydelay > 1000)
                        storydelay = 0;


                    // Each page turn raises storypart. From the menu it starts at 0, so the sixth
                    // confirm makes it 6 and starts the load; reset_save starts a fresh save.
                    // During loading, storydelay stays at 100 because the countdown above is
                    // skipped, so no further pages can be turned.
                    if (storydelay == 0 && generic_cont_accept(currentPadState) && !holdstart)
                    {
                        holdstart = true;
                        storypart++;
                        play_cue("snd_menuselect");
                        storydelay = 100;
                        if (storypart > 5)
                        {
                            loading = 1;
                            get_loadmessage();
                            reset_save();
                        }
                    }
                    //update music
                    musicCategory.SetVolume(user_music_volume);
                    music_actions(0.3f);
                    break;
                #endregion Story
                #region Exit
                // Quit prompt. Yes (the Y button or Y key) quits the program only when it was
                // opened from the menu. From elsewhere, yes goes to the menu. No (B or N) returns
                // to the screen that opened it.
                case GameState.Exit:
                    if (currentPadState.IsButtonUp(joy_jump) && Keyboard.GetState().IsKeyUp(btn_jump) &&
                        holdstart)
                        holdstart = false;

                    if (generic_cont_y(currentPadState))
                    {
                        holdstart = true;
                        if (PreviousGameState == GameState.Menu)
                        {
                            play_cue("snd_menuselect");
                            Exit();
                        }
                        else
                        {
                            play_cue("snd_menuselect");
                            currentGameState = GameState.Menu;
                        }
                    }
                    else if (generic_cont_n(currentPadState))
                    {
                        holdstart = true;
                        currentGameState = PreviousGameState;
                        play_cue("snd_menuback");
                    }
                    break;
                #endregion
                #region teleportmap
                // Teleport map. Fall cancels, level-triggered on the pad but needing a fresh key
                // press. Jump teleports only when no teleport fade is running and the highlighted
                // room is a discovered teleport location.
                case GameState.teleportmap:

                    if (currentPadState.IsButtonDown(joy_fall) || (Keyboard.GetState().IsKeyDown(btn_fall) && previousKeyboardState.IsKeyUp(btn_fall)))
                    {
                        currentGameState = GameState.InGame;
                    }
                    else if ((currentPadState.IsButtonDown(joy_jump) || (Keyboard.GetState().IsKeyDown(btn_jump)
                        && previousKeyboardState.IsKeyUp(btn_jump)))
                        && !level1.teleport_fade && is_teleport_location(map_select_x, map_select_y) && 
                        check_discovered(map_select_x, map_select_y))
                    {
                        // Hands the target room and its arrival position to the level and starts
                        // its teleport fade. holdjump keeps the jump press from also making the
                        // player jump.
                        Vector2 temp_xy = get_teleport_position(map_select_x, map_select_y);
                        currentGameState = GameState.InGame;
                        level1.teleport_target = new Vector2(map_select_x, map_select_y);
                        level1.teleport_target_pos = temp_xy;
                        level1.teleport_fade = true;
                        holdjump = true;
                        play_cue("snd_teleport_prepare");
                        reset_bits();
                    }

                    // The cursor moves one room per 10 frames.
                    if (generic_cont_left(currentPadState, leftThumbstick) && selectdelay == 0f)
                    { map_select_x--; play_cue("snd_menuselect"); selectdelay = 10; }
                    if (generic_cont_right(currentPadState, leftThumbstick) && selectdelay == 0f)
                    { map_select_x++; play_cue("snd_menuselect"); selectdelay = 10; }
                    if (generic_cont_down(currentPadState, leftThumbstick) && selectdelay == 0f)
                    { map_select_y++; play_cue("snd_menuselect"); selectdelay = 10; }
                    if (generic_cont_up(currentPadState, leftThumbstick) && selectdelay == 0f)
                    { map_select_y--; play_cue("snd_menuselect"); selectdelay = 10; }

                    // Both axes wrap within 0 to 14, the 15-by-15 room grid that check_discovered
                    // also walks.
                    if (map_select_x > 14) { map_select_x = 0; }
                    if (map_select_x < 0) { map_select_x = 14; }
                    if (map_select_y > 14) { map_select_y = 0; }
                    if (map_select_y < 0) { map_select_y = 14; }
                    break;
                #endregion
                #region DeleteSave
                // Delete confirm. The first frame after jump is released only clears holdstart.
                // Deleting then needs save and warp held together on the pad, or Q, W, O and P all
                // held on the keyboard. Back returns without deleting.
                case GameState.DeleteSave:
                    //debounce
                    if (currentPadState.IsButtonUp(joy_jump) && Keyboard.GetState().IsKeyUp(btn_jump) && holdstart)
                    {
                        holdstart = false;
                    }
                    else
                        if (((currentPadState.IsButtonDown(joy_save) && currentPadState.IsButtonDown(joy_warp)) ||
                        (Keyboard.GetState().IsKeyDown(Keys.Q) && Keyboard.GetState().IsKeyDown(Keys.W) &&
                        Keyboard.GetState().IsKeyDown(Keys.O) && Keyboard.GetState().IsKeyDown(Keys.P))) && !holdstart)
                        {
                            holdstart = true;
                            remove_save();
                            currentGameState = GameState.Menu;
                            play_cue("snd_hurt");
                        }
                        else if ((currentPadState.IsButtonDown(joy_back) ||
                              Keyboard.GetState().IsKeyDown(btn_back)) && !holdstart)
                        {
                            holdstart = true;
                            currentGameState = PreviousGameState;
                        }

                    //update music
                    music_actions(0.3f);
                    break;
                #endregion
                #region End part 1
                // First ending part: paged like the intro. endgame sets storypart to 0, so the
                // fifth confirm makes it 5 and moves on to End2.
                case GameState.End:

                    //debounce
                    if (currentPadState.IsButtonUp(joy_jump) && Keyboard.GetState().IsKeyUp(btn_jump) && holdstart)
                        holdstart = false;

                    //decrement story line
                    if (storydelay > 0 && loading == 0)
                        storydelay -= 1;

                    //reset debounce
                    if (storydelay < 0 || storydelay > 1000)
                        storydelay = 0;


                    if (storydelay == 0 && generic_cont_accept(currentPadState) && !holdstart)
                    {
                        holdstart = true;
                        storypart++;
                        play_cue("snd_menuselect");
                        storydelay = 100;
                        if (storypart > 4)
                        {
                            // End2 starts on page 1 with fade_speed forced positive, so its first
                            // page fades in.
                            currentGameState = GameState.End2;
                            storypart = 1;
                            storydelay = 100;
                            mAlphaValue = 1;
                            if (fade_speed < 0)
                                fade_speed = -fade_speed;
                        }
                    }
                    //update music
                    musicCategory.SetVolume(user_music_volume);
                    music_actions(0.3f);
                    break;
                #endregion
                #region End part 2
                // Second ending part: each page fades in and holds at full. A jump or start press
                // makes it fade out. When the fade drops below 0, storypart goes up and the fade
                // turns around for the next page.
                case GameState.End2:

                    //debounce
                    if (currentPadState.IsButtonUp(joy_jump) && Keyboard.GetState().IsKeyUp(btn_jump) && holdstart)
                        holdstart = false;

                    // Capping at exactly 1.0f is what lets the equality test below match once the
                    // fade-in finishes.
                    fade_amount += fade_speed;
                    if (fade_amount > 1.0f) { fade_amount = 1.0f; }
                    if (fade_amount < 0 && fade_speed < 0)
                    {
                        // Trace: page 1 fades out and becomes 2, which fades in; page 2 fades out
                        // and becomes 3, which is past 2, so credits begin with storypart 0 and
                        // storydelay 100.
                        storypart++;
                        if (storypart > 2)
                        {
                            currentGameState = GameState.Credits;
                            storypart = 0;
                            storydelay = 100;
                        }
                        fade_speed = -fade_speed;
                    }
                    if (fade_amount == 1.0f && (currentPadState.IsButtonDown(joy_jump) ||
                        Keyboard.GetState().IsKeyDown(btn_jump) || Keyboard.GetState().IsKeyDown(btn_start)) && !holdstart)
                    {
                        // holdstart makes one press start one fade-out. It is cleared again when
                        // jump is released.
                        holdstart = true;
                        fade_speed = -fade_speed;
                        musicCategory.SetVolume(user_music_volume);
                        music_actions(0.3f);
                    }
                    if (storydelay > -1000)
                        storydelay--;

                    fadeactions(gameTime);
                    music_actions(0.3f);
                    break;
                    #endregion
            }//end switch

            #region Generic Updates

            // loading screen actions
            if (loading != 0)
            {
                // Loading countdown, started by setting loading to 1. The same frame takes it to
                // 2, Load runs on the frame it reaches 5, and from 6 on the level is reloaded as
                // soon as the save device is not busy.
                loading += 1;
                if (loading == 5)
                {
                    Load();
                }
                if (loading > 5 && !saveDevice.IsBusy)
                {
                    // Rebuilds the level through ReloadCurrentLevel, then resets the story
                    // counters and enters gameplay.
                    ReloadCurrentLevel();
                    storydelay = 100;
                    storypart = 0;
                    currentGameState = GameState.InGame;
                }
            }

            // debounce delay for menus
            if (selectdelay > 0) { selectdelay -= 1; }

            #endregion

            // call update on base
            base.Update(gameTime);

            // assign states for frame change checks
            previousPadState = GamePad.GetState(controllingPlayer);
            // The snapshots are re-read here, after all handling, so next frame's edge checks
            // compare against the state at the end of this frame.
            previousKeyboardState = Keyboard.GetState();
        }//end update
        #endregion
    }//end class
}//end namespace
