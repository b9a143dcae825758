   /*
    * Runs one player character in a tile level. Each frame, Update counts down the zap cooldown
    * and moves the carried key toward the player. While alive, it applies Gravity and x_move, then
    * the pushes from tiles: move tiles, gusts, conveyors and hurt tiles. Input methods such as
    * move_left, move_right, Jump, stopJump and zap only change x_speed, yForce or position, and
    * later Updates turn those into motion. Collision is answered by string tags that
    * level.PlaceMeeting and functPlaceMeeting return for a 16x16 box, where "block" and
    * "playerblock" stop movement. The dead field doubles as a timer that kill starts and Update
    * advances, and Draw reads it to choose between the live sprite and the rising ghost.
    */
   #region Using Statements
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    #endregion

    namespace LaserCat
    {
        class Player
        {
            /// <summary>
            /// Top-left of the 16x16 collision box in level coordinates, which the Position
            /// property also wraps; drawing adds level.offset_x/offset_y to get screen space.
            /// </summary>
            public Vector2 position;
            /// <summary>
            /// Written at the end of each live Update with the position reached that frame.
            /// </summary>
            float previous_x, previous_y;
            /// <summary>
            /// Facing: 1 draws unflipped, -1 flips horizontally, and any other value flips
            /// vertically in Draw.
            /// </summary>
            public int dir = 1;
            /// <summary>
            /// Respawn point used by Reset() and by the dead == 200 branch of Update.
            /// </summary>
            public float start_x, start_y;
            /// <summary>
            /// Horizontal velocity in pixels per frame, multiplied by game_speed when applied;
            /// Update clamps it to ±2 before x_move, which clamps to ±3 and applies friction.
            /// </summary>
            public float x_speed;
            /// <summary>
            /// Frames left until the next footstep sound, refilled from def_walk; Draw also lifts
            /// the head sprite by walk/4.
            /// </summary>
            public float walk = 0;
            float def_walk = 10;
            /// <summary>
            /// Vertical velocity, negative is upward; Gravity clamps it and turns it into movement.
            /// </summary>
            public float yForce;
            /// <summary>
            /// Set by JumpDown when the box just below is not a block; Gravity clears it on
            /// landing.
            /// </summary>
            public bool helddown = false;
            public bool holding_key = false;
            /// <summary>
            /// Set by gust tiles so stopJump leaves the gust's lift alone; a grounded Jump clears
            /// it.
            /// </summary>
            public bool forcedjump = false;
            public readonly Color Color = Color.Yellow; 
            /// <summary>
            /// Passed to the explosion effect when it is created.
            /// </summary>
            Color color = Color.Turquoise;

            /// <summary>
            /// Tag strings compared against tile names; the literal "null" means no contact, and
            /// the respawn branch writes it back into all five.
            /// </summary>
            public string collision_up = "null";
             public string collision_down = "null";
             public string collision_left = "null";
             public string collision_right = "null";
             public string collision_ontop = "null";


             /// <summary>
             /// How far the ghost has risen while dead: grows by 2 each frame and is subtracted
             /// from the ghost's y in Draw.
             /// </summary>
             public double blast;
             /// <summary>
             /// 0 means alive; kill sets 1, and Update then raises it by one per frame until it
             /// reaches 101, where it stops; the value 200 triggers a respawn.
             /// </summary>
             public int dead = 0;

             public int wave = 0;
             public float waved = 0.5f;

             /// <summary>
             /// Frames until zap may fire again: zap sets 50 and Update lowers it by one per frame.
             /// </summary>
             int can_zap = 0;
             public Vector2 Position
            {
             get { return position; }
            set { position = value; }
            }

        Texture2D texture;
        Texture2D texture2;
        Texture2D texture3;
        Texture2D textureb;
        Texture2D keyy;
        Vector2 origin;
        /// <summary>
        /// Screen position of the carried key, which trails its target by one pixel per axis per
        /// frame.
        /// </summary>
        Vector2 keypos;

        /// <summary>
        /// Death effect, updated every frame with the player's screen position and the dead
        /// counter.
        /// </summary>
        public explosion boom;
        Level level;

        public Level Level
        {
            get{ return level; }
        }
        /// <summary>
        /// glow_pulse keeps this between 2 and 3; the first call takes it from 0.25 to 0.30, which
        /// is below 2, so it snaps to 2 and the step becomes 0.03.
        /// </summary>
        float glow_size = 0.25f;
        float glow_increase = 0.05f;
        /// <summary>
        /// level must be assigned before LoadContent, which reads level.Content; the respawn point
        /// is the given position unchanged.
        /// </summary>
        public Player(Level level, Vector2 position)
        {
            this.level = level;
            start_x = position.X;
            start_y = position.Y;
            LoadContent();
            Reset(position);
            boom = new explosion(level, position, color);
        }
        /// <summary>
        /// The respawn point is offset by 16 on both axes but the starting position only on X, e.g.
        /// x=32, y=64 gives position (48,64) and start (48,80).
        /// </summary>
        public Player(Level level, int x, int y)
        {
            this.level = level;
            start_x = x+16;
            start_y = y+16;
            LoadContent();
            Reset(new Vector2(x+16,y));
            boom = new explosion(level, position, color);

        }


        public void LoadContent()
        {
            texture = level.Content.Load<Texture2D>("dotman");
            textureb = level.Content.Load<Texture2D>("dotman2");
            texture2 = level.Content.Load<Texture2D>("glow");
            texture3 = level.Content.Load<Texture2D>("ghost");
            keyy = level.Content.Load<Texture2D>("sprites/keys/key1");
            // Sprite origin at the centre of a 32x32 frame.
            origin = new Vector2(16, 16);
        }

        public void Reset(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Places the player directly, with no collision test.
        /// </summary>
        public void Move(int x, int y)
        {
            position.X = x;
            position.Y = y;
        }

        /// <summary>
        /// Shifts the player 2 px left, with no collision test.
        /// </summary>
        public void Blocked()
        {
            position.X -= 2;
        }
        /// <summary>
        /// Teleports in 8 px steps along d (scaled by 8, not normalised) while the next step's box
        /// is not a block or playerblock; only allowed while alive and off cooldown.
        /// </summary>
        public void zap(Vector2 d)
        {
            if (can_zap == 0 & dead == 0)
            {
                can_zap = 50;
                // The bounds test is on the current position, so the last step can land up to 8 px
                // past 640 or 320, e.g. from x=640 with d.X=1 it stops at 648.
                while (level.PlaceMeeting(position.X + d.X * 8, position.Y + d.Y * 8, 16, 16) != "block" & level.PlaceMeeting(position.X + d.X * 8, position.Y + d.Y * 8, 16, 16) != "playerblock" & position.X >= 0 & position.X <= 640 & position.Y >= 0 & position.Y <= 320)
                {
                    position.X += d.X * 8;
                    position.Y += d.Y * 8;
                }
            }
        }

        /// <summary>
        /// Returns to the respawn point without clearing velocities or state.
        /// </summary>
        public void Reset()
        {
            position.X = start_x;
            position.Y = start_y;
        }
        
        /// <summary>
        /// Triangle wave: rises by 0.03 per call to 3, then falls by 0.03 to 2, which takes about
        /// 33 calls each way.
        /// </summary>
        public void glow_pulse()
        {
            glow_size += glow_increase;

            if (glow_size > 3)
            {
                glow_size = 3;
                glow_increase = -0.03f;
            }
            if (glow_size < 2)
            {
                glow_size = 2;
                glow_increase = 0.03f;
            }
        }
        public void Collision_check()
        {
            level.TestPlaceMeeting(position.X, position.Y, 16, 16);
        }
        /// <summary>
        /// Limits are 5 up and 5 down with gravity 0.16 per frame, or 2 up, 1 down and 0.08 in
        /// owl_game, all gravity scaled by game_speed; e.g. a -5 jump at speed 1 stops rising after
        /// about 31 frames.
        /// </summary>
        public void Gravity()
        {
            int limitup = 5;
            int limitdown = 5;
            float grav = 0.16f*level.game.game_speed;
            if(level.game.owl_game)
            {
                limitup = 2;
                limitdown = 1;
                grav = 0.08f*level.game.game_speed;
            }
            if (yForce < -limitup)
            {
                yForce = -limitup;
            }
            if (yForce > limitdown)
            {
                yForce = limitdown;
            }
            // The free-space test is made at yForce, while the step taken is yForce * game_speed.
            if (level.PlaceMeeting(position.X, position.Y+yForce, 16, 16) != "block" & level.PlaceMeeting(position.X, position.Y + yForce, 16, 16) != "playerblock")
                position.Y += yForce * level.game.game_speed;

            // Gravity is added only while the box below is free and yForce is under 4, so falling
            // speed settles just above 4 (4.16 at speed 1).
            if (level.PlaceMeeting(position.X, position.Y + yForce, 16, 16) != "block" & level.PlaceMeeting(position.X, position.Y + yForce, 16, 16) != "playerblock" && yForce < 4)
                yForce += grav;

            // Landing on solid ground or any move tile stops vertical motion and ends a
            // drop-through.
            if (level.PlaceMeeting(position.X, position.Y+yForce, 16,16) == "block" | level.functPlaceMeeting(position.X,position.Y+yForce,16,16) == "moveleft" | level.functPlaceMeeting(position.X, position.Y + yForce, 16, 16) == "moveright" | level.functPlaceMeeting(position.X, position.Y + yForce, 16, 16) == "moveup" | level.PlaceMeeting(position.X, position.Y + yForce, 16, 16) == "playerblock")
            {
                yForce = 0;
                helddown = false;
            }
        }
        public void Jump()
        {
            // Jumping is blocked while the screen scrolls, during a bridge or teleport fade, and
            // in room (14,15) until riddle_time reaches 600.
            if (level.screen_still() & level.bridge < 500 & !level.teleport_fade & !(level.room_x == 14 & level.room_y == 15 & level.game.riddle_time < 600))
            {
                // A full jump needs ground within 8 px below and a live player; only the following
                // hop plays the jump sound.
                if ((level.PlaceMeeting(position.X, position.Y + 8, 16, 16) == "block" | level.functPlaceMeeting(position.X, position.Y + 8,16,16) == "moveup" | level.functPlaceMeeting(position.X, position.Y + 8, 16, 16) == "moveleft" | level.functPlaceMeeting(position.X, position.Y + 8, 16, 16) == "moveright" | level.PlaceMeeting(position.X, position.Y + 8, 16, 16) == "playerblock") & dead == 0)
                {
                    float jump = -5;
                    if(level.game.owl_game)
                    {
                        jump = -2;
                    }
                    yForce = jump;
                    forcedjump = false;
                }
                else if (level.functPlaceMeeting(position.X, position.Y + 4, 16, 16) == "moveleft" | level.functPlaceMeeting(position.X, position.Y + 4, 16, 16) == "moveright" | level.functPlaceMeeting(position.X, position.Y, 16, 23) == "moveup" | level.PlaceMeeting(position.X, position.Y + 2, 16, 16) == "playerblock")
                {
                    // Weaker hop off side-moving tiles, off a moveup tile overlapped by a 16x23
                    // box, or off a playerblock within 2 px.
                    yForce = -1.5f; forcedjump = false;
                    Level.game.play_cue("snd_jump");


                }
            }
        }
        /// <summary>
        /// Releasing jump cuts upward speed to a third, e.g. -4.5 becomes -1.5; this is skipped in
        /// owl_game, inside an updraft and after a gust push.
        /// </summary>
        public void stopJump()
        {
            if (!level.game.owl_game && yForce < 0 && level.functPlaceMeeting(position.X, position.Y, 16, 16) != "gustup" && !forcedjump)
            {
                yForce /= 3;
            }
        }
        public void JumpDown()
        {
            if (level.PlaceMeeting(position.X, position.Y+1, 16, 16) != "block")
                helddown = true;
        }
        /// <summary>
        /// Leaving the room grid (x outside 0..14 or y outside 0..15) kills the player; horizontal
        /// motion only runs when bridge is 0 or above 500.
        /// </summary>
        public void x_move()
        {
            if (level.room_x < 0 | level.room_y < 0 | level.room_x > 14 | level.room_y > 15)
            {
                kill();
            }
                if (level.screen_still() )// movement
            {
                if (level.bridge == 0 | level.bridge > 500)
                {
                    // Any blocking tag at the destination zeroes x_speed; a hurt tile there kills
                    // instead of moving.
                    if (level.PlaceMeeting(position.X + x_speed, position.Y, 16, 16) != "block"  &
                        level.functPlaceMeeting(position.X + x_speed, position.Y - 4, 16, 16) != "moveup" &
                        level.functPlaceMeeting(position.X + x_speed, position.Y, 16, 16) != "moveleft" &
                        level.functPlaceMeeting(position.X + x_speed, position.Y, 16, 16) != "moveright" &
                        level.PlaceMeeting(position.X + x_speed, position.Y, 16, 16) != "playerblock")
                    {
                        if (level.PlaceMeeting(position.X + x_speed, position.Y, 16, 16) == "hurt")
                        {
                            kill();
                        }
                        else
                        {
                            position.X += x_speed * level.game.game_speed;
                        }
                    }
                    else
                        x_speed = 0;

                    // Clamp, then friction of 0.2 * game_speed per frame toward zero, which also
                    // sets dir; e.g. 1.0 at speed 1 goes 0.8, 0.6, 0.4, 0.2, 0.
                    int xlimit = 3; int xlimitn = -3;
                    if (x_speed < xlimitn)
                        x_speed = xlimitn;
                    if (x_speed > xlimit)
                        x_speed = xlimit;

                    //move towards 0
                    if (x_speed > 0.2)
                    {
                        x_speed -= 0.2f * level.game.game_speed;
                        dir = 1;
                    }
                    else if (x_speed < -0.2)
                    {
                        x_speed += 0.2f * level.game.game_speed;
                        dir = -1;
                    }
                    else
                        x_speed = 0;

                    // Clears leftover magnitudes under 0.1 that a game_speed step can leave.
                    if (x_speed < 0.1 && x_speed > 0)
                        x_speed = 0;
                    if (x_speed > -0.1 && x_speed < 0)
                        x_speed = 0;

                    //audio
                    if (x_speed != 0 & collision_down != "null" & collision_down != "gustup" & collision_down != "gustdown"
                        & collision_ontop != "gustleft" & collision_ontop != "gustright" & collision_down != "moveup" & collision_down != "movedown")
                    {
                        // At speed 1 walk counts from 10 down past 0, so snd_walk plays about
                        // every 11 moving frames on ground that is not a gust or vertical move
                        // tile.
                        if (walk < 0)
                        {
                            walk = def_walk;
                            Level.game.play_cue("snd_walk");
                        }
                        else
                            walk -= level.game.game_speed;
                    }
                    else
                        walk = 0;
                }


                
            }
            }
            public void Update()
            {
            // Updates the explosion before the death state changes; the live branch updates it a
            // second time.
            boom.Update(new Vector2(position.X + level.offset_x, position.Y + level.offset_y), dead);
            glow_pulse();

            // Standing on a checkpoint sets bullettime to 100 each frame.
            if (collision_ontop == "checkpoint") { level.game.bullettime = 100; }

            level.TestPlaceMeeting(position.X, position.Y, 16, 16);



            if (can_zap > 0)
                can_zap--;

            // Screen-space spot above and left of the player (12 px left, 29 px up) where the key
            // hangs.
            Vector2 keytargetpos = new Vector2(position.X+level.offset_x-12, position.Y-5+level.offset_y-8-16);

            // The key may lag the target by at most 8 px horizontally and 12 px vertically;
            // x_speed is clamped to ±2 here, before input reaches x_move.
            int xrange = 8;int yrange = 12;
            int xspeedmax = 2;
            if (x_speed > xspeedmax)
                x_speed = xspeedmax;
            if (x_speed < -xspeedmax)
                x_speed = -xspeedmax;
            // One-pixel steps toward the target, then a hard clamp; e.g. if the target jumps 20 px
            // right, the key moves 1 and is then pulled to 8 px behind.
            if(keypos.X < keytargetpos.X)
            {
                keypos.X++;
            }if(keypos.X > keytargetpos.X)
            {
                keypos.X--;
            } if (keypos.Y < keytargetpos.Y)
            {
                keypos.Y++;
            }if(keypos.Y > keytargetpos.Y)
            {
                keypos.Y--;
            }if (keypos.X < keytargetpos.X - xrange)
            {
                keypos.X = keytargetpos.X - xrange;
            }if(keypos.X > keytargetpos.X + xrange)
            {
                keypos.X = keytargetpos.X + xrange;
            }if (keypos.Y < keytargetpos.Y - yrange)
            {
                keypos.Y = keytargetpos.Y - yrange;
            }if(keypos.Y > keytargetpos.Y + yrange)
            {
                keypos.Y = keytargetpos.Y + yrange;
            }

            // Respawn: clears contact tags, places the player 8 px above the start point, stops
            // motion, drops the key, then has the level pick a death message, play a sound and
            // shift at once.
            if (dead == 200)
            {
                collision_down = "null";
                collision_up = "null";
                collision_ontop = "null";
                collision_right = "null";
                collision_left = "null";
                position.X = start_x;
                position.Y = start_y-8;
                yForce = 0;
                x_speed = 0;
                dead = 0;
                blast = 0;
                boom.size = 0;
                holding_key = false;
                level.get_deathmessage();
                level.game.play_cue("snd_respawn");
                level.loaded = false;
                level.instant_shift();


            }

            // From 1 to 100 the counter and blast advance together and vertical speed is held at
            // 0; at 101 only blast keeps rising and the explosion size is zeroed.
            if(dead > 0 & dead != 101)
            {
                blast+=2;
                dead ++;
                yForce = 0;
            }
            else if(dead !=0)
            {
                blast+=2;
                boom.size = 0;

            }
            else if (dead == 0)
            {
                // Gravity runs whenever the screen is still and no teleport fade runs, but walking
                // only when bridge is 0; a bridge above 500 instead walks the player right at
                // speed 1.
                if (level.screen_still() & !level.teleport_fade)
                    Gravity();
                if (level.screen_still() & level.bridge == 0 & !level.teleport_fade)
                        x_move();

                if (level.bridge > 500 )
                {
                    x_speed = 1;
                    x_move();
                }

                if (level.teleport_fade)
                    x_speed =0;

                boom.Update(new Vector2(position.X+level.offset_x,position.Y+level.offset_y),dead);

                //kill player
                if (level.PlaceMeeting(position.X, position.Y, 16, 16) == "block" |level.PlaceMeeting(position.X, position.Y, 16, 16) == "playerblock")
                    kill();

                // A moveup tile just above the head pushes the player down 4 * game_speed and
                // cancels upward speed.
                if (level.functPlaceMeeting(position.X, position.Y-2, 16, 1) == "moveup")
                {position.Y += 4* level.game.game_speed;
                    if(yForce < 0)
                    {
                        yForce = 0;
                    }
                }


                // Only one of these applies per frame: standing on moveup lifts 2, otherwise a
                // moveleft or moveright tile beside the player pushes 3, all scaled by game_speed.
                if (level.functPlaceMeeting(position.X, position.Y+16, 16, 2) == "moveup")
                    position.Y -= 2* level.game.game_speed;
                else if (level.functPlaceMeeting(position.X+1, position.Y, 16, 16) == "moveleft")
                    position.X -= 3* level.game.game_speed;
                else if (level.functPlaceMeeting(position.X-1, position.Y, 16, 16) == "moveright")
                    position.X += 3* level.game.game_speed;

                // Standing on a moveleft or moveright tile carries the player 1 * game_speed if
                // that side is not blocked.
                if (level.functPlaceMeeting(position.X, position.Y+1, 16, 16) == "moveleft" &
                    (level.PlaceMeeting(position.X - 1, position.Y, 16, 16) != "block" & level.PlaceMeeting(position.X - 1, position.Y, 16, 16) != "playerblock"))
                    position.X -= level.game.game_speed;
                else if (level.functPlaceMeeting(position.X, position.Y+1, 16, 16) == "moveright" &
                    (level.PlaceMeeting(position.X + 1, position.Y, 16, 16) != "block" & level.PlaceMeeting(position.X + 1, position.Y, 16, 16) != "playerblock"))
                    position.X += level.game.game_speed;

                //kill player
                if(level.functPlaceMeeting2(position.X+6, position.Y+6, 4, 4,"hurt") || level.PlaceMeeting(position.X+6, position.Y+6, 4, 4) == "hurt"  | collision_ontop == "hurt")
                    kill();

                //updraft
                if (level.functPlaceMeeting2(position.X, position.Y, 16, 16, "gustleft"))
                {
                    // Only the first matching gust applies: sideways gusts push 2 px if clear and
                    // add ±0.35 to x_speed, while vertical gusts change yForce by 0.55 and set
                    // forcedjump.
                    if (level.PlaceMeeting(position.X - 2, position.Y, 16, 16) != "block" & level.PlaceMeeting(position.X-2, position.Y, 16, 16) != "playerblock")
                        position.X -= 2;
                    x_speed -= 0.35f;
                }
                else if (level.functPlaceMeeting2(position.X, position.Y, 16, 16, "gustright"))
                {
                    if (level.PlaceMeeting(position.X + 2, position.Y, 16, 16) != "block" & level.PlaceMeeting(position.X + 2, position.Y, 16, 16) != "playerblock")
                        position.X += 2; 
                    x_speed += 0.35f;
                }
                else if (level.functPlaceMeeting2(position.X, position.Y, 16, 16, "gustup"))

                {yForce -= 0.55f; forcedjump = true; }

                else if (level.functPlaceMeeting2(position.X, position.Y, 16, 16, "gustdown"))
                { yForce += 0.55f; forcedjump = true; }



                //rightconveyer
                if (level.functPlaceMeeting(position.X + x_speed, position.Y + 16, 16, 1) == "rightconveyer")
                {
                    // Conveyors are sampled in a 1 px strip under the feet at the next x, and
                    // carry 3 * game_speed if the side is clear.
                    if (level.PlaceMeeting(position.X + 3, position.Y, 16, 16) != "block" & level.PlaceMeeting(position.X + 3, position.Y, 16, 16) != "playerblock")
                        position.X+=3*level.game.game_speed;
                }
                else if (level.functPlaceMeeting(position.X + x_speed, position.Y + 16, 16, 1) == "leftconveyer")
                {
                    if (level.PlaceMeeting(position.X - 3, position.Y, 16, 16) != "block" & level.PlaceMeeting(position.X - 3, position.Y, 16, 16) != "playerblock")
                        position.X-=3*level.game.game_speed;
                }



               
                previous_x = position.X;
                previous_y = position.Y;
                // Clears the game's loading flag on every live frame.
                level.game.loading = 0;
            }
}
        /// <summary>
        /// Input distance becomes velocity at a fifth, e.g. dist 5 lowers x_speed by 1; same gating
        /// as Jump except that bridge must be 0.
        /// </summary>
        public void move_left(float dist)
        {
            if (level.screen_still() & level.bridge == 0 & !level.teleport_fade & !(level.room_x == 14 & level.room_y == 15 & level.game.riddle_time < 600))
            {
                float speed = dist / 5;
                x_speed -= speed;
                if (speed > 0)
                    dir = -1;
                else
                    dir = 1;

            }
        }
        /// <summary>
        /// Gated only on a still screen and bridge 0; faces right either way.
        /// </summary>
        public void move_right(float dist)
        {
            if (level.screen_still() & level.bridge == 0)
            {
                float speed = dist / 5;
                x_speed += speed;
                dir = 1;
            }
            else
                dir = 1;

        }
        /// <summary>
        /// Moves up 4 px with no collision test; dist is not read.
        /// </summary>
        public void move_up(float dist)
        {
            position.Y -= 4;
        }
        public void move_down()
        {
        }
        /// <summary>
        /// Only a live player can die, and not during a bridge, a room move after death or a
        /// teleport fade; dead = 1 starts the death timer in Update.
        /// </summary>
        public void kill()
        {
            if (dead == 0 & level.bridge == 0 & !level.dead_room_move & !level.teleport_fade)
            {
                dead = 1;
                Level.game.play_cue("snd_hurt");
                level.game.rumbletime = 15;
                level.checkpoint_touched = false;
                level.bridge = 0;
            }
        }
            public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
            {
                boom.Draw(gameTime,spriteBatch);
            // Draw position sits 8 px left and 5 px up of the box, drawn around the texture
            // centre.
            Vector2 drawpos = new Vector2(position.X+level.offset_x -8, position.Y-5 + level.offset_y);
            Texture2D sprite;
            Vector2 LOrigin = new Vector2(texture.Width / 2, texture.Height / 2);
            Vector2 originglow = new Vector2(position.X + level.offset_x -8, position.Y - 6 + level.offset_y);
            Vector2 origingloww = new Vector2(texture2.Width / 2, texture2.Height / 2);

            Vector2 ghostpos = new Vector2(position.X + level.offset_x - 8, position.Y - 5 + level.offset_y - (float)blast);

            Color glowcolor = new Color(255, 215, 0, 255);
                            Color headcolor = new Color(255, 215, 0, 255);

                // Both branches pick the moving sprite when x_speed is non-zero and take the glow
                // (alpha 50) and head (opaque) colours from level.player_color.
                if (level.game.game_speed != 1)
                {
                    if (x_speed != 0)
                        sprite = textureb;
                    else
                        sprite = texture;
                    Color firecolor = level.player_color;
                                    glowcolor = new Color((int)firecolor.R, firecolor.G, firecolor.B, 50);
                        headcolor = new Color((int)firecolor.R, firecolor.G, firecolor.B, 255);
                }
                else
                {
                    Color firecolor = level.player_color;
                                    glowcolor = new Color((int)firecolor.R, firecolor.G, firecolor.B, 50);
                        headcolor = new Color((int)firecolor.R, firecolor.G, firecolor.B, 255);
                        if (x_speed != 0)
                        sprite = textureb;
                    else
                        sprite = texture;
                }

                // Tilt in radians is x_speed/4 clamped to ±2, e.g. x_speed 2 gives 0.5 rad.
                float x = x_speed / 4;
                if (x > 2)
                    x = 2;
                if (x < -2)
                    x = -2;
                
                SpriteEffects flip = SpriteEffects.None;

                if (dir == -1)
                    flip = SpriteEffects.FlipHorizontally;
                else if (dir == 1)
                    flip = SpriteEffects.None;
                else
                    flip = SpriteEffects.FlipVertically;

                // Alive: glow at a quarter strength scaled glow_size/3 (0.67 to 1), then the head
                // raised by (0.1 + walk)/4 + 3 px, then the key if carried.
                if (dead == 0)
                {
                    //glow under
                    spriteBatch.Draw(texture2, originglow, null,  glowcolor *.25f , 0f, origingloww, glow_size/3, flip, .2f);

                    //head
                    spriteBatch.Draw(sprite, new Vector2(drawpos.X, drawpos.Y - ((0.1f + walk) / 4) - 3), null, headcolor , x, LOrigin , 1f, flip, 1f);

                    if (holding_key)
                    {
                        spriteBatch.Draw(keyy, keypos, null, new Color(255, 255, 255, 255), 0f, LOrigin, 1, SpriteEffects.None, 1);
                    }
                }
                else
                {
                    // The ghost rises by blast and is drawn only while its y stays at or above 8,
                    // e.g. from Y=100 it vanishes once blast passes 87.
                    if (position.Y - 5 - blast >= 8)
                    {
                        spriteBatch.Draw(texture3, ghostpos, null, Color.GhostWhite * 0.25f, 0f, LOrigin, 1, flip, 0.5f);
                    }
                }
        }
    }
}
