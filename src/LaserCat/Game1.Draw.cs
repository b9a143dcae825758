/*
 * Renders every frame of the game from the current GameState. It opens one sprite batch sorted
 * front to back, picks a two-line control hint from the state and the rebindable dsp_ key names,
 * and then runs a switch that draws that state's screen from shared fields such as select,
 * storypart, fade_amount and the menu colours. After the switch come overlays that can cover any
 * state: the unsaved-game warning, the loading sheet and the timed riddle text for one room. The
 * menu logo wobble and the riddle timer are advanced here rather than in update code, so their
 * speed follows the draw rate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace LaserCat
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Called by the framework once per frame. Most text positions are fixed pixel offsets from
        /// the viewport centre or edges, so only layout that uses the viewport size adapts to the
        /// resolution.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Clears to black for every state. The main menu then clears again to midnight blue,
            // so the second clear is what shows there.
            GraphicsDevice.Clear(Color.Black);
            if (currentGameState == GameState.Menu)
                GraphicsDevice.Clear(Color.MidnightBlue);

            // Default origin for most DrawString calls below: half the measured size of one fixed
            // string. Text drawn with it is shifted left and up by that half size instead of being
            // centred on its own width. Several cases replace it before use.
            Vector2 textorigin = font1.MeasureString("<Start> = Unpause") / 2;
            // r5 covers the whole viewport and serves as a full-screen background. r2 is inset by
            // 50 pixels on every side, so on a 1280x720 viewport it spans (50, 50, 1180, 620); it
            // serves as a black panel laid over r5.
            Rectangle r5 = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
            Rectangle r2 = new Rectangle(50, 50, graphics.GraphicsDevice.Viewport.Width - 100, graphics.GraphicsDevice.Viewport.Height - 100);

            // Puts the origin at the logo's centre, so rotation and scaling happen around its
            // middle and the draw position marks that centre.
            Vector2 drawOrigin = new Vector2(gamelogo.Width / 2, gamelogo.Height / 2);
            // With FrontToBack sorting, sprites are ordered by layerDepth and larger depths are
            // drawn later, so something at depth 1 ends up over something at 0.5 or 0. Draw
            // overloads that take no depth use 0. The loading overlay near the end depends on
            // this: its sheet sits at 0.8 and its text at 1.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            // Both hint strings start empty, so a state not matched by the chain below shows no
            // hint line.
            String menutext = "";
            String menutext2 = "";
            // The hint pair comes from a chain of independent ifs, and each later match overwrites
            // the earlier ones. For Pause with found_control set, the menu block, the
            // pause/options block and the pause-only line all apply, and the last leaves "<jump>-
            // confirm. <back> - Unpause".
            if (currentGameState == GameState.InGame)
            {
                // In game only menutext2 is filled, and menutext stays empty.
                menutext2 = "<" + dsp_map.ToString() + "> - Show map/Pause";
                menutext = "";
            }
            if (currentGameState == GameState.Credits)
            {
                menutext = "<" + dsp_back.ToString() + " / ESC> - Back";
                menutext2 = "";
            }
            // Instructions and Options start with the back hint. For Options it is later replaced
            // by the switch/confirm/back text.
            if (currentGameState == GameState.instructions || currentGameState == GameState.Options)
            {
                menutext = "<" + dsp_back.ToString() + " / ESC> - Back";
                menutext2 = "";
            }
            // These menu states get the up/down switch hint only once found_control is set. Before
            // a controller is found, the main menu leaves both strings empty.
            if ((currentGameState == GameState.Menu || currentGameState == GameState.Pause || currentGameState == GameState.Options || currentGameState == GameState.teleportmap) && found_control == true)
            {
                menutext = dsp_up.ToString() + "/" + dsp_down.ToString() + " - Switch";
                menutext2 = "<" + dsp_jump.ToString() + ">- confirm";

            }
            // Pause and Options add the back key whatever found_control is, replacing anything the
            // earlier blocks set.
            if (currentGameState == GameState.Pause || currentGameState == GameState.Options)
            {
                menutext = dsp_up.ToString() + "/" + dsp_down.ToString() + " - Switch";
                menutext2 = "<" + dsp_jump.ToString() + ">- confirm. <" + dsp_back.ToString() + " / ESC> - Back";
            }
            if (currentGameState == GameState.Pause)
                menutext2 = "<" + dsp_jump.ToString() + ">- confirm. <" + dsp_back.ToString() + "> - Unpause";
            // The teleport map adds left and right to the movement hint, and it names the fall
            // key, not the back key, as the way out.
            if (currentGameState == GameState.teleportmap)
            {
                menutext = dsp_up.ToString() + "/" + dsp_down.ToString() + "/" + dsp_left.ToString() + "/" + dsp_right.ToString() + " - Move selection";
                menutext2 = "<" + dsp_jump.ToString() + ">- Select <" + dsp_fall.ToString() + ">- Back ";
            }
            // Both hint lines are drawn only when menutext is non-empty, so a state that fills
            // only menutext2 shows neither. Each line is centred on its own measured size at 75%
            // scale, 25 and 50 pixels above the bottom edge.
            if (menutext != "")
            {
                spriteBatch.DrawString(font1, menutext2, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height - 25), Color.White, 0, font1.MeasureString(menutext2) / 2, .75f, SpriteEffects.None, .5f);
                spriteBatch.DrawString(font1, menutext, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height - 50), Color.White, 0, font1.MeasureString(menutext) / 2, .75f, SpriteEffects.None, .5f);
            }
            // Define the state of the draw
            switch (currentGameState)
            {
                // In game, the batch begun above is ended and level1.Draw does the drawing.
                // Teleport particles from drawbits are added only while level1.teleport_fade is
                // set.
                case GameState.InGame:
                    spriteBatch.End();
                    level1.Draw(gameTime, spriteBatch, font1, font2, font3);
                    if (level1.teleport_fade)
                        drawbits(gameTime);
                    break;
                // Splash screen. Only the developer logo is drawn, centred on resWidth and
                // resHeight rather than on the viewport. Multiplying its colour by fade_amount
                // fades it: 0 is invisible and 1 is full strength.
                case GameState.Start:
                    textorigin = font2.MeasureString("MonsterJail") / 2;
                    drawOrigin = new Vector2(gamelogo.Width / 2, gamelogo.Height / 2);

                    spriteBatch.Draw(devlogo, new Vector2(resWidth / 2, resHeight / 2), null, Color.White * fade_amount, 0f, new Vector2(devlogo.Width / 2, devlogo.Height / 2), 1, SpriteEffects.None, 0f);
                    break;
                // Pause screen: a full background, the logo at the top centre, three menu entries
                // coloured by select, and the map drawn by draw_map(false).
                case GameState.Pause:
                    spriteBatch.Draw(MenuBackground, r5, Color.MidnightBlue);
                    spriteBatch.Draw(gamelogo, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, 30), null, Color.White, 0, drawOrigin, 1f, SpriteEffects.None, 0.1f);

                    textorigin = font1.MeasureString("<Start> = Unpause") / 2;
                    Color pmcolor1 = Color.Gray;
                    Color pmcolor2 = Color.Gray;
                    Color pmcolor3 = Color.Gray;
                    // One entry turns gold when select is 0, 1 or 2. Any other value leaves all
                    // three gray.
                    if (select == 0)
                        pmcolor1 = Color.Gold;
                    if (select == 1)
                        pmcolor2 = Color.Gold;
                    if (select == 2)
                        pmcolor3 = Color.Gold;
                    // The entries sit 50 pixels apart at fixed offsets from mapStartPos, not from
                    // the viewport. They share textorigin, so their left edges line up instead of
                    // their centres.
                    spriteBatch.DrawString(font1, "Resume", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 400), pmcolor1, 0, textorigin, 1, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Options", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 450), pmcolor2, 0, textorigin, 1, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Quit", new Vector2(mapStartPos.X + 610, mapStartPos.Y + 500), pmcolor3, 0, textorigin, 1, SpriteEffects.None, .5f);

                    // Shows level1.keys above the entries. It reads level1 without a null check,
                    // so the Pause screen needs level1 to be set.
                    spriteBatch.DrawString(font1, "keys left:" + level1.keys.ToString(), new Vector2(mapStartPos.X + 610, mapStartPos.Y + 350), Color.White, 0, textorigin, 1, SpriteEffects.None, .5f);
                    draw_map(false);

                    break;
                    #region "start screen and options"
                // Main menu: background, tilted logo, the start prompt or the selected entry's
                // caption, and the build string.
                case GameState.Menu:

                    textorigin = font1.MeasureString("Press <start> to begin!") / 2;
                    drawOrigin = new Vector2(gamelogo.Width / 2, gamelogo.Height / 2);
                    Color color2 = Color.MidnightBlue;
                    // The background alpha is 255 minus bgfade, clamped to 0..255. A bgfade of 55
                    // gives alpha 200, and any bgfade of 255 or more makes the background fully
                    // transparent.
                    Color color7 = new Color((int)color2.R, (int)color2.G, (int)color2.B, (byte)MathHelper.Clamp(255 - bgfade, 0, 255));
                    spriteBatch.Draw(MenuBackground, r5, color7);
                    // Draws the logo in gold at a third of the width, tilted by -0.3 radians and
                    // scaled 2.5, bobbing vertically by half of logowobble.
                    spriteBatch.Draw(gamelogo, new Vector2(resWidth / 3, resHeight / 4 + logowobble / 2), null, new Color(255, 215, 0, 255), -.3f, drawOrigin, 2.5f, SpriteEffects.None, 0.1f);
                    Vector2 origin1 = font1.MeasureString("Press <start> to begin!") / 2;
                    // logowobble moves by logowobbledir on every draw, and the direction flips
                    // once the value passes plus or minus logowobblemax. With a max of 10 and a
                    // step of 1, it climbs to 11, flips, falls to -11 and flips again. Because
                    // this runs in Draw, the bobbing speed follows the frame rate.
                    logowobble = logowobble + logowobbledir;
                    if (logowobble > logowobblemax || logowobble < -logowobblemax)
                        logowobbledir = -logowobbledir;
                    // menupos is recomputed every draw at a quarter of the width and 65% of the
                    // height. The captions below are placed relative to it.
                    menupos = new Vector2(resWidth / 4, resHeight * .65f);
                    // color3 to color14 are declared in this case. Switch sections share one
                    // scope, so the Options and rebind cases reuse these variables but must assign
                    // them before reading them, which they do.
                    Color color3 = Color.Gray;
                    Color color4 = Color.Gray;
                    Color color5 = Color.Gray;
                    Color color6 = Color.Gray;
                    Color color8 = Color.Gray;
                    Color color9 = Color.Gray;
                    Color color10 = Color.Gray;
                    Color color11 = Color.Gray;
                    Color color12 = Color.Gray;
                    Color color13 = Color.Gray;
                    Color color14 = Color.Gray;
                    // Only select values 0 to 6 highlight a colour, and the clear-save entry (5)
                    // uses crimson instead of gold. Of these colours, only color3 is read below,
                    // for the start prompt.
                    switch (select)
                    {
                        case 0:
                            color3 = Color.Gold;
                            break;
                        case 1:
                            color4 = Color.Gold;
                            break;
                        case 2:
                            color5 = Color.Gold;
                            break;
                        case 3:
                            color6 = Color.Gold;
                            break;
                        case 4:
                            color8 = Color.Gold;
                            break;
                        case 5:
                            color9 = Color.Crimson;
                            break;
                        case 6:
                            color10 = Color.Gold;
                            break;
                    }
                    // Until found_control is set, only the start prompt appears, naming both the
                    // keyboard and the joypad start binding and bobbing with logowobble. Once it
                    // is set, the particle effect and the selected entry's caption replace it.
                    if (found_control == false)
                    {
                        spriteBatch.DrawString(font1, "Press <" + btn_start.ToString() + "> or <" + joy_start.ToString() + "> to begin", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 70 + logowobble), color3, 0, font1.MeasureString("Press <" + btn_start.ToString() + "> or <" + joy_start.ToString() + "> to begin") / 2, 1f, SpriteEffects.None, .5f);
                        buttonpos = new Vector2(button_start.Width / 2, button_start.Height / 2);
                    }
                    else
                    {
                        drawbits(gameTime);
                        String mitext1 = "...";
                        String mitext2 = "...";
                        // Maps select to a title and a tagline. Any value outside 0 to 6 leaves
                        // both as "...".
                        switch (select)
                        {
                            case 0:
                                mitext1 = "<Start>";
                                mitext2 = "Begin the fantastic adventure!";
                                break;
                            case 1:
                                mitext1 = "<Instructions>";
                                mitext2 = "How do you play this thing?";
                                break;
                            case 2:
                                mitext1 = "<Buy>";
                                mitext2 = "Buy the full game!";
                                break;
                            case 3:
                                mitext1 = "<Credits>";
                                mitext2 = "Who made this thing?";
                                break;
                            case 4:
                                mitext1 = "<Options>";
                                mitext2 = "Tinker with the settings";
                                break;
                            case 5:
                                mitext1 = "<Clear save>";
                                mitext2 = "Wanna play from the start?";
                                break;
                            case 6:
                                mitext1 = "<Exit>";
                                mitext2 = "Watch out for shramblers";
                                break;
                        }

                        // Captions are hidden while loading is non-zero. Both use origin1, which
                        // comes from the start prompt string, and the same -0.3 tilt as the logo.
                        // Depth 1 sorts them above the other menu sprites.
                        if (loading == 0)
                        {
                            spriteBatch.DrawString(font3, mitext1, new Vector2(menupos.X - 20, menupos.Y), Color.Gold, -.3f, origin1 / 2, 1.5f, SpriteEffects.None, 1f);
                            spriteBatch.DrawString(font3, mitext2, new Vector2(menupos.X + 20, menupos.Y + 80), Color.White, -.3f, origin1, 1f, SpriteEffects.None, 1f);
                        }
                    }

                    // Build string in the bottom-right corner, shifted by the start prompt's
                    // textorigin.
                    spriteBatch.DrawString(font1, GameBuild, new Vector2(graphics.GraphicsDevice.Viewport.Width - 20, graphics.GraphicsDevice.Viewport.Height - 20), Color.Gray, 0, textorigin, .75f, SpriteEffects.None, .5f);
                    break;

                // Credits: blue full background, particles, a black inset panel, then fixed lines
                // of text 50 pixels apart around the viewport centre.
                case GameState.Credits:
                    spriteBatch.Draw(MenuBackground, r5, Color.MidnightBlue);
                    drawbits(gameTime);
                    spriteBatch.Draw(MenuBackground, r2, Color.Black);
                    spriteBatch.DrawString(font1, "Credits:", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 100, graphics.GraphicsDevice.Viewport.Height / 2 - 200), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Created by Sam Porter", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 150), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Music by Alex Rivers", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 100), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "SFX created using sfxr: www.sfx-tool.example", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 50), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Splash artwork by Jo Lane", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Uses EasyStorage by Chris Hale", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 50), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Special thanks: former co-workers, Members ", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 100), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "of the XNA club, Eurogamer and Giant bomb.", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 150), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    break;
                // Shown when buying is not possible: red background, black panel and a fixed
                // explanation. The return prompt is a button picture with controls set for a pad,
                // or the back key name with PC_controls.
                case GameState.cantbuy:
                    spriteBatch.Draw(MenuBackground, r5, Color.DarkRed);
                    drawbits(gameTime);
                    spriteBatch.Draw(MenuBackground, r2, Color.Black);
                    spriteBatch.DrawString(font1, "To unlock the game, you need to", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 100), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "sign in with a Live enabled profile", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 50), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "which has permission to purchase content", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "and restart the game.", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 50), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    if (PC_controls == false)
                    {
                        spriteBatch.DrawString(font1, "         Return to menu", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 150), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                        // Centres the origin on the B button picture. It is drawn at half scale to
                        // the left of the prompt, whose text starts with spaces to leave room for
                        // it.
                        buttonpos = new Vector2(button_b.Width / 2, button_b.Height / 2);
                        spriteBatch.Draw(button_b, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 300, graphics.GraphicsDevice.Viewport.Height / 2 + 150), null, Color.White, 0f, buttonpos, .5f, SpriteEffects.None, 1f);
                    }
                    else
                        spriteBatch.DrawString(font1, "<" + dsp_back.ToString() + "> - Return to menu", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 150), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);

                    break;
                // Storage-removed message. Its text names the X button directly instead of a bound
                // key.
                case GameState.memoryerror:
                    spriteBatch.Draw(MenuBackground, r5, Color.DarkRed);
                    drawbits(gameTime);
                    spriteBatch.Draw(MenuBackground, r2, Color.Black);
                    spriteBatch.DrawString(font1, "ERROR", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 100), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Selected storage device was removed", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 - 50), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Press <X> to select a new storage device,", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "if more than one is available.", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, graphics.GraphicsDevice.Viewport.Height / 2 + 50), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    break;
                // Options screen. Every colour is reset before the highlight switch, because these
                // variables live in the shared switch scope declared in the Menu case.
                case GameState.Options:
                    color3 = Color.Gray;
                    color4 = Color.Gray;
                    color5 = Color.Gray;
                    color6 = Color.Gray;
                    color8 = Color.Gray;
                    color9 = Color.Gray;
                    color10 = Color.Gray;
                    color11 = Color.Gray;
                    color12 = Color.Gray;
                    color13 = Color.Gray;
                    switch (select)
                    {
                        case 0:
                            color3 = Color.Gold;
                            break;
                        case 1:
                            color4 = Color.Gold;
                            break;
                        case 2:
                            color5 = Color.Gold;
                            break;
                        case 3:
                            color6 = Color.Gold;
                            break;
                        case 4:
                            color8 = Color.Gold;
                            break;
                        case 5:
                            color9 = Color.Gold;
                            break;
                        case 6:
                            color10 = Color.Gold;
                            break;
                        case 7:
                            color11 = Color.Gold;
                            break;
                        case 8:
                            color12 = Color.Gold;
                            break;
                        case 9:
                            color13 = Color.Gold;
                            break;
                    }
                    // temp_volume is the music volume rounded to one decimal, used only for the
                    // bar. sfxtext holds the music label and soundtext the effects on/off word;
                    // each changes to "off" only when its volume is exactly 0.
                    double temp_volume = user_music_volume;
                    String soundtext = "on";
                    String sfxtext = "Music Volume:";
                    temp_volume = Math.Round(temp_volume, 1);
                    if (user_sfx_volume == 0)
                        soundtext = "off";
                    if (user_music_volume == 0)
                        sfxtext = "Music Volume: off";
                    spriteBatch.Draw(MenuBackground, r5, Color.MidnightBlue);
                    drawbits(gameTime);
                    spriteBatch.DrawString(font1, "Options", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 100, 75), Color.White, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, sfxtext, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 125), color3, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Sound effects: " + soundtext, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 150), color4, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Toggle Full Screen", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 200), color5, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    // The resolution line shows tmp_resWidth and tmp_resHeight, not resWidth and
                    // resHeight.
                    spriteBatch.DrawString(font1, "Resolution: " + tmp_resWidth.ToString() + "x" + tmp_resHeight.ToString(), new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 225), color6, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Apply Resolution", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 275), color8, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Redefine keyboard", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 325), color9, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Redefine joypad", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 350), color10, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Reset options to defaults", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 375), color11, 0, textorigin, 1f, SpriteEffects.None, .1f);
                    spriteBatch.DrawString(font1, "Back", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 500), color12, 0, textorigin, 1f, SpriteEffects.None, 1f);
                    // The loop draws one bar segment for each 0.1 of volume, moving 20 pixels
                    // right from 110 pixels left of centre. It always runs at least once, but at
                    // volume 0 nothing is drawn because temp_volume > 0 fails. For 0.3, i takes 0,
                    // 0.1 and 0.2, and after three additions it is no longer below 0.3, so
                    // segments land at offsets 0, 20 and 40.
                    int musicpos = 0;
                    double i = 0;
                    // Centres the origin on the bar texture, so each segment is centred on its own
                    // offset.
                    buttonpos = new Vector2(bullettimebar.Width / 2, bullettimebar.Height / 2);
                    do
                    {
                        if (temp_volume > 0)
                        {
                            spriteBatch.Draw(bullettimebar, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 110 + musicpos, 125), null, Color.White, 0f, buttonpos, 1f, SpriteEffects.None, 1f);

                        }
                        if (i != .7)
                            musicpos = musicpos + 20;
                        i = i + .1;
                    }
                    while (!(i >= temp_volume));

                    break;
                // Keyboard and joypad rebinding share one layout; only the heading and the cancel
                // text differ. The colours are reset for the same shared-scope reason as in
                // Options. Select values 0 to 10 cover ten actions plus Back.
                case GameState.bindkeys:
                case GameState.bindjoy:
                    color3 = Color.Gray;
                    color4 = Color.Gray;
                    color5 = Color.Gray;
                    color6 = Color.Gray;
                    color8 = Color.Gray;
                    color9 = Color.Gray;
                    color10 = Color.Gray;
                    color11 = Color.Gray;
                    color12 = Color.Gray;
                    color13 = Color.Gray;
                    color14 = Color.Gray;
                    switch (select)
                    {
                        case 0:
                            color3 = Color.Gold;
                            break;
                        case 1:
                            color4 = Color.Gold;
                            break;
                        case 2:
                            color5 = Color.Gold;
                            break;
                        case 3:
                            color6 = Color.Gold;
                            break;
                        case 4:
                            color8 = Color.Gold;
                            break;
                        case 5:
                            color9 = Color.Gold;
                            break;
                        case 6:
                            color10 = Color.Gold;
                            break;
                        case 7:
                            color11 = Color.Gold;
                            break;
                        case 8:
                            color12 = Color.Gold;
                            break;
                        case 9:
                            color13 = Color.Gold;
                            break;
                        case 10:
                            color14 = Color.Gold;
                            break;
                    }
                    float textscale = .75f;
                    // keybindstate 0 lists every action with its current dsp_ binding, 25 pixels
                    // apart. keybindstate 1 shows which action is waiting for input.
                    if (keybindstate == 0)
                    {
                        if (currentGameState == GameState.bindkeys)
                            spriteBatch.DrawString(font1, "Rebind Keyboard Controls:", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 75), Color.White, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        else
                            spriteBatch.DrawString(font1, "Rebind controller buttons:", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 75), Color.White, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_up.ToString() + ">- Move up", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 125), color3, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_down.ToString() + ">- Move down", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 150), color4, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_left.ToString() + ">- Move left", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 175), color5, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_right.ToString() + ">- Move right", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 200), color6, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_jump.ToString() + ">- Jump/Confirm", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 225), color8, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_fall.ToString() + ">- Fall through certain platforms", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 250), color9, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_save.ToString() + ">- Save progress at checkpoints", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 275), color10, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_warp.ToString() + ">- Warp between checkpoints", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 300), color11, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_map.ToString() + ">- Show Map/Pause", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 325), color12, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "<" + dsp_back.ToString() + ">- Cancel/back", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 350), color13, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "Back", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 500), color14, 0, textorigin, textscale, SpriteEffects.None, .5f);
                    }
                    if (keybindstate == 1)
                    {
                        // rebindkeytarget 0 to 9 names the action, in the same order as the list
                        // above. Any other value shows "error".
                        String s1 = "error";
                        if (rebindkeytarget == 0)
                            s1 = "Up";
                        if (rebindkeytarget == 1)
                            s1 = "Down";
                        if (rebindkeytarget == 2)
                            s1 = "Left";
                        if (rebindkeytarget == 3)
                            s1 = "Right";
                        if (rebindkeytarget == 4)
                            s1 = "Jump/confirm";
                        if (rebindkeytarget == 5)
                            s1 = "Fall";
                        if (rebindkeytarget == 6)
                            s1 = "Save";
                        if (rebindkeytarget == 7)
                            s1 = "Warp";
                        if (rebindkeytarget == 8)
                            s1 = "Show Map/Pause";
                        if (rebindkeytarget == 9)
                            s1 = "Cancel/back";
                        spriteBatch.DrawString(font1, "rebinding " + s1 + "...", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 125), Color.Gold, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        // The cancel text differs by mode. Keyboard rebinding cancels with ESCAPE;
                        // joypad rebinding also accepts a left-stick click, and its text is split
                        // over two lines.
                        if (currentGameState == GameState.bindkeys)
                            spriteBatch.DrawString(font1, "press a key or press ESCAPE to cancel...", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 175), Color.Gold, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        else if (currentGameState == GameState.bindjoy)
                        {
                            spriteBatch.DrawString(font1, "press a controller button or press", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 175), Color.Gold, 0, textorigin, textscale, SpriteEffects.None, .5f);
                            spriteBatch.DrawString(font1, "ESCAPE / click left stick to cancel...", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 195), Color.Gold, 0, textorigin, textscale, SpriteEffects.None, .5f);
                        }
                    }
                    break;
                #endregion
                // Intro story. storypart chooses the picture and four lines of text. Part 0, or
                // any value not matched below, uses the first page. Parts 3 and 4 share a picture.
                case GameState.Story:
                    drawbits(gameTime);
                    sp = newStory1;
                    text1 = "In the not too distant future...";
                    text2 = "At the edge of the Solar system...";
                    text3 = "In a tiny cottage on a tiny planetoid...";
                    text4 = "Lived LaserCat and Owl.";
                    // txx centres each line horizontally on the viewport, and tyy starts 20 pixels
                    // below the top of textRec.
                    txx = graphics.GraphicsDevice.Viewport.Width / 2;
                    tyy = textRec.Y + 20;

                    if (storypart == 1)
                    {
                        sp = newStory2;
                        text1 = "In the garden they grew";
                        text2 = "Space onions and Astro carrots,";
                        text3 = "which they made into delicious soup";
                        text4 = "for all their friends to share";
                    }
                    if (storypart == 2)
                    {
                        sp = newStory3;
                        text1 = "One day, after coming home from the market,";
                        text2 = "LaserCat couldn't find Owl anywhere!";
                        text3 = "Not in the kitchen, the living room,";
                        text4 = "the vestibule, or even in the disco dungeon!";

                    }
                    if (storypart == 3)
                    {
                        sp = newStory4;
                        text1 = "There was a note in the Scullery:";
                        text2 = "'I, Wizzord, the magic space frog have";
                        text3 = "taken your precious Owlfriend";
                        text4 = "to my magic space castle!";
                    }
                    if (storypart == 4)
                    {
                        sp = newStory4;
                        text1 = "The ransom for his/her release";
                        text2 = "is one million British Pounds Sterling!";
                        text3 = "You have until teatime to pay up!";
                        text4 = "-Wizzord, the magic space frog'";
                    }
                    if (storypart == 5)
                    {
                        sp = newStory5;
                        text1 = "'Oh no!' exclaimed LaserCat,";
                        text2 = "'I don't have a million British Pounds Sterling!";
                        text3 = "Looks like I'll have to save Owl myself!'";
                        text4 = "...and with that, the story of LaserCat begins!";
                    }
                    // Depth order: white border rectangle at 0.5, black text box at 0.6, text at
                    // 0.7, so the text sorts above both. The same stretched bullettimebar texture
                    // fills every one of these rectangles.
                    spriteBatch.Draw(bullettimebar, textbordRec, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.5f);
                    spriteBatch.Draw(bullettimebar, textRec, null, Color.Black, 0, new Vector2(0, 0), SpriteEffects.None, 0.6f);
                    Color color1 = Color.White;
                    // Each line is centred on its own measured size at txx, with 50 pixels between
                    // lines.
                    spriteBatch.DrawString(font1, text1, new Vector2(txx, tyy), color1, 0, font1.MeasureString(text1) / 2, 1f, SpriteEffects.None, .7f);
                    spriteBatch.DrawString(font1, text2, new Vector2(txx, tyy + 50), color1, 0, font1.MeasureString(text2) / 2, 1f, SpriteEffects.None, .7f);
                    spriteBatch.DrawString(font1, text3, new Vector2(txx, tyy + 100), color1, 0, font1.MeasureString(text3) / 2, 1f, SpriteEffects.None, .7f);
                    spriteBatch.DrawString(font1, text4, new Vector2(txx, tyy + 150), color1, 0, font1.MeasureString(text4) / 2, 1f, SpriteEffects.None, .7f);
                    spriteBatch.Draw(bullettimebar, borderRec, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.6f);
                    spriteBatch.Draw(sp, storyRec, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.7f);

                    // The continue prompt appears only once storydelay reaches 0, at the
                    // lower-right corner of the text box. It is the A button picture with
                    // PC_controls false, or the start key name with PC_controls true.
                    if (storydelay == 0)
                    {
                        if (PC_controls == false)
                        {
                            buttonpos = new Vector2(button_a.Width / 2, button_b.Height / 2);
                            spriteBatch.Draw(button_a, new Vector2(textRec.X + textRec.Width - 25, textRec.Y + textRec.Height + 25), null, Color.White, 0, buttonpos, 0.5f, SpriteEffects.None, 1f);
                        }
                        else
                        {
                            spriteBatch.DrawString(font1, "<" + dsp_start.ToString() + ">", new Vector2(textRec.X + textRec.Width - 25, textRec.Y + textRec.Height + 25), Color.White, 0, font1.MeasureString("<" + dsp_start.ToString() + ">") / 2, 1f, SpriteEffects.None, .7f);
                        }
                    }

                    break;
                // Ending pages. Parts 0 to 4 choose picture and text the same way as the story.
                // Here, though, nothing but particles is drawn while loading is non-zero, and the
                // border rectangles are left out.
                case GameState.End:
                    sp = newEnding1;
                    text1 = "'Nooooooo!!!' screeched the evil space frog";
                    text2 = "as he plumeted towards the hot, hot, lava";
                    text3 = "In a flash, he was gone, never to be seen again";
                    text4 = "LaserCat approached the door to Owl's cell...";
                    txx = graphics.GraphicsDevice.Viewport.Width / 2;
                    tyy = textRec.Y + 20;
                    if (storypart == 1)
                    {
                        sp = newEnding2;
                        text1 = "'I'm free!' Exclaimed Owl with giddy relief,";
                        text2 = "'Thanks for rescuing me.";
                        text3 = "Let's go for a burger...'.";
                        text4 = "'Ha! Ha! Ha! Ha!' they both chuckled";
                    }
                    if (storypart == 2)
                    {
                        sp = newEnding3;
                        text1 = "With Wizzord defeated, LaserCat and Owl";
                        text2 = "made their way out of the dark castle.";
                        text3 = "They called for a taxi, and the pair";
                        text4 = "took a ride to a lovely burger bar on Titan";

                    }
                    if (storypart == 3)
                    {
                        sp = newEnding4;
                        text1 = "'I'll have the spicy octocow burger''";
                        text2 = "said LaserCat to the cashier,";
                        text3 = "'and I would like the voloid deluxe!";
                        text4 = "followed Owl, 'and a side of nachos please!'";
                    }
                    if (storypart == 4)
                    {
                        sp = newEnding5;
                        text1 = "After their meal, LaserCat and Owl went";
                        text2 = "back to the tiny cottage...";
                        text3 = "on the tiny planetoid...";
                        text4 = "at the edge of the solar system...";
                    }
                    if (loading == 0)
                    {
                        color1 = Color.White;
                        spriteBatch.DrawString(font1, text1, new Vector2(txx, tyy), color1, 0, font1.MeasureString(text1) / 2, 1f, SpriteEffects.None, .7f);
                        spriteBatch.DrawString(font1, text2, new Vector2(txx, tyy + 50), color1, 0, font1.MeasureString(text2) / 2, 1f, SpriteEffects.None, .7f);
                        spriteBatch.DrawString(font1, text3, new Vector2(txx, tyy + 100), color1, 0, font1.MeasureString(text3) / 2, 1f, SpriteEffects.None, .7f);
                        spriteBatch.DrawString(font1, text4, new Vector2(txx, tyy + 150), color1, 0, font1.MeasureString(text4) / 2, 1f, SpriteEffects.None, .7f);
                        spriteBatch.Draw(bullettimebar, textRec, null, Color.Black, 0, new Vector2(0, 0), SpriteEffects.None, 0.6f);
                        spriteBatch.Draw(sp, storyRec, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.7f);
                        if (storydelay == 0)
                        {
                            if (PC_controls == false)
                            {
                                buttonpos = new Vector2(button_a.Width / 2, button_b.Height / 2);
                                spriteBatch.Draw(button_a, new Vector2(textRec.X + textRec.Width - 25, textRec.Y + textRec.Height + 25), null, Color.White, 0, buttonpos, 0.5f, SpriteEffects.None, 1f);
                            }
                            else
                            {
                                spriteBatch.DrawString(font1, "<" + dsp_start.ToString() + ">", new Vector2(textRec.X + textRec.Width - 25, textRec.Y + textRec.Height + 25), Color.White, 0, font1.MeasureString("<" + dsp_start.ToString() + ">") / 2, 1f, SpriteEffects.None, .7f);
                            }
                        }
                    }
                    // Particles are drawn after the ending text and are not gated by loading.
                    drawbits(gameTime);
                    break;
                // Final pictures: storypart 0 shows ending1 and storypart 1 shows ending2, full
                // screen and fading in with fade_amount.
                case GameState.End2:
                    Texture2D endpic = ending1;
                    if (storypart == 1)
                        endpic = ending2;
                    if (storypart == 0 || storypart == 1)
                        spriteBatch.Draw(endpic, r5, Color.White * fade_amount);
                    // The inner if/else sits under this condition without braces, so either form
                    // of the continue prompt appears only when fade_amount is exactly 1.
                    if (fade_amount==1)
                    if (PC_controls == false)
                    {
                        buttonpos = new Vector2(button_a.Width / 2, button_b.Height / 2);
                        spriteBatch.Draw(button_a, new Vector2(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height / 2 + 210), null, Color.White, 0, buttonpos, 0.5f, SpriteEffects.None, 1f);
                    }
                    else
                    {
                        spriteBatch.DrawString(font1, "<" + dsp_start.ToString() + ">", new Vector2(graphics.GraphicsDevice.Viewport.Width - 60, graphics.GraphicsDevice.Viewport.Height / 2 + 230), Color.White, 0, font1.MeasureString("<" + dsp_start.ToString() + ">") / 2, 1f, SpriteEffects.None, .7f);
                    }
                    
                    // In part 2, the lettering fades in with fade_amount. The last two lines use
                    // fade_amount minus 0.5, so they only begin once it passes the halfway point.
                    // At a fade_amount of 0.75 they are at 0.25 strength, and they reach at most
                    // 0.5.
                    if (storypart == 2)
                    {
                        //lettering fader
                        spriteBatch.DrawString(font1, "You win this time Lasercat,", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), Color.Lime*fade_amount, 0, font1.MeasureString("You win this time Lasercat,") / 2, 1, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "but I, Wizzord: the magic space frog, will", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2+30), Color.Lime * fade_amount, 0, font1.MeasureString("but I, Wizzord: the magic space frog, will") / 2, 1, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "have my revenge!", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2+60), Color.Lime * fade_amount, 0, font1.MeasureString("have my revenge!") / 2, 1, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "oh wait... it just said I'll never be seen again", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 140), Color.Lime * (fade_amount-.5f), 0, font1.MeasureString("oh wait... it just said I'll never be seen again") / 2, .8f, SpriteEffects.None, .5f);
                        spriteBatch.DrawString(font1, "...never mind", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 170), Color.Lime * (fade_amount-.5f), 0, font1.MeasureString("...never mind") / 2, .6f, SpriteEffects.None, .5f);
                        // The character picture takes buttonpos as its origin, so its placement
                        // depends on whatever value earlier drawing left in buttonpos.
                        spriteBatch.Draw(wizzord, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2-30, graphics.GraphicsDevice.Viewport.Height / 2-150), null, Color.White * (fade_amount), 0, buttonpos, 1, SpriteEffects.None, 0f);
                    
                    }
                    break;
                // Instructions: fixed text at 75% scale, 25 pixels per line. The control lines are
                // built from the current bindings.
                case GameState.instructions:
                    float text_size = .75f;
                    spriteBatch.DrawString(font1, "Owl is being kept in a cell near the top of the", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 75), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "fortress, but you will need to find all 30 keys to", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 100), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "be able to open the door", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 125), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Use checkpoints to store keys and save your", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 175), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "progress. Good Luck!", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 200), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "Controls:", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 250), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "" + dsp_up.ToString() + "/" + dsp_down.ToString() + "/" + dsp_left.ToString() + "/" + dsp_right.ToString() + "- Movement", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 300), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_jump.ToString() + ">- Jump", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 325), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_fall.ToString() + ">- Fall through certain platforms", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 350), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_save.ToString() + ">- Save progress at checkpoints", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 375), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_warp.ToString() + ">- Warp between checkpoints", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 400), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_map.ToString() + ">- Show Map/Pause", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - 200, 425), Color.White, 0, textorigin, text_size, SpriteEffects.None, .5f);
                    break;
                // Exit confirmation on a firebrick background. The confirm and cancel keys come
                // from dsp_y and dsp_n.
                case GameState.Exit:
                    spriteBatch.Draw(MenuBackground, r5, Color.Firebrick);
                    drawbits(gameTime); spriteBatch.DrawString(font1, "exit for reals?", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, textorigin, 1f, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_y.ToString() + ">- exit", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 40), Color.White, 0, textorigin, 1, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_n.ToString() + ">- cancel", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 80), Color.White, 0, textorigin, 1, SpriteEffects.None, .5f);
                    break;

                // Teleport map: green background, then draw_map(true), where Pause passes false.
                case GameState.teleportmap:
                    spriteBatch.Draw(MenuBackground, r5, Color.Green);
                    draw_map(true);
                    break;
                // Delete-save confirmation. textorigin is assigned twice, and the second value,
                // taken from the question string, is the one used, which centres the question.
                case GameState.DeleteSave:
                    textorigin = font1.MeasureString("<Left shoulder + right shoulder> - confirm delete") / 2;
                    textorigin = font1.MeasureString("Really clear save data?") / 2;
                    Vector2 textorigin2 = font1.MeasureString("<B> = cancel") / 2;
                    spriteBatch.Draw(MenuBackground, r5, Color.Crimson);
                    spriteBatch.Draw(MenuBackground, r2, Color.Black);
                    spriteBatch.DrawString(font1, "Really clear save data?", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, textorigin, 1, SpriteEffects.None, .5f);
                    spriteBatch.DrawString(font1, "<" + dsp_back.ToString() + "> - cancel", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 120), Color.White, 0, font1.MeasureString("<" + dsp_back.ToString() + "> - cancel") / 2, 1, SpriteEffects.None, .5f);
                    // With PC_controls false, the prompt names the bound save and warp buttons to
                    // press together. With PC_controls true, it shows a fixed four-key
                    // combination.
                    if (PC_controls == false)
                    {
                        spriteBatch.DrawString(font1, "Press " + dsp_save + " + " + dsp_warp + " together to confirm delete", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 40), Color.White, 0, font1.MeasureString("Press " + dsp_save + " + " + dsp_warp + " together to confirm delete") / 2, 1, SpriteEffects.None, .5f);
                    }
                    else
                        spriteBatch.DrawString(font1, "Press Q+W+O+P together to confirm delete", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 + 40), Color.White, 0, font1.MeasureString("Press Q+W+O+P together to confirm delete") / 2, 1, SpriteEffects.None, .5f);

                    break;
            }
            // The warning can appear over any state. It needs saving to be non-zero and got_save
            // to be false, and it is skipped when pc_test is set or Guide.IsTrialMode reports
            // trial mode. Depth 0 puts it beneath the loading overlay.
            if (saving != 0 && !pc_test && !Guide.IsTrialMode && got_save == false)
            {
                spriteBatch.DrawString(font1, "GAME NOT SAVED", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 - 250), Color.White, 0, font1.MeasureString("GAME NOT SAVED") / 2, 1, SpriteEffects.None, 0f);
                spriteBatch.DrawString(font1, "reinsert removed storage device to save", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 - 230), Color.White, 0, font1.MeasureString("reinsert removed storage device to save") / 2, 1, SpriteEffects.None, 0f);
            }
            // Loading overlay: a royal blue sheet at depth 0.8 over the whole viewport, with text
            // at 1. Everything at a lower depth is covered. loadmessage is shown under
            // "Loading...".
            if (loading != 0)
            {
                spriteBatch.Draw(MenuBackground, r5, null, Color.RoyalBlue, 0, new Vector2(0, 0), SpriteEffects.None, 0.8f);
                spriteBatch.DrawString(font1, "Loading...", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, font1.MeasureString("Loading...") / 2, 1, SpriteEffects.None, 1f);
                spriteBatch.DrawString(font1, loadmessage, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2+40), Color.White, 0, font1.MeasureString(loadmessage) / 2, 1, SpriteEffects.None, 1f);
            }
            else if (level1 != null)
                if (currentGameState == GameState.InGame && level1.dead_room_move == true)
            {
                spriteBatch.Draw(MenuBackground, r5, null, Color.RoyalBlue, 0, new Vector2(0, 0), SpriteEffects.None, 0.8f);
                spriteBatch.DrawString(font1, "Loading...", new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), Color.White, 0, font1.MeasureString("Loading...") / 2, 1, SpriteEffects.None, 1f);
            }
            // Riddle text for level1's room (14, 15). It shows only in game and only while no
            // teleport fade is running.
            if (level1 != null && level1.room_x == 14 && level1.room_y == 15 && currentGameState == GameState.InGame && level1.teleport_fade==false)
            {
                // riddle_time grows by 2 per draw, and each threshold, 100 apart, reveals one more
                // line, so lines appear 50 draws apart. Starting from 0, the first line shows on
                // the 51st draw and the last answer on the 301st. get_riddle is called on every
                // draw while the player is in the room.
                riddle_time = riddle_time + 2;
                get_riddle();
                if (riddle_time > 100)
                    spriteBatch.DrawString(font1, riddle_text1, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2-170), Color.Magenta, 0, font1.MeasureString(riddle_text1) / 2, 1, SpriteEffects.None, 0f);
                if (riddle_time > 200)
                    spriteBatch.DrawString(font1, riddle_text2, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2-125), Color.White, 0, font1.MeasureString(riddle_text2) / 2, 1, SpriteEffects.None, 0f);
                if (riddle_time > 300)
                    spriteBatch.DrawString(font1, riddle_text3, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2-100), Color.White, 0, font1.MeasureString(riddle_text3) / 2, 1, SpriteEffects.None, 0f);
                if (riddle_time > 400)
                    spriteBatch.DrawString(font1, "A: "+answer1, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2-50), Color.Red, 0, font1.MeasureString("A: "+answer1) / 2, 1, SpriteEffects.None, 0f);
                if (riddle_time > 500)
                    spriteBatch.DrawString(font1, "B: "+answer2, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2-25), Color.LightBlue, 0, font1.MeasureString("B: "+answer2) / 2, 1, SpriteEffects.None, 0f);
                if (riddle_time > 600)
                    spriteBatch.DrawString(font1, "C: "+answer3, new Vector2(graphics.GraphicsDevice.Viewport.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2), Color.Lime, 0, font1.MeasureString("C: "+answer3) / 2, 1, SpriteEffects.None, 0f);
            }

            // Ending the batch flushes the depth-sorted sprites. base.Draw then lets the framework
            // draw its drawable components.
            spriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
