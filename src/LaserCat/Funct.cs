/*
 * Each instance is one level object whose behaviour is chosen by its id string. The constructors
 * turn two extra integers into a velocity, a key number, checkpoint data or a special mode
 * (thwomp, chaser, wrap-around mover). LoadContent picks textures from the id. update() moves the
 * object and applies its effect on the player and on shared Level state such as bridge, tcp,
 * on_teleporter and teleport targets, and leaves behind animation frames, facing, travel limits
 * and shot position for Draw to render. Objects outside the 640×320 room area are put back at
 * start_pos on every update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LaserCat
{
    /// <summary>
    /// One placed object in a room. The touch tests treat position as the top-left of a 32×32
    /// square, while sprites are drawn centred on origin at that same point.
    /// </summary>
    class Funct
    {
        /// <summary>
        /// Public field behind the Position property. update() and Draw() use it directly, in room
        /// pixels that Draw shifts by level.offset_x/offset_y.
        /// </summary>
        public Vector2 position;
        private Texture2D texture;
        private Texture2D texture2;
        private Texture2D texture3;
        private Texture2D owltexture;
        /// <summary>
        /// Centre of texture, set in LoadContent and used as the draw origin for most sprites.
        /// </summary>
        private Vector2 origin;
        public string id;
        /// <summary>
        /// Only stored here and exposed through getBlocker/getKiller.
        /// </summary>
        private bool blocker;
        private bool killer;
        /// <summary>
        /// Per-update velocity in pixels. Its sign picks the travel direction, and update() flips
        /// or replaces it for bouncing and thwomp movement.
        /// </summary>
        private float xx;
        private float yy;
        private int pos_x;
        private int pos_y;
        /// <summary>
        /// Checkpoint number taken from xxx. It is copied to level.tcp and passed to level.save
        /// when the checkpoint is touched.
        /// </summary>
        private int tcp;
        /// <summary>
        /// Checkpoint coordinates. They start as the constructor's xxx/yyy and become the
        /// checkpoint position on touch.
        /// </summary>
        private float sx;
        private float sy;
        private int anim;
        /// <summary>
        /// Countdown started at 400 on a checkpoint touch. When it reaches zero, touched is
        /// cleared.
        /// </summary>
        private int save;

        /// <summary>
        /// Set by checkpoint, key and switch touches. Only the checkpoint code clears it again.
        /// </summary>
        public bool touched;
        public bool checkpoint_key;
        /// <summary>
        /// Set when a checkpoint is built with yyy == 1. It makes the checkpoint report
        /// level.on_teleporter and draw green.
        /// </summary>
        public bool checkpoint_teleport;
        /// <summary>
        /// A thwomp sits at start_pos until the player lines up with it. thwomp_drop is true while
        /// it is charging.
        /// </summary>
        private bool thwomp;
        private bool thwomp_drop;
        /// <summary>
        /// Chaser objects follow the player directly instead of using xx/yy.
        /// </summary>
        private bool chaser;
        private int key_id;

        /// <summary>
        /// Home point. Leaving the room area resets here, and thwomps and chasers return here.
        /// </summary>
        public Vector2 start_pos;
        /// <summary>
        /// Respawn point for wrap-around movers, found by the first scan in update(). Vector2.Zero
        /// means it has not been found yet.
        /// </summary>
        public Vector2 start_pos2;
        private Vector2 temp_pos;
        /// <summary>
        /// Explosion effect used only by the wizzord: updated in update() and drawn before its
        /// sprite.
        /// </summary>
        public explosion boom;

        /// <summary>
        /// Velocity restored to a "hurt" object when it is outside the room area.
        /// </summary>
        private int defxx;
        private int defyy;
        /// <summary>
        /// Pulsing extra scale added to the wizzord's glow sprites.
        /// </summary>
        private float magicscale;
        /// <summary>
        /// Travel bounds on the moving axis. Zero means unknown, so a real bound at coordinate 0
        /// would look unset and trigger scanning again.
        /// </summary>
        private float bottomlimit;
        private float toplimit;
        private Texture2D test_spritesheet;
        /// <summary>
        /// Row of the "hurt" sprite sheet, read from level.get_enemy_name. Each row is 32 px tall.
        /// </summary>
        private int Anim_offset;

        /// <summary>
        /// Milliseconds gathered toward the next animation frame.
        /// </summary>
        private int timeSinceLastFrame;
        /// <summary>
        /// Vertical bob in pixels applied to the checkpoint sprite.
        /// </summary>
        private float wobble;
        /// <summary>
        /// When true, the wizzord's shot kills on contact and is drawn red.
        /// </summary>
        private bool killershot;
        private Texture2D wiz1;
        private Texture2D wiz2;
        private Texture2D wiz0;
        /// <summary>
        /// The wizzord frame being drawn. It cycles wiz1/wiz2 while walking and uses wiz0 when
        /// standing.
        /// </summary>
        private Texture2D wizSpr;
        /// <summary>
        /// Update counter driving the wizzord's walk frames.
        /// </summary>
        private int walk;

        Level level;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public readonly Color Color = Color.White;

        /// <summary>
        /// -1 means plain movement. The constructor sets 0 or 1 to select the wrap-around mode in
        /// update().
        /// </summary>
        int spin = -1;
        /// <summary>
        /// Facing used to flip the "hurt" sprite: -1 while xx is negative, otherwise 1.
        /// </summary>
        int dir = -1;
        float scaledir = 0.1f;
        int stickcheck = 50;

        // The size of a single frame
        Point frameSize = new Point(32, 32);
        // The current frame in the sheet, (0, 0) - the top-left frame
        Point currentFrame = new Point(0, 0);
        // How big the whole sprite sheet is in frames
        Point sheetSize = new Point(6, 1);

        // The current gust frame in the sheet, (0, 0) - the top-left frame
        Point GustcurrentFrame = new Point(0, 0);
        // How big the whole gust sprite sheet is in frames
        Point GustsheetSize = new Point(8, 1);

        /// <summary>
        /// With the halving in update(), frames advance every 70 ms at normal speed and every 140
        /// ms of reported time otherwise.
        /// </summary>
        int millisecondsPerFrame = 70;
        /// <summary>
        /// wobble swings between about -4 and +4 px, changing by 0.08 per draw.
        /// </summary>
        float wobble_max = 4f;
        float wobble_dir = 0.1f;

        Vector2 gunaim = Vector2.Zero;
        /// <summary>
        /// Current wizzord shot position. The constructor sets it to the object's position.
        /// </summary>
        Vector2 shotpos = Vector2.Zero;
        /// <summary>
        /// Shot velocity per update, 6 px toward the player when fired.
        /// </summary>
        Vector2 shotdir = Vector2.Zero;

        /// <summary>
        /// Shared by all instances, so every object draws from one random sequence.
        /// </summary>
        static Random random = new Random();

        /// <summary>
        /// Builds an object with no velocity. Reset only sets positions, so it can run before level
        /// is stored, but LoadContent reads level.Content and must come after that assignment.
        /// </summary>
        public Funct(Level level, int x, int y, string i, bool b, bool k)
        {
            Reset(new Vector2(x, y));
            this.level = level;
            id = i;
            blocker = b;
            killer = k;
            LoadContent();
            start_pos = position;
        }

        /// <summary>
        /// Builds a configurable object. xxx/yyy are read according to id: key number for keys,
        /// checkpoint number and teleport flag for checkpoints, otherwise velocity. Some special
        /// pairs switch modes: (7,1) makes a thwomp and (8,8) makes a chaser. A value of 6 on
        /// either axis selects a wrap-around mover on the other axis only.
        /// </summary>
        public Funct(Level level, int x, int y, string i, bool b, bool k, int xxx, int yyy)
        {
            Reset(new Vector2(x, y));
            this.level = level;
            id = i;
            blocker = b;
            killer = k;
            LoadContent();
            start_pos = position;
            shotpos = position;
            // Every configured object gets an explosion, though only the wizzord code uses it.
            boom = new explosion(level, new Vector2(200, 200), Color.Linen);

            if (id == "key")
            {
                key_id = xxx;
            }

            // A "moveup" with yyy 2 becomes a wrap-around mover going down 1 px per update. Its
            // defaults stay zero.
            if (yyy == 2 & id == "moveup")
            {
                spin = 1;
                yy = 1;
            }
            else if (id == "checkpoint")
            {
                sx = xxx;
                sy = yyy;
                tcp = xxx;
                if (yyy == 1)
                {
                    checkpoint_teleport = true;
                }
            }
            else if (xxx == 6)
            {
                spin = 0;
                yy = yyy;
                defyy = yyy;
            }
            else if (yyy == 6)
            {
                spin = 0;
                xx = xxx;
                defxx = xxx;
            }
            else
            {
                xx = xxx;
                yy = yyy;
                defxx = xxx;
                defyy = yyy;
            }
            // This runs after the chain above, so (7,1) first lands in the final else as xx 7, yy
            // 1, then gets replaced by a resting downward speed of 4 with matching defaults.
            if (xxx == 7 & yyy == 1)
            {
                thwomp = true;
                xx = 0;
                yy = 4;
                defxx = 0;
                defyy = 4;
            }
            // A chaser keeps defxx/defyy at 8 from the final else. xx/yy of 2 only keep it out of
            // the stationary case and make dir 1.
            if (xxx == 8 & yyy == 8)
            {
                chaser = true;
                start_pos = position;
                xx = 2;
                yy = 2;
            }
            // Keys took xxx as key_id, so the horizontal velocity is cleared. yy keeps the yyy
            // value.
            if (id == "key")
            {
                xx = 0;
            }
            // Checkpoints never move, even if their numbers matched a special pair above.
            if (id == "checkpoint")
            {
                xx = 0;
                yy = 0;
                thwomp = false;
            }
        }

        /// <summary>
        /// Loads textures by id. "invisblock" loads nothing and is never drawn. Every other id also
        /// loads the owl texture.
        /// </summary>
        public void LoadContent()
        {
            if (id != "invisblock")
            {
                // Keys and ghosts load from other asset names further down. Every other id expects
                // "sprites/<id>" to exist.
                if (id != "key" & id != "ghost")
                {
                    texture = level.Content.Load<Texture2D>("sprites/" + id); origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
                }
                // All four gust directions share one 8-frame sheet. Draw rotates it per direction.
                if (id == "gustleft" | id == "gustright")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("gust2");
                }
                if (id == "gustup")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("gust2");
                }
                if (id == "gustdown")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("gust2");
                }

                // Enemy sheet: 32×32 frames, 6 per row, one row per enemy type selected by
                // Anim_offset.
                if (id == "hurt")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("test_sprite_sheet");
                }

                if (id == "gustleft")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("gust2");
                }
                if (id == "gustright")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("gust2");
                }
                // Both conveyor directions share one sheet. Draw flips it for the left-moving one.
                if (id == "rightconveyer")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("convayer");
                }
                if (id == "leftconveyer")
                {
                    test_spritesheet = level.Content.Load<Texture2D>("convayer");
                }
                if (id == "key")
                {
                    texture = level.Content.Load<Texture2D>("sprites/" + "keys/key1");
                    origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
                }
                if (id == "ghost")
                {
                    texture2 = level.Content.Load<Texture2D>("glow");
                    texture = level.Content.Load<Texture2D>("ghost");
                }
                // wizSpr and wiz0 take the texture loaded from "sprites/wizzord" above, so this
                // block must stay after that load.
                if (id == "wizzord")
                {
                    texture2 = level.Content.Load<Texture2D>("glow_small");
                    wizSpr = texture;
                    wiz0 = texture;
                    wiz1 = level.Content.Load<Texture2D>("sprites/wizzord1");
                    wiz2 = level.Content.Load<Texture2D>("sprites/wizzord2");
                }
                if (id == "owl")
                {
                    texture2 = level.Content.Load<Texture2D>("glow_small");
                }
                if (id == "info")
                {
                    texture2 = level.Content.Load<Texture2D>("glow_small");
                }
                if (id == "checkpoint")
                {
                    texture2 = level.Content.Load<Texture2D>("sprites/buttons/xboxControllerButtonY");
                }
                if (id == "checkpoint")
                {
                    texture3 = level.Content.Load<Texture2D>("sprites/buttons/xboxControllerButtonX");
                }
                // Draw uses this for "info" objects in two specific rooms.
                owltexture = level.Content.Load<Texture2D>("sprites/" + "owl");
            }
        }

        public string getID()
        {
            return id;
        }

        public bool getBlocker()
        {
            return blocker;
        }
        public bool getKiller()
        {
            return killer;
        }
        /// <summary>
        /// Returns the current velocity, which reflects thwomp charges and bounce reversals, not
        /// only the constructor value.
        /// </summary>
        public float get_xx()
        {
            return xx;
        }
        public float get_yy()
        {
            return yy;
        }

        /// <summary>
        /// Moves the object and makes that point its new home. The constructors call it before
        /// anything else is set.
        /// </summary>
        public void Reset(Vector2 position)
        {
            Position = position;
            start_pos = position;
        }

        /// <summary>
        /// Runs one step of the object's behaviour. Movement, animation and checkpoint logic only
        /// run inside the room area; key, switch, owl, info and wizzord checks run afterwards in
        /// all cases.
        /// </summary>
        public void update()
        {

            // Game-speed-scaled velocity. Wrap-around and bouncing movers move by this, while
            // thwomps and chasers use unscaled steps.
            float xx2 = xx * level.game.game_speed;
            float yy2 = yy * level.game.game_speed;

            // Pulses between 0 and a bit over 0.6: it first rises by 0.1, then moves in 0.05
            // steps, and may overshoot a bound by one step before turning.
            magicscale += scaledir;
            if (magicscale > 0.6)
            {
                scaledir = -0.05f;
            }

            if (magicscale < 0)
            {
                scaledir = 0.05f;
            }

            // Strict bounds, so an object exactly on an edge counts as outside and gets reset.
            if (position.X > 0 & position.X < 640 & position.Y > 0 & position.Y < 320)
            {
                // At any game speed other than 1, elapsed time is halved, slowing every animation.
                if (level.game.game_speed != 1)
                {
                    timeSinceLastFrame += level.game.get_time() / 2;
                }
                else
                {
                    timeSinceLastFrame += level.game.get_time();
                }


                // At most one frame advances per call. The subtraction keeps the leftover time, so
                // a long frame delay spreads over later calls.
                if (timeSinceLastFrame > millisecondsPerFrame)
                {
                    timeSinceLastFrame -= millisecondsPerFrame;
                    // Move to the next frame horizontally
                    currentFrame.X++;
                    // But did we move too far?
                    if (currentFrame.X >= sheetSize.X)
                    {
                        // Go to the first frame
                        currentFrame.X = 0;
                        // And move down a row
                        currentFrame.Y++;
                        // But did we move too far?
                        if (currentFrame.Y >= sheetSize.Y)
                        {
                            // Then go to the first frame again
                            currentFrame.Y = 0;
                        }
                    }
                    // The gust/conveyor strip cycles independently through 8 frames on the same
                    // timer.
                    GustcurrentFrame.X++;
                    if (GustcurrentFrame.X >= GustsheetSize.X)
                    {
                        GustcurrentFrame.X = 0;
                        GustcurrentFrame.Y++;
                        if (GustcurrentFrame.Y >= GustsheetSize.Y)
                        {
                            GustcurrentFrame.Y = 0;
                        }
                    }
                }

                //thwomp stuff
                int thwomp_speed = 2;
                // A thwomp can trigger only when resting exactly at home and the player is alive.
                if (thwomp && !thwomp_drop && start_pos == position && level.player.dead == 0)
                {
                    // Checked in order: below within ±32 px of its column, then above, then left
                    // and right within ±32 px of its row. The first match sets the charge
                    // direction at 2 px per update.
                    if (level.player.position.X > position.X - 32 && level.player.position.X < position.X + 32 && level.player.position.Y > position.Y)
                    {
                        thwomp_drop = true;
                        yy = thwomp_speed;
                        xx = 0;
                    }
                    else if (level.player.position.X > position.X - 32 && level.player.position.X < position.X + 32 && level.player.position.Y < position.Y)
                    {
                        thwomp_drop = true;
                        yy = -thwomp_speed;
                        xx = 0;
                    }
                    else if (level.player.position.Y > position.Y - 32 && level.player.position.Y < position.Y + 32 && level.player.position.X < position.X)
                    {
                        thwomp_drop = true;
                        yy = 0;
                        xx = -thwomp_speed;
                    }
                    else if (level.player.position.Y > position.Y - 32 && level.player.position.Y < position.Y + 32 && level.player.position.X > position.X)
                    {
                        thwomp_drop = true;
                        yy = 0;
                        xx = thwomp_speed;
                    }
                }

                //chasing crawler
                if (chaser == true)
                {
                    // Chases at 0.8 px per axis per update, aiming 10 px above the player's Y.
                    // Both axis tests run, so the chaser moves diagonally when needed.
                    if (level.player.dead == 0)
                    {
                        if (level.player.position.X > position.X)
                        {
                            position.X += 0.8f;
                        }
                        if ((level.player.position.Y - 10) > position.Y)
                        {
                            position.Y += 0.8f;
                        }
                        if (level.player.position.X < position.X)
                        {
                            position.X -= 0.8f;
                        }
                        if ((level.player.position.Y - 10) < position.Y)
                        {
                            position.Y -= 0.8f;
                        }
                    }
                    else
                    {
                        // After the player dies, the chaser walks back to start_pos at 1 px per
                        // axis per update.
                        if (position.X > start_pos.X)
                        {
                            position.X -= 1;
                        }
                        if (position.Y > start_pos.Y)
                        {
                            position.Y -= 1;
                        }
                        if (position.X < start_pos.X)
                        {
                            position.X += 1;
                        }
                        if (position.Y < start_pos.Y)
                        {
                            position.Y += 1;
                        }
                    }
                }


                else if (xx != 0 || yy != 0)
                {
                    if (thwomp == true)
                    {
                        if (thwomp_drop == true)
                        {
                            // While charging, the thwomp steps by xx/yy. The charge ends when
                            // level.PlaceMeeting2 reports "block" at the X-shifted probe or the
                            // next step would leave the room area.
                            if (level.PlaceMeeting2(position.X + xx, position.Y, 32 + xx, 32) != "block" & position.X + xx < 640 & position.X + xx > 0 & position.Y + yy > 0 & position.Y + yy < 320)
                            {
                                position.Y += yy;
                                position.X += xx;
                            }
                            else
                            {
                                thwomp_drop = false;
                            }
                        }
                        else
                        {
                            // Returning thwomps show frame 0. The else-if chain moves only one
                            // axis per update: X first, then Y.
                            currentFrame.X = 0;
                            if (position != start_pos)
                            {
                                if (position.X > start_pos.X)
                                {
                                    position.X -= 1;
                                }
                                else if (position.X < start_pos.X)
                                {
                                    position.X += 1;
                                }
                                else if (position.Y > start_pos.Y)
                                {
                                    position.Y -= 1;
                                }
                                else if (position.Y < start_pos.Y)
                                {
                                    position.Y += 1;
                                }
                            }
                        }
                    }
                    else if (spin != -1)
                    {

                        // First call: scan backwards from the object in steps of four times its
                        // velocity until a probe reports passblock, invisblock, block or hurt. The
                        // loop only ends at an obstacle.
                        if (start_pos2 == Vector2.Zero)
                        {
                            float tx = position.X;
                            float ty = position.Y;
                            float txx2 = -(xx * 4);
                            float tyy2 = -(yy * 4);
                            while (true)
                            {

                                if (level.PlaceMeeting2(tx + txx2, ty, 32 + txx2, 32) == "passblock" | level.functPlaceMeeting2(tx + txx2, ty + tyy2, 32 + xx, 32, "invisblock") | level.PlaceMeeting2(tx + txx2, ty, 32 + txx2, 32) == "block" | level.PlaceMeeting2(tx + txx2, ty, 32 + txx2, 32) == "hurt")
                                {
                                    // Example: X 300 with xx 2 gives steps of -8. If the first
                                    // obstacle is reported at tx 260, start_pos2.X becomes 268 and
                                    // toplimit is the current X, 300.
                                    start_pos2 = new Vector2(tx - (txx2), ty - (tyy2));

                                    if (xx > 0)
                                    {
                                        toplimit = position.X;
                                        break;
                                    }
                                    else if (xx < 0)
                                    {
                                        bottomlimit = position.X;
                                        break;
                                    }
                                    else if (yy > 0)
                                    {
                                        toplimit = position.Y;
                                        break;
                                    }
                                    else if (yy < 0)
                                    {
                                        bottomlimit = position.Y;
                                        break;
                                    }
                                    break;
                                }
                                else
                                {
                                    tx += txx2;
                                    ty += tyy2;
                                }
                            }

                        }
                        else if (toplimit == 0 | bottomlimit == 0)
                        {
                            float tx = position.X;
                            float ty = position.Y;
                            if (level.PlaceMeeting2(tx + xx, ty + yy, 32, 32) == "passblock" | level.functPlaceMeeting2(tx + xx, ty + yy, 32, 32, "invisblock") | level.PlaceMeeting2(tx + xx, ty + yy, 32, 32) == "block" | level.PlaceMeeting2(tx + xx, ty + yy, 32, 32) == "hurt")
                            {

                                if (xx > 0)
                                {
                                    toplimit = position.X;
                                    position = start_pos2;
                                }
                                else if (xx < 0)
                                {
                                    bottomlimit = position.X;
                                    position = start_pos2;
                                }
                                else if (yy > 0)
                                {
                                    toplimit = position.Y;
                                    position = start_pos2;
                                }
                                else if (yy < 0)
                                {
                                    bottomlimit = position.Y;
                                    position = start_pos2;
                                }
                            }
                        }
                        else
                        {
                            // Once both limits are known, passing the limit in the travel
                            // direction sends the object back to start_pos2.
                            if (xx > 0)
                            {
                                if (position.X >= toplimit)
                                {
                                    position = start_pos2;
                                }
                            }
                            if (xx < 0)
                            {
                                if (position.X <= bottomlimit)
                                {
                                    position = start_pos2;
                                }
                            }
                            if (yy > 0)
                            {
                                if (position.Y >= toplimit)
                                {
                                    position = start_pos2;
                                }
                            }
                            if (yy < 0)
                            {
                                if (position.Y <= bottomlimit)
                                {
                                    position = start_pos2;
                                }
                            }
                        }
                        // The scaled step is applied after any jump, so a reset object has already
                        // moved one step past start_pos2.
                        position.X += xx2;
                        position.Y += yy2;
                        stickcheck += 1;
                    }
                    else
                    {
                        // Bouncer with unknown limits: simulate travel in steps of 8×velocity,
                        // probing a 32×32 box one velocity ahead. On each hit, record the limit
                        // and reverse the simulated direction.
                        if (toplimit == 0 | bottomlimit == 0)
                        {
                            float tx = position.X;
                            float ty = position.Y;
                            float txx3 = xx;
                            float tyy3 = yy;
                            int counter = 0;
                            do
                            {

                                if (level.PlaceMeeting2(tx + xx, ty + yy, 32, 32) == "passblock" | level.functPlaceMeeting2(tx + xx, ty + yy, 32, 32, "invisblock") | level.PlaceMeeting2(tx + xx, ty + yy, 32, 32) == "block" | level.PlaceMeeting2(tx + xx, ty + yy, 32, 32) == "hurt")
                                {

                                    // Example: xx 2 from X 100 steps 16 px (116, 132, …). A hit at
                                    // tx 164 sets toplimit 164 and turns back, and a hit at tx 36
                                    // sets bottomlimit 36.
                                    if (txx3 > 0)
                                    {
                                        toplimit = tx;
                                        txx3 = -txx3;
                                    }
                                    else if (txx3 < 0)
                                    {
                                        bottomlimit = tx;
                                        txx3 = -txx3;
                                    }
                                    else if (tyy3 > 0)
                                    {
                                        toplimit = ty;
                                        tyy3 = -tyy3;
                                    }
                                    else if (tyy3 < 0)
                                    {
                                        bottomlimit = ty;
                                        tyy3 = -tyy3;
                                    }
                                }
                                // Both limits found ends the scan. Otherwise it gives up after 321
                                // probes and scans again next update.
                                if (toplimit != 0 && bottomlimit != 0) { break; }
                                else
                                {
                                    tx += (txx3 * 8);
                                    ty += (tyy3 * 8);
                                }
                                counter += 1;
                            } while (counter <= 320);

                        }
                        else
                        {
                            // Ping-pong: the velocity on the moving axis reverses once the object
                            // reaches or passes its top or bottom limit.
                            if (xx > 0)
                            {
                                if (position.X >= toplimit)
                                {
                                    xx = -xx;
                                    thwomp_drop = false;
                                }
                            }
                            if (xx < 0)
                            {
                                if (position.X <= bottomlimit)
                                {
                                    xx = -xx;
                                    thwomp_drop = false;
                                }
                            }
                            if (yy > 0)
                            {
                                if (position.Y >= toplimit)
                                {
                                    yy = -yy;
                                    thwomp_drop = false;
                                }
                            }
                            if (yy < 0)
                            {
                                if (position.Y <= bottomlimit)
                                {
                                    yy = -yy;
                                    thwomp_drop = false;
                                }
                            }
                        }
                        position.X += xx2;
                        position.Y += yy2;
                        stickcheck += 1;
                    }
                }

                // Zero counts as facing right.
                if (xx < 0)
                {
                    dir = -1;
                }
                else
                {
                    dir = 1;
                }


                // Checkpoints also count down inside their own block below, so theirs drops by 2
                // per update and 400 lasts about 200 updates.
                if (save > 0)
                {
                    save -= 1;
                }

                // Enemy row lookup for this room. Anything other than "oh no!" goes through
                // Convert.ToInt32, which throws FormatException on non-numeric text.
                if (id == "hurt")
                {
                    string sprtetxt = level.get_enemy_name(level.room_x, level.room_y);
                    if (sprtetxt != "oh no!")
                    {
                        Anim_offset = System.Convert.ToInt32(sprtetxt);
                    }
                    else
                    {
                        texture = level.Content.Load<Texture2D>("sprites/" + "moveup");
                        texture3 = level.Content.Load<Texture2D>("sprites/" + "moveside");
                    }
                }
                if (id == "checkpoint")
                {
                    // First touch, blocked during a teleport fade: sets the respawn point, starts
                    // the save countdown, records the checkpoint number and plays the cue.
                    if (level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32 & touched == false & level.teleport_fade == false)
                    {
                        touched = true;
                        sx = position.X;
                        sy = position.Y;
                        level.player.start_x = sx;
                        level.player.start_y = sy;
                        save = 400;
                        level.tcp = tcp;
                        this.Level.game.play_cue("snd_checkpoint");
                        // Carrying a key saves at once. checkpoint_key must copy holding_key
                        // before it is cleared on the next lines.
                        if (level.player.holding_key == true)
                        {
                            level.save(tcp);
                        }
                        checkpoint_key = level.player.holding_key;
                        level.player.holding_key = false;
                    }
                    // Standing on the checkpoint while the save button is held saves on every
                    // update where game.saving is 0.
                    if (level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32 & level.game.holdSave == true & level.game.saving == 0)
                    {
                        level.save(tcp);
                    }
                    if(checkpoint_teleport == true)
                    {
                        // Every teleport checkpoint writes on_teleporter on each update. With
                        // several in one room, the last one updated decides the value.
                        if (level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32) { level.on_teleporter = true; } else { level.on_teleporter = false; }
                    }

                    // The same shared flag is overwritten by each checkpoint in the room.
                    if (touched == true) { level.checkpoint_touched = true; } else { level.checkpoint_touched = false; }

                    // Swaps between the lit and unlit checkpoint art each update.
                    if (touched == true) { texture = level.Content.Load<Texture2D>("sprites/" + "checkpointb"); } else { texture = level.Content.Load<Texture2D>("sprites/" + "checkpoint"); }
                    // The player leaving the room area clears the touch, letting the checkpoint
                    // fire again on return.
                    if (level.player.position.X >= 640 | level.player.position.Y >= 320 | level.player.position.X <= 0 | level.player.position.Y <= 0)
                    {
                        touched = false;
                        checkpoint_key = false;
                    }

                    if (save > 0)
                    {
                        save -= 1;
                    }
                    // When the countdown ends, the touch clears. A player still standing here then
                    // triggers the touch again on the next update.
                    if (save == 0 & touched == true)
                    {
                        touched = false;
                        checkpoint_key = false;
                    }
                }
            }
            else
            {
                // Outside the room area the object snaps home. A "hurt" enemy also regains its
                // constructor velocity, undoing thwomp or bounce changes.
                position = start_pos;
                if (id == "hurt")
                {
                    xx = defxx;
                    yy = defyy;
                }
            }

            // Key pickup works whether or not the key is inside the room area. It needs the player
            // in the key's 32×32 square and the key not already active.
            if (id == "key" && level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32 & level.is_key_active(key_id) == false)
            {
                touched = true;
                level.player.holding_key = true;
                level.get_key(key_id);
                this.Level.game.play_cue("snd_key");
                // Starts the key teleport from a point 8 px left of and 16 px below the key, and
                // records this key as level.current_key_quiz.
                level.game.play_cue("snd_teleport_prepare"); level.game.reset_bits(); level.teleport_key(new Vector2(position.X - 8, position.Y + 16));
                level.current_key_quiz = this;
            }

            // A switch fires once. It sets level.bridge to 1, which the wizzord code below also
            // reads, and nothing here clears touched afterwards.
            if (id == "switch" && level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32 && touched == false)
            {
                level.bridge = 1;
                touched = true;
                this.Level.game.play_cue("snd_checkpoint");
            }
            if (id == "owl")
            {
                if (level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32)
                {
                    level.game.endgame();
                }
            }

            if (id == "info")
            {
                if (level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32)
                {
                    // Riddle room (14,15): each info post is an answer chosen by X position. Below
                    // 250 is answer 0 (A), above 400 is 2 (C), anything between is 1 (B).
                    if (level.room_x == 14 & level.room_y == 15 & !level.teleport_fade)
                    {
                        bool rtnallow = false;

                        if (position.X < 250)
                        {
                            if (level.game.riddle_answer == 0)
                            {
                                rtnallow = true;
                            }
                        }
                        else if (position.X > 400)
                        {
                            if (level.game.riddle_answer == 2)
                            {
                                rtnallow = true;
                            }
                        }
                        else
                        {
                            if (level.game.riddle_answer == 1)
                            {
                                rtnallow = true;
                            }
                        }
                        // riddle_answer 4 accepts any post.
                        if (level.game.riddle_answer == 4)
                        {
                            rtnallow = true;
                        }

                        // A right answer returns the player to level.last_room at level.last_pos.
                        // A wrong one sends them to room (13,15) at (320,160).
                        if (rtnallow == true)
                        {
                            level.teleport_target = level.last_room;
                            level.teleport_target_pos = level.last_pos;
                            level.teleport_fade = true;
                            level.game.play_cue("snd_teleport_prepare"); level.game.reset_bits();
                        }
                        else
                        {
                            level.teleport_target = new Vector2(13, 15);
                            level.teleport_target_pos = new Vector2(320, 160);
                            level.teleport_fade = true;
                            level.game.play_cue("snd_teleport_prepare"); level.game.reset_bits();
                        }
                    }
                    // The info post in room (7,15) ends the game on touch, like the owl.
                    if (level.room_x == 7 & level.room_y == 15)
                    {
                        level.game.endgame();
                    }
                }
            }



            if (id == "wizzord")
            {
                // The wizzord only acts while level.is_on_screen reports it visible.
                if (level.is_on_screen(position.X, position.Y))
                {
                    // Moving shotpos to Y 1000 puts the shot outside the firing area, so it counts
                    // as gone.
                    if (level.player.position.X < 32)
                    {
                        shotpos.Y = 1000;
                    }

                    // level.bridge above 300 starts the death sequence: falling at 2.2 px per
                    // update until 500, then the explosion.
                    if (level.bridge > 300)
                    {
                        // Only at bridge 501 is the hurt cue played and the explosion spot fixed
                        // in screen coordinates.
                        if (level.bridge > 500 & level.bridge < 502)
                        {
                            level.game.play_cue("snd_hurt");
                            temp_pos = new Vector2(position.X + level.offset_x, position.Y + level.offset_y);
                        }
                        else if (level.bridge > 500)
                        {
                            boom.Update(temp_pos, 1);
                        }
                        else
                        {
                            position.Y += 2.2f;
                            boom.Update(new Vector2(position.X + level.offset_x, position.Y + level.offset_y), 0);

                            // The death cue plays only while bridge is below 302.
                            if (level.bridge < 302)
                            {
                                level.game.play_cue("snd_wizzorddie");
                            }
                        }
                    }
                    else
                    {
                        // A new shot fires only when the old one is more than 20–40 px outside the
                        // 640×360 area, the switch is untouched, the player is alive and the
                        // wizzord has moved off the shot's spot.
                        if ((shotpos.X < -40 || shotpos.Y < -40 || shotpos.X > 660 || shotpos.Y > 360) && level.bridge == 0 && level.player.dead == 0 && shotpos != position)
                        {
                            if (level.screen_still() == true && level.player.position.X < 624)
                            {
                                level.game.play_cue("snd_teleport_fire");
                            }

                            shotpos = position;
                            // Example: wizzord at (100,100), player at (400,100). The direction
                            // (300,0) normalises to (1,0), so the shot moves 6 px right per
                            // update.
                            shotdir = level.player.position - position;
                            shotdir.Normalize();
                            shotdir *= 6f;

                            if (random.NextDouble() * 10 < 5)
                            {
                                killershot = true;
                            }
                            else
                            {
                                killershot = true;
                            }
                        }
                        else
                        {
                            shotpos += shotdir;

                            //kills shot if player went off screen
                            if (level.player.position.X > 624 || level.player.position.X < 40)
                            {
                                shotpos.Y = 1000;
                            }

                        }

                        // Hit box runs from 8 px left to 20 px right of the shot and 20 px down. A
                        // killer shot kills, otherwise the shot is sent back toward the wizzord at
                        // 8 px per update.
                        if (level.player.position.X > shotpos.X - 8 && level.player.position.X < shotpos.X + 20 && level.player.position.Y > shotpos.Y && level.player.position.Y < shotpos.Y + 20 && level.player.dead == 0)
                        {
                            if (killershot == false)
                            {
                                shotdir = position - level.player.position;
                                shotdir.Normalize();
                                shotdir *= 8f;
                            }
                            else
                            {
                                level.player.kill();
                            }
                        }

                        // Letting the wizzord get more than 32 px ahead of the player kills the
                        // player.
                        if (level.player.position.X < position.X - 32)
                        {
                            level.player.kill();
                        }

                        // A shot inside the 40-px span to the wizzord's right at its height sets
                        // xx to 0.
                        if (shotpos.X > position.X & shotpos.X < position.X + 40 & position.Y > shotpos.Y & position.Y < shotpos.Y + 20)
                        {
                            xx = 0;
                        }

                        // The wizzord walks right 1.5 px per update only while the player is
                        // alive, outside room column 0, and not in column 6 past X 350.
                        if (!(level.room_x == 6 & level.player.position.X > 350) & level.player.dead == 0 & level.room_x != 0)
                        {
                            if(position.X < 0)
                            {
                                position.X = 20;
                            }
                            if (level.player.dead > 190)
                            {
                                position.X = start_pos.X;
                            }
                            // Walk frames: counts 11–20 show wiz1, 21–30 show wiz2, and at 31 the
                            // count resets to 0 with wiz1, giving a 31-update cycle.
                            walk += 1;

                            if (walk > 10)
                            {
                                wizSpr = wiz1;
                            }
                            if (walk > 20)
                            {
                                wizSpr = wiz2;
                            }
                            if (walk > 30)
                            {
                                walk = 0;
                                wizSpr = wiz1;
                            }

                            if (level.player.dead != 0)
                            {
                                wizSpr = wiz0;
                            }
                            else { position.X += 1.5f;}
                        }
                        else
                        {
                            wizSpr = wiz0;
                        }
                        // Keeps the explosion following the wizzord in screen coordinates while
                        // idle.
                        boom.Update(new Vector2(position.X + level.offset_x, position.Y + level.offset_y), 0);
                    }


                    
                }
            }

        }

        public Level Level
        {
            get { return level; }
        }

        /// <summary>
        /// Draws the object according to its id. Nothing is drawn outside the room area, for
        /// "invisblock", or while level.screen_still() is false.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, SpriteFont font)
        {

            // Cycles 0–40 once per draw.
            anim += 1;
            if (anim > 40)
            {
                anim = 0;
            }

            if (position.X < 640 & position.Y < 320 & position.X > 0 & position.Y > 0 & id != "invisblock" & level.screen_still() == true)
            {
                Color color = Color.White;
                if (id == "moveup") { color = Color.MediumSlateBlue; }
                if (id == "moveside") { color = Color.MediumSlateBlue; }
                if (id == "checkpoint") { if (checkpoint_teleport == true) { color = Color.LightGreen; } else { color = Color.Gold; } }
                if (id == "gustup") { color = Color.MidnightBlue; }
                if (id == "gustdown") { color = Color.MidnightBlue; }
                if (id == "gustleft") { color = Color.MidnightBlue; }
                if (id == "gustright") { color = Color.MidnightBlue; }
                if (id == "owl") { color = Color.Gold; }
                if (id == "rightconveyer") { color = Color.LightSlateGray; }
                if (id == "leftconveyer") { color = Color.LightSlateGray; }
                if (id == "hurt") { color = level.enemy_color; }
                if (id == "info") { color = Color.Brown; }


                // The enemy frame is cut 1 px in from every edge. Example: frame 2, Anim_offset 3
                // gives source (65, 97, 30, 30). The sprite is mirrored when dir is -1.
                if (id == "hurt")
                {
                    if (dir == 1)
                    {
                        spriteBatch.Draw(test_spritesheet, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), new Rectangle(currentFrame.X * frameSize.X + 1, currentFrame.Y * frameSize.Y + (Anim_offset * 32) + 1, frameSize.X - 2, frameSize.Y - 2), color, 0f, origin, 1.0f, SpriteEffects.None, 1);

                    }
                    else
                    {
                        spriteBatch.Draw(test_spritesheet, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), new Rectangle(currentFrame.X * frameSize.X + 1, currentFrame.Y * frameSize.Y + (Anim_offset * 32) + 1, frameSize.X - 2, frameSize.Y - 2), color, 0f, origin, 1.0f, SpriteEffects.FlipHorizontally, 1);
                    }
                }

                // Gusts and conveyors draw the 8-frame strip. Gusts are rotated per direction, and
                // conveyors are mirrored unless they move right.
                if (id == "gustup" | id == "gustdown" | id == "gustleft" | id == "gustright" | id == "rightconveyer" | id == "leftconveyer")
                {
                    float rotation = 0;
                    float opacty = 0.92f;

                    SpriteEffects effect = SpriteEffects.FlipHorizontally;

                    if (id == "gustup")
                    {
                        rotation = MathHelper.ToRadians(90); opacty = 0.1f;
                    }
                    if (id == "gustdown")
                    {
                        rotation = MathHelper.ToRadians(270); opacty = 0.1f;
                    }
                    if (id == "gustleft")
                    {
                        rotation = MathHelper.ToRadians(0); opacty = 0.1f;
                    }
                    if (id == "gustright")
                    {
                        rotation = MathHelper.ToRadians(180); opacty = 0.1f;
                    }
                    if(id == "rightconveyer")
                    {
                        effect = SpriteEffects.None;
                    }

                    // The float Color constructor clamps to 0–1, so this is opaque white. The last
                    // argument of this SpriteBatch.Draw overload is the layer depth.
                    spriteBatch.Draw(test_spritesheet, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), new Rectangle(GustcurrentFrame.X * frameSize.X, GustcurrentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y), new Color(255f, 255f, 255f, 1f), rotation, origin, 1.0f, effect, opacty);

                }
                else if (id == "checkpoint")
                {
                    // Adds 0.08 px per draw and reverses when beyond ±4 px.
                    wobble += MathHelper.Lerp(0, wobble_max * wobble_dir, 0.2f);
                    if (wobble > wobble_max || wobble < -wobble_max) { wobble_dir = -wobble_dir; }

                    int scroll_start = 320;
                    int scroll_height = 120;

                    // Prompts appear only while the player stands on an idle checkpoint with no
                    // key in hand or banked here.
                    if (level.player.position.X > position.X & level.player.position.X < position.X + 32 & level.player.position.Y > position.Y & level.player.position.Y < position.Y + 32 & level.game.saving == 0 & checkpoint_key == false && level.player.holding_key == false)
                    {
                        // Both prompt lines use the half-size of one string as their origin, so
                        // they are centred on X 320 at Y 60 and 40 of the room.
                        Vector2 save_words_pos = font.MeasureString("    = Save") / 2;
                        int scroll_height2 = 80;

                        // The save prompt is hidden in the trial build, while the warp prompt is
                        // always shown.
                        if (!level.game.is_trial)
                        {
                            spriteBatch.DrawString(font, "<" + level.game.dsp_save.ToString() + "> = Save", new Vector2(level.offset_x + scroll_start, scroll_height + level.offset_y - 60), Color.White * 0.75f, 0f, save_words_pos, 0.75f, SpriteEffects.None, 1f);
                        }

                        spriteBatch.DrawString(font, "<" + level.game.dsp_warp.ToString() + "> = Warp", new Vector2(scroll_start + level.offset_x, scroll_height + level.offset_y - scroll_height2), Color.White * 0.75f, 0f, save_words_pos, 0.75f, SpriteEffects.None, 1f);
                    }

                        spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x + pos_x, position.Y + level.offset_y + pos_y + wobble), null, color, 0f, origin, 1f, SpriteEffects.None, 0.1f);

                }
                else if (id == "key")
                {
                    // Once its key is active, the key is no longer drawn.
                    if (level.is_key_active(key_id) == false)
                    {
                        spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x + pos_x, position.Y + level.offset_y + pos_y), null, color, 0f, origin, 1f, SpriteEffects.None, 0.1f);
                    }
                }
                else if (id == "owl")
                {
                    // A translucent gold glow at 1.5 scale sits behind the owl.
                    spriteBatch.Draw(texture2, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), null, new Color(255, 215, 0, 50), 0f, origin, 1.5f, SpriteEffects.None, 0.1f);
                    spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x + pos_x, position.Y + level.offset_y + pos_y), null, color, 0f, origin, 1f, SpriteEffects.None, 0.1f);
                }
                else if (id == "wizzord")
                {
                    boom.Draw(gameTime, spriteBatch);

                    SpriteEffects wizeffect = SpriteEffects.None;
                    // The wizzord faces the player and turns upside down once the death sequence
                    // starts. From bridge 500 on, only the explosion remains.
                    if (level.player.position.X > position.X) { wizeffect = SpriteEffects.FlipHorizontally; }
                    if (level.bridge > 300) { wizeffect = SpriteEffects.FlipVertically; }

                    if (level.bridge < 500) { spriteBatch.Draw(wizSpr, new Vector2(position.X + level.offset_x + pos_x + 12, position.Y + level.offset_y + pos_y - 18), null, color, 0f, origin, .5f, wizeffect, 0.1f); }
                    if (killershot) { color = Color.Red; }

                    // The shot glow is sized by 1 + magicscale and hidden while the player is past
                    // X 624.
                    if (level.screen_still() & level.player.position.X < 624) { spriteBatch.Draw(texture2, shotpos + new Vector2(level.offset_x + 10, level.offset_y + 10), null, color, 0f, new Vector2(16, 16), 1f + magicscale, SpriteEffects.None, 1f); }
                    
                    if (level.bridge == 0)
                    {
                        // Until the switch is touched, 24 pulsing glows form a column from 20 to
                        // 595 px below the wizzord. These are placed without the level offsets.
                        for (int col = 20; col < 600; col += 25)
                        {
                            spriteBatch.Draw(texture2, new Vector2(position.X + 20, position.Y + col), null, color, 0f, new Vector2(16, 16), 1f + magicscale, SpriteEffects.None, 0.05f);
                        }
                    }

                    return;
                }
                else if (id == "ghost")
                {
                    SpriteEffects ghosteffect = SpriteEffects.None;
                    if(level.player.position.X < position.X + 8) { ghosteffect = SpriteEffects.FlipHorizontally; }

                    // Ghost opacity is 10 / distance: full at 10 px or closer, half at 20 px, a
                    // tenth at 100 px.
                    float player_dist = Vector2.Distance(position, level.player.position);
                    if (player_dist < 0) { player_dist = 0; }

                    spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x + pos_x, position.Y + level.offset_y + pos_y), null, Color.White * (10f / player_dist), 0f, origin, 1f, ghosteffect, 0.1f);
                    return;
                }
                else if (id == "info" & level.room_x == 14 & level.room_y == 15)
                {
                    // After riddle_time passes 600, each riddle post shows its letter using the
                    // same X thresholds as the answer check in update().
                    if(level.game.riddle_time > 600)
                    {
                        Vector2 abpos = font.MeasureString("A") / 2;
                        string abtxt = "X";
                        Color abcol = Color.White;
                        if (position.X < 250) { abtxt = "A"; abcol = Color.Red; } else if (position.X > 400) { abtxt = "C"; abcol = Color.Lime; } else { abtxt = "B"; abcol = Color.LightBlue; }
                        spriteBatch.DrawString(font, abtxt, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), abcol, 0f, abpos, 1f, SpriteEffects.None, 0.2f);
                    }
                }
                else if (id == "info" & level.room_x == 7 & level.room_y == 15 | (id == "info" & level.room_x == 9 & level.room_y == 1))
                {
                    // Info posts in rooms (7,15) and (9,1) are drawn as a gold owl.
                    spriteBatch.Draw(owltexture, new Vector2(position.X + level.offset_x + pos_x, position.Y + level.offset_y + pos_y), null, new Color(255, 215, 0, 255), 0f, origin, 1f, SpriteEffects.None, 0.1f);
                }
                else
                {
                    // Default draw for all remaining ids. "hurt" is skipped because it was already
                    // drawn from its sheet above.
                    if(id != "hurt") { spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x + pos_x, position.Y + level.offset_y + pos_y), null, color, 0f, origin, 1f, SpriteEffects.None, 0.1f); }
                    
                }



            }
        }
    }
}
