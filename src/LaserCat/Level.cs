/*
 * Builds a world of 640x320 pixel rooms from a character grid and keeps it in screen coordinates
 * by moving every block and funct, rather than the camera, whenever the player leaves the screen.
 * The constructor reads the tile file into Block and Funct objects, reads per-room name and
 * enemy-name lines, and then places the world so the player's starting room is on screen. Each
 * frame, Update detects an edge crossing, changes room_x or room_y, and slides the nearby objects
 * 16 pixels per frame until screen_still is true. Scan_Room then rebuilds the on-screen lists that
 * the collision queries read and the nearby lists that Update and Draw use. Key, checkpoint and
 * teleport positions are stored as room coordinates, and key progress is shared through game.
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
using System.IO;

namespace LaserCat
{
    class Level
    {
        // Main classes
        public Player player;
        /// <summary>
        /// Only Draw uses this camera; it sets the zoom from game.zoom and centres it at (400, 300)
        /// on every draw.
        /// </summary>
        private Camera2d cam = new Camera2d();
        /// <summary>
        /// Holds every block in the level; blockShift and tempblockShift move all of them, so their
        /// positions are always relative to the current screen.
        /// </summary>
        private List<Block> blocks = new List<Block>();
        private List<Funct> functs = new List<Funct>();
        /// <summary>
        /// Holds the blocks whose top-left lies within the screen plus a 32-pixel margin; Scan_Room
        /// refills it, and the PlaceMeeting queries and TestPlaceMeeting read it.
        /// </summary>
        private List<Block> blocks2 = new List<Block>();
        private List<Funct> functs2 = new List<Funct>();
        /// <summary>
        /// Holds the blocks within one room of the screen on every side, as tested by
        /// is_beside_screen; these are the objects that Update ticks, that Draw renders and that
        /// tempshift slides during a room change.
        /// </summary>
        private List<Block> blocksdraw = new List<Block>();
        private List<Funct> functsdraw = new List<Funct>();
        public bool restart = false;
        private static Random random = new Random();
        private Rectangle blockRectangle = new Rectangle(1, 1, 32, 32);
        private Rectangle hurtRectangle = new Rectangle(1, 1, 32, 32);
        private Rectangle playerRectangle = new Rectangle(4, 8, 12, 8);

        // Content
        private ContentManager content;
        public ContentManager Content
        {
            get { return content; }
        }
        /// <summary>
        /// background is the border drawn over the playfield. background4 is stretched to fill the
        /// teleport fade and the sign boxes.
        /// </summary>
        private Texture2D background;
        private Texture2D background2;
        private Texture2D background3;
        private Texture2D background4;
        private Vector2 zoom_pos;

        // Room details
        public int pos_x;
        /// <summary>
        /// pos_x and pos_y step by 2 on each Update and wrap within 2..30.
        /// </summary>
        public int pos_y;
        /// <summary>
        /// room_x and room_y are the grid coordinates of the room on screen. Update steps them by
        /// one on each edge crossing, and blockShift changes them when a shift is a whole room
        /// wide.
        /// </summary>
        public int room_x;
        public int room_y;
        /// <summary>
        /// rx and ry are a cursor that is used only while the names and enemies files are read,
        /// advancing 15 rooms per row.
        /// </summary>
        public int rx;
        public int ry;
        public float sx;
        public float sy;
        /// <summary>
        /// target_x and target_y are the pixel distance that the current slide must cover, and
        /// actual_x and actual_y are how far it has got; all four return to 0 once an axis is done.
        /// </summary>
        public int target_x;
        public int target_y;
        public int actual_x;
        public int actual_y;
        /// <summary>
        /// offset_x and offset_y are the screen offsets at which the scrolling backgrounds and the
        /// buy prompt are drawn.
        /// </summary>
        public int offset_x = 80;
        public int offset_y = 140;
        /// <summary>
        /// bridge is 0 when idle; once set non-zero elsewhere, Update raises it by 2 per frame and
        /// mutes the music.
        /// </summary>
        public int bridge;

        // set values
        public Vector2 player_pos;
        /// <summary>
        /// default_player_pos is set from the '@' tile but is not used to place the player here.
        /// </summary>
        public Vector2 default_player_pos;
        public bool loaded;
        /// <summary>
        /// checkpoints counts the checkpoint tiles seen so far during loading, so each checkpoint
        /// funct gets its read order as its index.
        /// </summary>
        private int checkpoints;
        /// <summary>
        /// tcp is the index of the checkpoint that the player starts at, copied from the
        /// constructor argument.
        /// </summary>
        public int tcp;
        public bool showinfo = false;
        public bool checkpoint_touched = false;
        public int keys;
        /// <summary>
        /// teleporting is a guard that stops teleport from re-entering while it is already running.
        /// </summary>
        public bool teleporting;
        /// <summary>
        /// teleport_prepared is set once the fade is full, so the next Update performs the jump.
        /// </summary>
        public bool teleport_prepared = false;
        public Vector2 last_room;
        public Vector2 last_pos;
        public Vector2 teleport_target;
        public Vector2 teleport_target_pos;
        /// <summary>
        /// teleport_fade is true while the screen fades toward a teleport, and fadeactions only
        /// raises fade_amount while it is set.
        /// </summary>
        public bool teleport_fade = false;
        public bool on_teleporter = false;
        private int mAlphaValue;
        /// <summary>
        /// fade_amount is used as the alpha of the full-screen fade. It rises by fade_speed per
        /// draw while fading and falls by 0.1 per draw afterwards.
        /// </summary>
        public float fade_amount = 0;
        /// <summary>
        /// globalposition moves opposite to every world shift, so it accumulates how far the world
        /// has scrolled.
        /// </summary>
        public Vector2 globalposition = new Vector2(0, 0);
        /// <summary>
        /// key_pos holds the room coordinate of each key in tile-read order. The index matches the
        /// key index given to the key funct and the slot in game.key_state.
        /// </summary>
        public List<Vector2> key_pos = new List<Vector2>();
        /// <summary>
        /// checkpoints_list holds the room coordinate of each checkpoint, in read order.
        /// </summary>
        public List<Vector2> checkpoints_list = new List<Vector2>();
        /// <summary>
        /// teleport_rooms and teleport_points are parallel lists: a room coordinate and the pixel
        /// position inside that room of each '9' checkpoint.
        /// </summary>
        public List<Vector2> teleport_rooms = new List<Vector2>();
        public List<Vector2> teleport_points = new List<Vector2>();
        private int mFadeIncrement = 10;
        private float fade_speed = 0.05f;
        private float zoom = 1f;
        public Game1 game;
        /// <summary>
        /// dead_room_move is true while instant_shift is jumping the world; Draw then hides the
        /// objects and the room name.
        /// </summary>
        public bool dead_room_move = false;

        // list of room names
        private List<Vector2> room_list = new List<Vector2>();
        private List<string> room_names = new List<string>();

        // list of enemy names
        private List<Vector2> enemy_list = new List<Vector2>();
        /// <summary>
        /// enemy_names pairs with enemy_list by index, the same way that room_names pairs with
        /// room_list.
        /// </summary>
        private List<string> enemy_names = new List<string>();

        /// Level effect bits
        private List<leveleffectBit> bits = new List<leveleffectBit>();

        /// Room colors:
        public Color block_color = Color.White;
        /// <summary>
        /// block_color, enemy_color, player_color and bg_color are replaced by get_colors each time
        /// Scan_Room runs.
        /// </summary>
        public Color enemy_color = Color.White;
        public Color player_color = Color.White;
        public Color bg_color = Color.Black;

        /// Death message:
        private string deathmessage = "You died! :(";
        public Funct current_key_quiz;

        // Load the level.
        public Level(IServiceProvider serviceProvider, string path, string namesPath, string enemiesPath, Game1 g, int start_checkpoint)
        {
            // Every texture loaded below comes from this manager's "Content" root, and Dispose
            // unloads them together.
            content = new ContentManager(serviceProvider, "Content");

            background = Content.Load<Texture2D>("sprites/border3");
            background2 = Content.Load<Texture2D>("sprites/backgroundgame2");
            background3 = Content.Load<Texture2D>("sprites/backgroundclouds");
            background4 = Content.Load<Texture2D>("sprites/bullettimebar");
            // tcp must be set before LoadTiles, because the checkpoint tiles compare their index
            // against it to decide where the player is created. If no checkpoint index equals
            // start_checkpoint, player is never assigned.
            tcp = start_checkpoint;
            // The tile grid is read first. LoadNames and LoadEnemies then reuse rx and ry as their
            // own cursor, resetting them before they start.
            LoadTiles(path);
            LoadNames(namesPath);
            LoadEnemies(enemiesPath);
            // game must be assigned before instant_shift, because Scan_Room inside it writes the
            // key count, the discovered room and the background colour into game.
            game = g;
            // The player was created at absolute level coordinates, so the world is shifted one
            // room at a time until the player lies within the 640x320 screen.
            instant_shift();
            // The loop runs from 1 to 79 and so adds 79 effect bits, each built with the
            // resolution from game and sharing the same glow texture and font.
            for (int i = 1; i < 80; i++)
            {
                bits.Add(new leveleffectBit(new Vector2(game.resWidth, game.resHeight), Content.Load<Texture2D>("glow_small"),new Vector2(game.resWidth,game.resHeight),this, game.font1));
            }
            
        }

        // Loads tiles from the level file
        private void LoadTiles(string path)
        {
            int width;
            List<string> lines = new List<string>();
            player_pos = new Vector2(0, 0);
            using (StreamReader reader = new StreamReader(path))
            {

                String line = reader.ReadLine();
                // The first line's length becomes the required width for every later line. An
                // empty file returns null here, so reading Length throws.
                width = line.Length; // length of line

                while (line != null)
                {
                    lines.Add(line);
                    if (line.Length != width)
                    {
                        // lines.Count already includes the bad line, so the number in the message
                        // is 1-based.
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    }
                    line = reader.ReadLine();
                }
            }

            // Load tiles
            for (int y = 0; y < 160; y++)
            {
                // Exactly 300 columns by 160 rows are read, which is 15 rooms across and 16 rooms
                // down at 20x10 tiles per room. Lines that are wider are ignored beyond column
                // 300, while shorter lines or fewer rows throw an index error.
                for (int x = 0; x < 300; x++)
                {                    
                    char tileXChar = lines[y][x];                   
                    LoadTile(tileXChar, x, y);
                }
            }
            // This moves every object 16 pixels right and down. Because 16 / 640 and 16 / 320 are
            // 0 in integer division, room_x and room_y are left unchanged. The player is not moved
            // by this call.
            blockShift(16,16);
        }

        /// <summary>
        /// Turns one grid character into objects at pixel position (x*32, y*32). Blocks are solid
        /// tiles read by PlaceMeeting; functs are tiles with behaviour read by functPlaceMeeting
        /// and TestPlaceMeeting. The last two numbers are passed to Funct unchanged.
        /// </summary>
        private void LoadTile(char tileType, int x, int y)
        {
            // Letters, '?' and '!' are tested before the switch, so none of them reaches it. They
            // become plain solid blocks that carry the character as their text.
            if (Char.IsLetter(tileType) | tileType == '?' | tileType == '!')
            {
                blocks.Add(new Block(this, x*32 , y*32, "block", true, false, Char.ToString(tileType)));
                return;
            }
            switch (tileType)
            {
                // case for empty Space
                case '`':
                    return;
                    // Block Case
                case '0':
                    blocks.Add(new Block(this, x*32, y*32, "block", true, false, ""));
                    return;
                    // Temp Block case
                case '}':
                    blocks.Add(new Block(this, x * 32, y * 32, "templocked", true, false, ""));
                    return;
                    // playerblock case
                case '8':
                    blocks.Add(new Block(this, x*32, y*32, "playerblock", true, false, ""));
                    return;
                case '~':
                    // A '~' tile is a moveup funct with a y value of 1. TestPlaceMeeting reports a
                    // moveup funct as movedown unless its y value is negative.
                    functs.Add(new Funct(this, x * 32, y * 32, "moveup", true, false, 0, 1));
                    return;
                case '_':
                    functs.Add(new Funct(this, x * 32, y * 32, "moveside", true, false, 1, 0));
                    return;
                // case for passthrough blocks
                case '=':
                    blocks.Add(new Block(this, x * 32, y * 32, "passblock", true, false, ""));
                    return;
                case '+':
                    functs.Add(new Funct(this, x * 32, y * 32, "invisblock", true, false, 0,0));
                    return;
                case '4':
                    functs.Add(new Funct(this, x * 32, y * 32, "ghost", true, false, 0, 0));
                    return;
                case '6':
                    functs.Add(new Funct(this, x * 32, y * 32, "wizzord", true, false, 0, 0));
                    return;
                // A part of a sign...
                case '3':
                    functs.Add(new Funct(this, x * 32, y * 32, "info", true, false, 0,0));
                    return;
                // A Switch to turn on and off effects
                case '1':
                    functs.Add(new Funct(this, x * 32, y * 32, "switch", true, false, 0,0));
                    return;
                    // Hurt 
                case '$':
                    blocks.Add(new Block(this, x * 32, y*32, "hurt", true, true, ""));
                    return;
                // One-time locked block
                case '5':
                    blocks.Add(new Block(this,x*32,y*32,"locked",true,false, ""));
                    return;
                // a blcok for the bridge room
                case '2':
                    blocks.Add(new Block(this, x * 32, y * 32, "bridge", true, false, ""));
                    return;
                // set player position
                case '@':
                    // '@' records a position only; it adds no object.
                    default_player_pos = new Vector2(x*32, y*32);
                    return;
                // Funct hurt case
                case '%':
                    functs.Add(new Funct(this,x*32,y*32,"hurt",true,true,0,1));
                    return;
                // Funct spin-positive case
                case '#':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, 7, 1));
                    return;
                // Funct spin-negative case
                case ',':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, 8, 8));
                    return;
                // Funct checkpoint case (incrimental increase in position)
                case '&':
                    // The funct's index is the running checkpoint count, so the third '&' or '9'
                    // tile read in row-major order gets index 2.
                    functs.Add(new Funct(this, x * 32, y * 32, "checkpoint", true, false, checkpoints, 0));
                    add_checkpoint(x,y);
                    if (checkpoints == tcp)
                    {
                        // The player is placed 8 pixels above the checkpoint tile. This happens
                        // only for the checkpoint whose index equals tcp.
                        player = new Player(this, x * 32, y * 32-8);
                    }
                    checkpoints++;
                    return;
                // Funct-key checkpoitn case (incrimental increase in position)
                case '9':
                    // '9' is a checkpoint whose last argument is 1, and its cell is also recorded
                    // as a teleport destination through add_teleport_room.
                    functs.Add(new Funct(this, x * 32, y * 32, "checkpoint", true, false, checkpoints, 1));
                    add_checkpoint(x,y);
                    add_teleport_room(x, y);
                    if (checkpoints == tcp)
                    {
                        player = new Player(this, x * 32, y * 32-8);
                    }
                    checkpoints++;
                    return;
                // Funct key case
                case '*':
                    // The key index is keys before add_key increments it, so the keys are numbered
                    // 0, 1, 2… in read order, in step with key_pos.
                    functs.Add(new Funct(this, x * 32, y * 32, "key", true, false, keys, 0));
                    add_key(x, y);
                    return;
                    // Funct gustup case
                case '^':
                    functs.Add(new Funct(this, x * 32, y * 32, "gustup", true, false, 0, 0));
                    return;
                    // Funct gustdown case
                case '¬':
                    functs.Add(new Funct(this, x * 32, y * 32, "gustdown", true, false, 0, 0));
                    return;
                    // Funct gustleft case
                case '<':
                    functs.Add(new Funct(this, x * 32, y * 32, "gustleft", true, false, 0, 0));
                    return;
                    // Funct gustright case
                case '>':
                    functs.Add(new Funct(this, x * 32, y * 32, "gustright", true, false, 0, 0));
                    return;
                    // Funct rightconveyer case
                case ']':
                    // Conveyor cells hold both a funct and a solid block at the same position: the
                    // block supports the player, and the funct reports the conveyor direction.
                    functs.Add(new Funct(this, x * 32, y * 32, "rightconveyer", true, false, 0, 0));
                    blocks.Add(new Block(this, x * 32, y * 32, "block", true, false, ""));
                    return;
                    // Funct leftconveyer case
                case '[':
                    functs.Add(new Funct(this, x * 32, y * 32, "leftconveyer", true, false, 0, 0));
                    blocks.Add(new Block(this, x * 32, y * 32, "block", true, false, ""));
                    return;
                    // Funct hurt case
                case '-':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, 1, 0));
                    return;
                    // Funct hurt case
                case '\\':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, 6, 1));
                    return;
                    // Funct all-way movement type 
                case '.':
                    functs.Add(new Funct(this, x * 32, y * 32, "moveup", true, false, 0, 2));
                    return;
                    // Funct diagonal Down up vaiant case
                case '|':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, 6, -1));
                    return;
                    //Funct diagonal up down vairant 
                case '/':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, 1, 6));
                    return;
                case '7':
                    functs.Add(new Funct(this, x * 32, y * 32, "hurt", true, true, -1, 6));
                    return;
                // if tile type is unknown, stop
                default:
                    // Any other character stops loading with the offending character and its tile
                    // coordinates.
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        // Loads room names
        private void LoadNames(string path)
        {
            // Each line becomes one room name. The lines are assigned in rows of 15, so line index
            // i maps to room (i % 15, i / 15); for example, the 17th line (index 16) names room
            // (1, 1).
            rx = 0;
            ry = 0;
            List<string> names_file = new List<string>();
            using (StreamReader reader = new StreamReader(path))
            {
                String line = reader.ReadLine();
                int width = line.Length; // length of line

                while (line != null)
                {
                    names_file.Add(line);
                    // The name is stored at the current rx and ry before the cursor advances
                    // below.
                    create_room_names(line);
                    line = reader.ReadLine();
                    rx++;
                    // After column 14, the cursor wraps to column 0 of the next row.
                    if (rx == 15)
                    {
                        ry++;
                        rx = 0;
                    }
                }
            }
             
        }

        // Loads enemy names
        private void LoadEnemies(string path)
        {
            // This reads the same layout as LoadNames: one line per room, in rows of 15, paired
            // into enemy_list and enemy_names.
            rx = 0;
            ry = 0;
            List<string> names_file = new List<string>();
            using (StreamReader reader = new StreamReader(path))
            {
                String line = reader.ReadLine();
                int width = line.Length; // length of line

                while (line != null)
                {
                    names_file.Add(line);
                    create_enemy_names(line);
                    line = reader.ReadLine();
                    rx++;
                    if (rx == 15)
                    {
                        ry++;
                        rx = 0;
                    }
                }
            }
             
        }
        
        // Static functions
        public static Random Random
        {
            get { return random; }
        }
        public static float RandomBetween(float min, float max)
        {
            // Scales a uniform sample in [0, 1) to [min, max); for example, min 2, max 6 and a
            // sample of 0.5 give 4.
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Test collision direction between player and solid blocks
        /// Only works if Game1.cs is told beforehand to scan the room in level.cs!
        /// levels >> player >> testdirection
        /// </summary>
        public void TestPlaceMeeting(float xx,float yy, float w, float h)
        {
            Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);
            // The probes surround a 16x16 box at (xx, yy). There are 2-pixel strips above, below,
            // left and right; a bottom strip widened by 4 pixels on each side for conveyors; and a
            // 6x6 square in the middle for what the player is standing inside.
            Rectangle wall_up = new Rectangle((int)xx - 1, (int)yy - 2, 18, 2);
            Rectangle wall_down = new Rectangle((int)xx, (int)yy + 16, 16, 2);
            Rectangle wall_down_conveyor = new Rectangle((int)xx - 4, (int)yy + 16, 16 + 8, 2);
            Rectangle wall_left = new Rectangle((int)xx - 2, (int)yy, 2, 16);
            Rectangle wall_right = new Rectangle((int)xx + 16, (int)yy, 2, 16);
            Rectangle wall_on = new Rectangle((int)xx + 5, (int)yy + 5, 6, 6);
            // Every direction starts as the text "null", so a side that touches nothing reads
            // "null" after the call.
            player.collision_up = "null";
            player.collision_left = "null";
            player.collision_right = "null";
            player.collision_down = "null";
            player.collision_ontop = "null";
            // for each funct
            foreach (Funct f in functs2)
            {
                // Functs are tested before blocks. A later match on the same side overwrites an
                // earlier one, so a block usually wins over a funct.
                if(is_on_screen(f.position.X, f.position.Y) == true){
                Rectangle funct_b = new Rectangle((int)f.position.X, (int)f.position.Y, 32, 32);
                    string cbb = f.getID();
                    // A moveside funct is reported as moveleft when its x value is negative, and
                    // as moveright otherwise (zero included).
                    if (f.getID() == "moveside")
                    {
                        if (f.get_xx() < 0)
                        {
                            cbb = "moveleft";
                        }
                        else
                        {
                            cbb = "moveright";
                        }
                    }
                    // A moveup funct is reported as moveup only when its y value is negative; zero
                    // or positive gives movedown.
                    if (f.getID() == "moveup")
                    {
                        if (f.get_yy() < 0)
                        {
                            cbb = "moveup";
                        }
                        else
                        {
                            cbb = "movedown";
                        }
                    }
                    // A funct with the id locked is treated as solid block for the side probes.
                    if (f.getID() == "locked")
                    {
                        cbb = "block";
                    }

                    if (wall_up.Intersects(funct_b))
                    {
                        player.collision_up = cbb;
                    }
                    if (wall_down.Intersects(funct_b))
                    {
                        player.collision_down = cbb;
                    }

                    // The wider strip lets a conveyor register underneath the player even when it
                    // is offset sideways by up to 4 pixels. Only conveyor ids are written from it.
                    if (wall_down_conveyor.Intersects(funct_b))
                    {
                        if (f.getID() == "leftconveyer" | f.getID() == "rightconveyer")
                        {
                            {
                                player.collision_down = cbb;
                            }
                        }
                    }
                    if (wall_left.Intersects(funct_b))
                    {
                        player.collision_left = cbb;
                    }
                    if (wall_right.Intersects(funct_b))
                    {
                        player.collision_right = cbb;
                    }
                    // The centre probe reports the raw id, without the direction remapping used
                    // for the sides.
                    if (wall_on.Intersects(funct_b))
                    {
                        player.collision_ontop = f.getID();
                    }
                    // This is checked after each funct, so once a wizzord touches the centre or
                    // the left side, ontop stays "hurt" for the rest of the funct loop.
                    if (player.collision_ontop == "wizzord" | player.collision_left == "wizzord") 
                    {
                        player.collision_ontop = "hurt";
                    }
                }
            }
            // for each block
            foreach (Block b in blocks2)
            {
                // Block ids overwrite funct results on every side except the bottom.
                if (is_on_screen(b.position.X, b.position.Y) == true)
                {
                    Rectangle bx = new Rectangle((int)b.position.X, (int)b.position.Y, 32, 32);
                    if (wall_up.Intersects(bx))
                    {
                        player.collision_up = b.getID();
                    }
                    if (wall_down.Intersects(bx))
                    {
                        // A conveyor already found below is kept, so the solid block that shares
                        // its cell does not hide the conveyor direction.
                        if (player.collision_down != "leftconveyer" & player.collision_down != "rightconveyer")
                        {
                            player.collision_down = b.getID();
                        }
                    }
                    if (wall_left.Intersects(bx))
                    {
                        player.collision_left = b.getID();
                    }
                    if (wall_right.Intersects(bx))
                    {
                        player.collision_right = b.getID();
                    }
                    if (wall_on.Intersects(bx))
                    {
                        player.collision_ontop = b.getID();
                    }
                }
            }
        }

        /// <summary>
        /// Tests placemeetings
        /// </summary>
        public string PlaceMeeting(float xx, float yy, float w, float h)
        {
            // Returns the first match in blocks2 order. A killer block gives "hurt", a playerblock
            // gives "playerblock", other solid blocks give "block", and "empty" means nothing was
            // hit.
            Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);
            foreach (Block b in blocks2)
            {

                if (is_on_screen(b.position.X, b.position.Y) == true)
                {
                    Rectangle bx = new Rectangle((int)b.position.X, (int)b.position.Y, 32, 32);
                    if (place_rect.Intersects(bx))
                    {
                        // The killer flag is checked first, so a hurt block is never reported as
                        // solid.
                        if (b.getKiller())
                        {
                            return "hurt";
                        }
                        if (b.getID() == "passblock")
                        {
                            // A passblock counts as solid only when its top is at or below the
                            // player's feet and down is not held. For example, with the player at
                            // Y 100, a passblock at Y 116 meets 116 >= 115 and is solid, while one
                            // at Y 110 is skipped and the search continues.
                            if (b.position.Y >= (player.position.Y+15) & player.helddown == false)
                            {
                                player.helddown = false;
                                return "block"; 
                            }
                        }
                        else
                        {
                            // Any non-pass block that is not a playerblock is reported as plain
                            // "block".
                            if(b.getID() == "playerblock")
                            {
                                return "playerblock";
                            }
                            return "block";
                        }

                    }
                }
            }
            // "empty" is also returned when every overlapping block was a passblock that was
            // skipped.
            return "empty";
        }
        /// <summary>
        /// Tests placemeetings
        /// </summary>
        public string BorderPlaceMeeting(float xx, float yy, float w, float h)
        {
            Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);
            // This scans blocksdraw without the on-screen filter, so it also finds blocks in the
            // neighbouring rooms that are kept for drawing.
            foreach (Block b in blocksdraw)
            {
                Rectangle bx = new Rectangle((int)b.position.X, (int)b.position.Y, 32, 32);
                if (place_rect.Intersects(bx))
                {
                    if (b.getKiller())
                    {
                        return "hurt";
                    }
                    if (b.getID() == "passblock")
                    {
                        if (b.position.Y >= (player.position.Y + 15) & player.helddown == false)
                        {
                            player.helddown = false;
                            return "block";
                        }
                    }
                    else
                    {
                        if (b.getID() == "playerblock")
                        {
                            return "playerblock";
                        }
                        return "block";
                    }
                }
            }
            return "empty";
        }
        /// <summary>
        /// Tests placemeetings
        /// </summary>
        public string PlaceMeeting2(float xx, float yy, float w, float h)
        {
            Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);
            foreach (Block b in blocks2)
            {
                if (is_on_screen(b.position.X, b.position.Y) == true)
                {
                    Rectangle bx = new Rectangle((int)b.position.X, (int)b.position.Y, 32, 32);
                    if (place_rect.Intersects(bx))
                    {
                        if (b.getKiller())
                        {
                            return "hurt";
                        }
                        // Unlike PlaceMeeting, a passblock is reported as "passblock" wherever it
                        // is relative to the player.
                        if (b.getID() == "passblock")
                        {
                            return "passblock";
                        }
                        else
                        {
                            // A playerblock returns nothing here, so the loop moves on and may
                            // still report a later block.
                            if (b.getID() != "playerblock")
                            {
                                return "block";
                            }
                        }

                    }
                }
            }
            return "empty";
        }

        /// <summary>
        /// Tests placemeetings
        /// </summary>
        public string PlaceMeeting(float xx, float yy, float w, float h, bool me)
        {
            Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);
            foreach (Block b in blocks2)
            {
                if (is_on_screen(b.position.X, b.position.Y) == true)
                {
                    Rectangle bx = new Rectangle((int)b.position.X, (int)b.position.Y, 32, 32);
                    // A block whose top-left equals (xx, yy) exactly is skipped, so a query at a
                    // block's own position does not match that block. Every other overlap is
                    // "hurt" or "block", with no passblock or playerblock distinction.
                    if (xx != b.position.X | yy != b.position.Y)
                    {
                        if (place_rect.Intersects(bx))
                        {
                            if (b.getKiller())
                            {
                                return "hurt";
                            }
                            {
                                return "block";
                            }
                        }
                    }
                }
            }
            return "empty";
        }

        /// <summary>
        /// an extension to placemeeting, this time for functs
        /// </summary>
        public string functPlaceMeeting(float xx, float yy, float w, float h)
        {Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);


            // Returns the id of the first overlapping on-screen funct in functs2 order. moveside
            // is split into moveleft and moveright by the sign of its x value.
            foreach (Funct f in functs2)
            {
                if (is_on_screen(f.position.X, f.position.Y) == true)
                {
                    Rectangle funct_x = new Rectangle((int)f.position.X, (int)f.position.Y, 32, 32);
                    if (place_rect.Intersects(funct_x))
                    {
                        if (f.getID() == "moveside")
                        {
                            if (f.get_xx() < 0)
                            {
                                return "moveleft";
                            }
                            else
                            {
                                return "moveright";
                            }
                        }
                        // invisblock functs never match here, so the search continues past them.
                        if (f.getID() != "invisblock")
                        {
                            return f.getID();
                        }
                    }
                }
            }
            return "empty";
        }
        /// <summary>
        /// Returns true if any overlapping on-screen funct has exactly the id look, so one call can
        /// test for a single kind while others overlap.
        /// </summary>
        public bool functPlaceMeeting2(float xx, float yy, float w, float h,string look)
        {
            Rectangle place_rect = new Rectangle((int)xx, (int)yy, (int)w, (int)h);


            foreach (Funct f in functs2)
            {
                if (is_on_screen(f.position.X, f.position.Y) == true)
                {
                    Rectangle funct_x = new Rectangle((int)f.position.X, (int)f.position.Y, 32, 32);
                    if (place_rect.Intersects(funct_x))
                    {
                        if (f.getID() == look)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // Shift block around
        public void blockShift(int xx, int yy)
        {
            // Integer division counts only whole-room shifts: moving by -640 adds 1 to room_x,
            // while a 16-pixel step changes nothing.
            room_x -= (xx / 640);
            room_y -= (yy / 320);
            foreach (Block b in blocks)
            {
                b.position.X += xx;
                b.position.Y += yy;
            }
            foreach (Funct f in functs)
            {
                f.position.X += xx;
                f.position.Y += yy;
                f.start_pos.X += xx;
                f.start_pos.Y += yy;
                // Every shift clears the touched and checkpoint_key flags on each checkpoint.
                if(f.id == "checkpoint")
                {
                    f.touched = false;
                    f.checkpoint_key = false;
                }
            }
        }

        /// <summary>
        /// create enemy name for basic room
        /// </summary>
        private void create_enemy_names(string rn)
        {
            // The room coordinate comes from the LoadEnemies cursor at the moment the line is
            // read.
            enemy_list.Add(new Vector2(rx, ry));
            enemy_names.Add(rn);
        }

        /// <summary>
        /// create room name for basic room
        /// </summary>
        private void create_room_names(string rn)
        {
            room_list.Add(new Vector2(rx, ry));
            room_names.Add(rn);
        }

        // Unloads everything
        public void Dispose()
        {
            Content.Unload();
        }

        /// <summary>
        /// Tests the object's top-left point against the 640x320 screen widened by 32 pixels on
        /// each side, with strict bounds, so a 32x32 object that is partly visible still counts.
        /// </summary>
        public bool is_on_screen(float xx, float yy)
        {
            // on screen
            if (xx > -32 & xx < (640+32) & yy > -32 & yy < (320+32))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The range spans one full room beyond each edge plus a margin: x runs from -672 to 1344
        /// and y from -352 to 704.
        /// </summary>
        public bool is_beside_screen(float xx, float yy)
        {
            // on screen
            if (xx > -672 & xx < (640*2+64) & yy > -352 & yy < (320*2+64))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// add key to room list...
        /// </summary>
        public void add_key(int xx, int yy)
        {
            // keys increases first, so it ends up as the total number of key tiles once loading
            // finishes.
            keys++;
            int xxx = 0;
            int yyy = 0;
            // The loops work out which room a tile is in: room column = tile x / 20 and row = tile
            // y / 10. For example, tile (45, 23) passes 20 and 40 but not 60, and 10 and 20 but
            // not 30, giving room (2, 2).
            while (xx >= (xxx * 20 + 20))
            {
                xxx++;
            }
            while (yy >= (yyy * 10 + 10))
            {
                yyy++;
            }
            key_pos.Add(new Vector2(xxx, yyy));
        }

        /// <summary>
        /// add key to teleport list...
        /// </summary>
        public void add_teleport_room(int xx, int yy)
        {
            int xxx = 0;
            int yyy = 0;
            int inner_x = 0;
            int inner_y = 0;
            while (xx >= (xxx * 20 + 20))
            {
                xxx++;
            }
            while (yy >= (yyy * 10 + 10))
            {
                yyy++;
            }
            // The tile's offset inside its room is converted to pixels; for example, tile x 45 in
            // room column 2 is 5 tiles in, which is pixel 160.
            inner_x = xx - xxx*20;
            inner_y = yy - yyy * 10;
            Vector2 teleport_room = new Vector2(xxx,yyy);
            Vector2 teleport_pos = new Vector2(inner_x*32, inner_y*32);
            add_teleport(xxx, yyy, teleport_pos);
        }

        /// <summary>
        /// add teleport to room list
        /// </summary>
        public void add_teleport(int xxx, int yyy, Vector2 tp)
        {
            Vector2 add_this = new Vector2(xxx,yyy);
            // Both lists grow together, so one index refers to one destination.
            teleport_rooms.Add(add_this);
            teleport_points.Add(tp);
        }

        /// <summary>
        /// do an individual teleport with a key
        /// </summary>
        public void teleport_key(Vector2 last)
        {
            // A fade already in progress makes the call do nothing. Otherwise it targets room (14,
            // 15) at (320, 160), and Update performs the jump once fade_amount passes 2.
            if (teleport_fade == false)
            {
                last_pos = last;
                teleport_target = new Vector2(14,15);
                teleport_target_pos = new Vector2(320,160);
                teleport_fade = true;
                showinfo = false;
                checkpoint_touched = false;
            }
        }
        /// <summary>
        /// add checkpoint to room list
        /// </summary>
        public void add_checkpoint(int xx, int yy)
        {
            // Uses the same tile-to-room division as add_key.
            int xxx = 0;
            int yyy = 0;
            while (xx >= (xxx * 20 + 20))
            {
                xxx++;
            }
            while (yy >= (yyy * 10 + 10))
            {
                yyy++;
            }
            checkpoints_list.Add(new Vector2(xxx, yyy));
        }

        /// <summary>
        /// check if key is in room list...
        /// </summary>
        public bool check_key_pos(int xx, int yy)
        {
            bool ret = false;
            // Returns true as soon as any key lies in the room, whether or not it has been
            // collected.
            foreach(Vector2 v in key_pos)
            {
                if(v.X == xx & v.Y == yy)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// check if checkpoint is in the list
        /// </summary>
        public bool check_checkpoint_pos(int xx, int yy)
        {
            bool ret = false;
            foreach (Vector2 v in checkpoints_list)
            {
                if (v.X == xx & v.Y == yy)
                {
                    ret = true;
                    break;
                }
            }
            return ret;

        }
        /// <summary>
        /// check if key is both in the room list, and has not yet been picked up.
        /// </summary>
        public bool check_key_active(int xx, int yy)
        {
            bool ret = false;
            int ind = 0;
            // ind counts up in step with key_pos, so it indexes the same key in game.key_state.
            foreach(Vector2 v in key_pos)
            {
                if (v.X == xx & v.Y == yy) // if found...
                {
                    // Only the first key found in the room decides the result; it is active only
                    // while its key_state slot is still false.
                    if (game.key_state[ind] == true)
                    {
                        ret = false;
                        break;
                    }
                    ret = true;
                    break;
                }
                ind++;
            }
            return ret;
        }
        /// <summary>
        /// check all the keys, but exclude the ones collected on the current playthrough
        /// </summary>
        public void check_loaded_keys()
        {
            keys = 0;
            // Recomputes keys as the number of key_state slots that are still false, and copies it
            // to game.keys.
            for (int ind = 0; ind < game.key_state.Count; ind++)
            { 
                if(game.key_state[ind] == false)
                {
                    keys++;
                }
            }
            game.keys = keys;
            
        }

        /// <summary>
        /// Get a key
        /// </summary>
        public void get_key(int i)
        {
            // Marks key i collected in game.key_state and adds it to game.temp_key, the keys held
            // since the last save.
            keys--;
            game.keys = keys;
            game.key_state[i] = true;
            game.temp_key.Add(i);
        }
        /// <summary>
        /// check the game state to find if the key is already picked up
        /// </summary>
        public bool is_key_active(int i)
        {
            // Returns true once key i has been collected, because get_key sets its slot to true.
            return game.key_state[i];
        }
        /// <summary>
        /// Store the game progress
        /// </summary>
        public void save(int tc)
        {
            // Held keys are cleared before the game saves, so the saved state keeps only what
            // key_state already records.
            game.temp_key.Clear();
            game.Save(tc);
        }

        /// <summary>
        /// Placeholder for playing a background music cue; does nothing
        /// </summary>
        public void PlayCue(string cue)
        {
        }

        /// <summary>
        /// Scans room for blocks that are on screen
        /// </summary>
        public void Scan_Room()
        {
            // Nothing is rebuilt while the player is outside the screen range; the previous lists
            // stay in use until a later call finds the player on screen.
            if (is_on_screen(player.position.X,player.position.Y) == true)
            {
                blocks2.Clear();
                functs2.Clear();
                blocksdraw.Clear();
                functsdraw.Clear();
                // check_loaded_keys overwrites keys and game.keys just after this, from key_state.
                game.keys = keys;
                check_loaded_keys();
                // Passing 0 picks a random palette unless the room has a fixed one, so rooms
                // without one can change colour on each scan.
                get_colors(0);
                game.add_discovered(room_x, room_y);
                game.cc1 = bg_color.R;
                game.cc2 = bg_color.G;
                game.cc3 = bg_color.B;
                
                // An object can appear in both lists, since the on-screen range lies inside the
                // beside-screen range.
                foreach (Block b in blocks)
                {
                    if (is_on_screen(b.position.X, b.position.Y) == true)
                    {
                        blocks2.Add(b);
                    }
                    if (is_beside_screen(b.position.X, b.position.Y) == true)
                    {
                        blocksdraw.Add(b);
                    }
                }
                foreach (Funct f in functs)
                {
                    if (is_on_screen(f.position.X, f.position.Y) == true)
                    {
                        functs2.Add(f);
                    }
                    if (is_beside_screen(f.position.X, f.position.Y) == true)
                    {
                        functsdraw.Add(f);
                    }
                }
            }
            
        }

        /// <summary>
        /// Sets the room theme based off of a random number
        /// </summary>
        public void get_colors(int n)
        {
            // Next(14) gives 0 to 13, so palette 14 is used only when the caller passes 14.
            int c = random.Next(14);
            if (n != 0)
            {
                c = n;
            }

            // & binds tighter than |, so the fixed palette 10 covers column 0 in rows 0 to 9, all
            // of column 14, all of row 0, and column 7 in rows 0 to 5. Draw uses the same test to
            // show the effect bits.
            if (room_x == 0 & room_y <= 9 | room_x == 14 | room_y == 0| room_x == 7 & room_y <= 5)
            {
                c = 10;
            }
            if (room_x == 9 & room_y == 1)
            {
                c = 11;
            }
            // Row 15 overrides everything above: columns below 7 get palette 16 and the rest get
            // palette 15.
            if (room_y == 15)
            {
                if (room_x < 7)
                {
                    c = 16;
                }
                else
                {
                    c = 15;
                }
            }
            Color red = Color.Red;

            // cases for each color palette
            switch (c)
            {
                case 0:
                    player_color = Color.LimeGreen;
                    block_color = Color.Green;
                    enemy_color = red;
                    bg_color = Color.ForestGreen;
                    return;
                case 1:
                    player_color = Color.LightBlue;
                    block_color = Color.DarkBlue;
                    enemy_color = red;
                    bg_color = Color.DarkBlue;
                    return;
                case 2:
                    player_color = Color.Turquoise;
                    block_color = Color.MediumTurquoise;
                    enemy_color = red;
                    bg_color = Color.SlateGray;
                    return;
                case 3:
                    player_color = Color.White;
                    block_color = Color.Gray;
                    enemy_color = red;
                    bg_color = Color.Gray;
                    return;
                case 4:
                    player_color = Color.White;
                    block_color = Color.Purple;
                    enemy_color = red;
                    bg_color = Color.Purple;
                    return;
                case 5:
                    player_color = Color.GreenYellow;
                    block_color = Color.SeaGreen;
                    enemy_color = red;
                    bg_color = Color.SeaGreen;
                    return;
                case 6:
                    player_color = Color.Gold;
                    block_color = Color.Crimson;
                    enemy_color = red;
                    bg_color = Color.Firebrick;
                    return;
                case 7:
                    player_color = Color.LimeGreen;
                    block_color = Color.DarkOliveGreen;
                    enemy_color = red;
                    bg_color = Color.DarkGreen;
                    return;
                case 8:
                    player_color = new Color(204,230,157);
                    block_color = new Color(172,198,63);
                    enemy_color = red;
                    bg_color = new Color(32,70,49);
                    return;
                case 9:
                    player_color = Color.Red;
                    block_color = Color.DarkRed;
                    enemy_color = red;
                    bg_color = Color.DarkRed;
                    return;
                case 10:
                    player_color = Color.Snow;
                    block_color = Color.DarkSlateBlue;
                    enemy_color = red;
                    bg_color = Color.MidnightBlue;
                    return;
                case 11:
                    player_color = Color.Gold;
                    block_color = Color.SlateBlue;
                    enemy_color = red;
                    bg_color = Color.Navy;
                    return;
                case 12:
                    player_color = Color.AliceBlue;
                    block_color = Color.DarkOliveGreen;
                    enemy_color = red;
                    bg_color = Color.DarkOliveGreen;
                    return;
                case 13:
                    player_color = Color.Yellow;
                    block_color = Color.Orange;
                    enemy_color = red;
                    bg_color = Color.OrangeRed;
                    return;
                case 14:
                    player_color = Color.White;
                    block_color = Color.Snow;
                    enemy_color = red;
                    bg_color = Color.Snow;
                    return;
                case 15:
                    player_color = Color.Gold;
                    block_color = Color.Black;
                    enemy_color = red;
                    bg_color = Color.DarkViolet;
                    return;
                case 16:
                    player_color = Color.Gold;
                    block_color = Color.Black;
                    enemy_color = red;
                    bg_color = Color.DarkBlue;
                    return;
                // Any other value, which only a caller can pass, leaves the current colours
                // unchanged.
                default:
                    return;
            }
        }

        /// <summary>
        /// Shifts the room smoothly
        /// </summary>
        public void shift()
        {
            int xx = 0;
            int yy = 0;
            // Moves 16 pixels per call on each axis still short of its target, so a 640-pixel
            // slide takes 40 calls and a 320-pixel slide takes 20.
            int speed = 16;
            if (actual_x > target_x)
            { xx = -speed; }
            if (actual_x < target_x)
            { xx = speed; }
            if (actual_y > target_y)
            { yy = -speed; }
            if (actual_y < target_y)
            { yy = speed; }
            // This moves every object, unlike tempshift, which moves only the nearby ones.
            blockShift(xx, yy);
            actual_x += xx;
            actual_y += yy;
            player.position += new Vector2(xx, yy);
            globalposition -= new Vector2(xx, yy);
            // Resetting both values to 0 once they meet is what makes screen_still true again.
            if (target_x == actual_x)
            {
                target_x = 0;
                actual_x = 0;
            }
            if (target_y == actual_y)
            {
                target_y = 0;
                actual_y = 0;
            }
            // Once both axes are done, the lists are rebuilt for the new room.
            if (screen_still() == true)
            {
                Scan_Room();

            }
        }

        // Move in an instant
        public void instant_shift()
        {
            // Objects are hidden in Draw until the player ends up within the screen and loaded is
            // set.
            dead_room_move = true;
            int height = 320;
            int width = 640;
            int contingency = 0;
            do
            {
            // Each branch jumps one whole room: the world and the player move by 640 or 320
            // pixels, and blockShift changes room_x or room_y by one. For example, a player at X
            // 1440 tests 1432 > 640, so room_x becomes 1 and X becomes 800; since Update keeps
            // calling this method while loaded is false, a later pass reaches room 2 with X 160.
            if (player.position.X-8 > width)
            {
                blockShift(-width, 0);
                player.position.X -= width;
                player.start_x -= width;
                globalposition.X -= width;
                Scan_Room();
            }
            else if (player.position.Y-8 > height)
            {
                blockShift(0, -height);
                player.position.Y -= height;
                player.start_y -= height;
                globalposition.Y -= height;
                Scan_Room();
            }
            else if (player.position.X-8 < 0)
            {
                blockShift(width, 0);
                player.position.X += width;
                player.start_x += width;
                globalposition.X += width;
                Scan_Room();
            }
            else if (player.position.Y-8 < 0)
            {
                blockShift(0, height);
                player.position.Y += height;
                player.start_y += height;
                globalposition.Y += height;
                Scan_Room();
            }
            else
            {
                // With the player inside the screen, the move is finished and the player returns
                // to its start position, which each jump has shifted along with the world.
                loaded = true;
                dead_room_move = false;
                player.position.X = player.start_x;
                player.position.Y = player.start_y;
            }
            if (((player.position.X-8 < width) | (player.position.X-8> 0) | (player.position.Y-8 > height) | (player.position.Y-8 > 0)))
            {
                break;
            }
            contingency++;
            } while (contingency <= 100);
            // If the loop runs through all 101 passes, the player is killed.
            if (contingency > 100)
            {
                player.kill();
            }
                
        }
        /// <summary>
        /// True when no slide is in progress; after a slide, both target and actual are reset to 0.
        /// </summary>
        public bool screen_still(){
            if(target_x == actual_x & target_y == actual_y){
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// Instantly go to a new room and place at a new position... 
        /// </summary>
        public void teleport(int t_rx, int t_ry, Vector2 pos)
        {
            // Moves one room per pass by placing the player just outside the edge that faces the
            // target room and letting instant_shift jump. instant_shift tests x before y, so
            // horizontal distance is covered first.
            if (teleporting == false)
            {
                int edge_x;
                int edge_y;
                int contingency = 0;
                teleporting = true;
                do
                {
                    // 320 and 160 are the screen centre, used on any axis that already matches the
                    // target room.
                    edge_x = 320;
                    edge_y = 160;
                    if (room_x > t_rx)
                    {
                        edge_x = -10;
                    }
                    if (room_x < t_rx)
                    {
                        edge_x = 650;
                    }
                    if (room_y > t_ry)
                    {
                        edge_y = -10;
                    }
                    if (room_y < t_ry)
                    {
                        edge_y = 320 + 20;
                    }

                    // For example, going from room (2, 3) to (4, 3), the player is placed at (650,
                    // 160): 642 > 640, so instant_shift moves to room 3, and the next pass moves
                    // to room 4.
                    player.position.X = edge_x;
                    player.position.Y = edge_y;
                    if (room_x == t_rx & room_y == t_ry)
                    {
                        teleporting = false;
                    }
                    // The teleporting flag is cleared here once the room matches, in addition to
                    // the clear after the loop.
                    instant_shift();
                    
                    player.position.X = pos.X;
                    player.position.Y = pos.Y;
                    // On arrival, the player lands 20 pixels right of pos and the teleport sound
                    // plays.
                    if (room_x == t_rx & room_y == t_ry)
                    {
                        player.position.X = pos.X+20;
                        player.position.Y = pos.Y;
                        game.play_cue("snd_teleport_fire");
                        break;
                    }
                    contingency++;
                } while (contingency <= 1000);
                teleporting = false;
                // Arriving in room (14, 15) resets both riddle counters in game.
                if (room_y == 15 & room_x == 14)
                {
                    game.riddle_time = 0;
                    game.riddle_part = 0;
                }
            }
        }

    // Update
        public void Update(GameTime gametime)
        {

            // The jump happens on the frame after the fade reached full. The target y is lifted 10
            // pixels, and the fade flags are cleared so that Draw fades back in.
            if (teleport_prepared == true)
            {
                last_room = new Vector2(room_x, room_y);
                teleport((int)teleport_target.X, (int)teleport_target.Y, new Vector2(teleport_target_pos.X, teleport_target_pos.Y - 10));
                teleport_prepared = false;
                teleport_fade = false;
                dead_room_move = false;
            }
            // fade_amount rises by 0.05 per draw, so it passes 2 after about 41 draws.
            if (teleport_fade == true && fade_amount > 2)
            {
                teleport_prepared = true;
                teleport_fade = false;
            }
            // While the player is dead, any fade or pending teleport is cancelled.
            if (player.dead != 0)
            {
                teleport_fade = false;
                teleport_prepared = false;
                teleporting = false;
                mAlphaValue = 0;
                fade_amount = 0;
            }
            // In room (9, 1), standing between x 320 and 400 with y below 500 while the screen is
            // still starts a fade to room (0, 15), landing at (320, 40).
            if (room_x == 9 & room_y == 1 & player.position.X > 320 & player.position.X < 400 & player.position.Y < 500
                & screen_still() == true & teleport_fade == false)
            {
                teleport_fade = true;
                teleport_target = new Vector2(0, 15);
                teleport_target_pos = new Vector2(320, 40);
                game.play_cue("snd_teleport_prepare");
            }
            
            int height = 320;
            int width = 640;
            // At 2 per frame, bridge passes 4000 after about 2000 frames and resets to 0 below.
            if (bridge != 0)
            {
                bridge += 2;
                game.stopmusic();
            }
            // bridge resets to 0 anywhere except rooms (6, 15) and (7, 15).
            if ((room_x != 6 & room_x != 7) | room_y != 15)
            {
                bridge = 0;
            }
            if (bridge > 4000)
            {
                bridge = 0;
            }
            // The effect bits advance at game.game_speed on every frame, even though Draw shows
            // them only in some rooms.
            foreach (leveleffectBit x in bits)
            {
                x.Update(game.game_speed);
            }

            // Until the starting room has been reached, each frame runs another instant_shift pass
            // instead of the edge checks.
            if (loaded == false)
            {
                instant_shift();
            }
            else
            {
                // The 8-pixel inset means the player counts as past an edge when X - 8 leaves
                // 0..640 or Y - 8 leaves 0..320. Only one edge is handled per frame.
                if (player.position.X-8 > width)
                {
                    target_x = -width;
                    player.start_x -= width;
                    globalposition.X -= width;
                    room_x++;
                    // The nearby objects are pushed back by one room, and then every object is
                    // moved the other way. Nearby ones end where they started, so the old room
                    // stays visible, while the rest land in place; tempshift then slides the
                    // nearby ones the full room.
                    tempblockShiftdraw(width, 0);
                    tempblockShift(-width, 0);

                }
                else if (player.position.Y-8 > height)
                {
                    target_y = -height;
                    player.start_y -= height;
                    globalposition.Y -= height;
                    room_y++;
                    tempblockShiftdraw(0, height);
                    tempblockShift(0, -height);
                }
                else if (player.position.X-8 < 0)
                {
                    target_x = width;
                    player.start_x += width;
                    globalposition.X += width;
                    room_x--;
                    tempblockShiftdraw(-width, 0);
                    tempblockShift(width, 0);
                }
                else if (player.position.Y-8 < 0)
                {
                    target_y = height;
                    player.start_y += height;
                    globalposition.Y += height;
                    room_y--;
                    tempblockShiftdraw(0, -height);
                    tempblockShift(0, height);
                }
                // A slide started on any frame continues here by 16 pixels per frame until both
                // targets are back at 0.
                if (target_x != 0 | target_y != 0)
                {
                    tempshift();
                }
            }
            // check if each block is on screen
            if (screen_still() == true)
            {
                // Objects are ticked only while the screen is still and only when they lie within
                // one room of the screen.
                foreach (Block b in blocksdraw)
                {
                    if(is_beside_screen(b.position.X,b.position.Y) == true){
                        b.update();
                    }
                }

                foreach (Funct f in functsdraw)
                {
                    if (is_beside_screen(f.position.X, f.position.Y) == true)
                    {
                        f.update();
                    }
                }
            }

            // do player update
            player.Update();


            // The counters run 4, 6, … 30 and then wrap to 2.
            pos_x += 2;
            pos_y += 2;
            if (pos_x > 30)
            {
                pos_x = 2;
            }
            if (pos_x < 2)
            {
                pos_x = 30;
            }

            if (pos_y > 30)
            {
                pos_y = 2;
            }
            if (pos_y < 2)
            {
                pos_y = 30;
            }


        }

        /// <summary>
        /// Shift block around
        /// </summary>
        public void tempblockShift(int xx, int yy)
        {
            // Unlike blockShift, this leaves room_x and room_y alone, because Update has already
            // changed them.
            foreach (Block b in blocks)
            {
                b.position.X += xx;
                b.position.Y += yy;
            }
            foreach (Funct f in functs)
            {
                f.position.X += xx;
                f.position.Y += yy;
                f.start_pos.X += xx;
                f.start_pos.Y += yy;
                if (f.id == "checkpoint")
                {
                    f.touched = false;
                    f.checkpoint_key = false;
                }
            }
        }

        /// <summary>
        /// Moves only the objects that Scan_Room put in the nearby lists, clearing checkpoint flags
        /// as blockShift does.
        /// </summary>
        public void tempblockShiftdraw(int xx, int yy)
        {
            foreach (Block b in blocksdraw)
            {
                b.position.X += xx;
                b.position.Y += yy;
            }
            foreach (Funct f in functsdraw)
            {
                f.position.X += xx;
                f.position.Y += yy;
                f.start_pos.X += xx;
                f.start_pos.Y += yy;
                if (f.id == "checkpoint")
                {
                    f.touched = false;
                    f.checkpoint_key = false;
                }
            }
        }
        /// <summary>
        /// The same 16-pixel stepping as shift, but it moves only the nearby lists, which are the
        /// only objects drawn during the slide.
        /// </summary>
        public void tempshift()
        {
            int xx = 0;
            int yy = 0;
            int speed = 16;
            if (actual_x > target_x)
            { xx = -speed; }
            if (actual_x < target_x)
            { xx = speed; }
            if (actual_y > target_y)
            { yy = -speed; }
            if (actual_y < target_y)
            { yy = speed; }
            // For a rightward room change, this takes the nearby objects from +640 back to their
            // final place in 40 steps of -16, matching the -640 already applied to all objects.
            tempblockShiftdraw(xx, yy);
            actual_x += xx;
            actual_y += yy;
            player.position += new Vector2(xx, yy);
            globalposition -= new Vector2(xx, yy);
            if (target_x == actual_x)
            {
                target_x = 0;
                actual_x = 0;
            }
            if (target_y == actual_y)
            {
                target_y = 0;
                actual_y = 0;
            }
            // When the slide ends, Scan_Room rebuilds the collision and draw lists for the new
            // room.
            if (screen_still() == true)
            {
                Scan_Room();

            }
        }

        public bool getRestart()
        {
            return restart;
        }

        /// <summary>
        /// Get room name by arg...
        /// </summary>
        public string get_room_name(int rx, int ry)
        {
            // "..." is shown while the screen is sliding. Rooms (14, 15) and (13, 15) use fixed
            // names based on the current room rather than the arguments.
            if (screen_still())
            {
                int s = room_list.IndexOf(new Vector2(rx, ry)); 
                // s is the index of the first match in room_list, or -1 when the room has no line
                // in the names file, which gives "???".
                if (room_y == 15 & room_x == 14)
                {
                    return "The Riddle Realm";
                }
                if (room_y == 15 & room_x == 13)
                {
                    return "you chose...poorly";
                }
                if (s == -1)
                {
                    return "???";
                }
                return room_names.ElementAt(s);
            }
            return "...";
        }
        /// <summary>
        /// Use the current room to get an enemy name...
        /// </summary>
        public string get_enemy_name(int rx, int ry)
        {
            if (screen_still())
            {
                // This returns "oh no!" for a room without an enemy line, and "0" during a slide.
                int s = enemy_list.IndexOf(new Vector2(rx, ry));
                if (s == -1)
                {
                    return "oh no!";
                }
                return enemy_names.ElementAt(s);
            }
            return "0";
            
        }

        //Deathmessages
        public void get_deathmessage()
        {
            string res = "arg";
            List<string> d_array = new List<string>();
            // rnd lies in [0, 10), and the cast truncates it, so each of the ten messages has an
            // equal chance; for example, 7.3 picks the eighth entry at index 7.
            double rnd = random.NextDouble() * 10;
            d_array.Add("*Watch out for snakes!*");
            d_array.Add("<ironic war quote>");
            d_array.Add("Wyse fwom your gwave!");
            d_array.Add("Thou hast died. Score: 3 out of 4587");
            d_array.Add("Oh Wadda day!");
            d_array.Add("I can't believe I lost to this scum!!!");
            d_array.Add("THE SHADOW REMAINS CAST!");
            d_array.Add("Your soul has returned to the nexus");
            d_array.Add("Aha! This is your chance to try again");
            d_array.Add("YOU'RE NOT WINNER!");
            // The chosen text is kept in deathmessage, which Draw shows once player.dead passes
            // 100.
            res = d_array.ElementAt((int)rnd);
            deathmessage = res;
        }
            
 
     // Fade options
        public void fadeactions(GameTime gameTime)
        {
            // This is called from Draw, so the fade advances per draw call rather than per update.
            if (teleport_fade == true){
             fade_amount += fade_speed;
            }
        }
        
        // Draws everything
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, SpriteFont font, SpriteFont font2, SpriteFont font3)
        {
            // The first batch is drawn in world space through the camera transform, and the second
            // batch below is drawn in screen space for the text overlay.
            cam.Zoom = game.zoom;

            cam.Pos = new Vector2(400, 300);
            spriteBatch.Begin(SpriteSortMode.FrontToBack,
              BlendState.AlphaBlend,
              null, null, null, null,
              cam.get_transformation(spriteBatch.GraphicsDevice));
            // game.bgfade scales the room's background colour toward transparent.
            Color bgc = bg_color * game.bgfade;
            spriteBatch.Draw(background3, new Vector2(offset_x, offset_y), bgc);
                spriteBatch.Draw(background2, new Vector2(offset_x, offset_y), bgc);
           
            
            
            // This repeats the palette-10 room test from get_colors, so the effect bits show only
            // in those rooms.
            if (room_x == 0 & room_y <= 9 | room_x == 14 | room_y == 0| room_x == 7 & room_y <= 5)
            {
                foreach (leveleffectBit b in bits)
                {
                    b.Draw(gameTime, spriteBatch);
                }
            }
            // draw each object in room
            if (dead_room_move == false)
            {
                // blocksdraw and functsdraw are drawn, so the neighbouring room stays visible
                // while a slide is in progress.
                foreach (Block b in blocksdraw)
                {
                    b.Draw(gameTime, spriteBatch, font3);
                }

                foreach (Funct f in functsdraw)
                {
                    f.Draw(gameTime, spriteBatch, font);
                }
            }
            
            // draw player
            player.Draw(gameTime, spriteBatch);

            // draw border
            spriteBatch.Draw(background, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 1f);

            

            spriteBatch.End();

            // The overlay batch has no transform, so positions here are window pixels. With
            // BackToFront, a smaller depth is drawn in front.
            spriteBatch.Begin(SpriteSortMode.BackToFront,
              BlendState.AlphaBlend);


            string sidenote = room_x.ToString() + "," + room_y.ToString();
            sidenote = "";
            // keys reaching 0 switches the hint text; PC controls then override the hint with the
            // configured map button.
            if (keys == 0)
            {
                sidenote = "Find Owl!";
            }
            else
            {
                sidenote = "<start> - Pause/Map";
            }
            if (game.PC_controls)
            {
                sidenote = "<"+game.btn_map.ToString()+"> - Pause/Map ";
            }
            int maxkeys = game.keys;
            int inlevelkeys = game.temp_key.Count;
            // Counts keys still outstanding plus keys held since the last save; for example,
            // game.keys 4 and two held keys show "Keys left: 6".
            string keysleft = "Keys left: " + (game.keys + inlevelkeys).ToString();
            string keysinlevel = "Keys held: " + (game.temp_key.Count).ToString();
            string colstring = "down:" + player.collision_down + ". right:" + player.collision_right + ". up:" + player.collision_up + ". left:" + player.collision_left + ". ontop:" + player.collision_ontop;
            string room_name = get_room_name(room_x, room_y);
            int windowwidth = game.GraphicsDevice.Viewport.Width;
            int windowheight = game.GraphicsDevice.Viewport.Height;
            Vector2 center = font2.MeasureString(deathmessage) / 2;
            Vector2 center3 = font.MeasureString("<press a button>") / 2;
            Vector2 center6 = font2.MeasureString(sidenote) / 2;
            Vector2 center2 = font2.MeasureString(room_name) / 2;
            Vector2 center4 = font.MeasureString(keysleft) / 2;
            // The buy prompt appears only in trial mode, when buying is possible and outside row
            // 15.
            if (game.isTrial() & game.can_buy() & (room_y != 15))
            {
                spriteBatch.DrawString(font, "<back> Buy full game", new Vector2(offset_x+320,offset_y-30), Color.Gold * 0.75f, 0, center3, 1.0f, SpriteEffects.None, 0.5f);
            }
            // Past 100 the death text replaces the room name; the counters below need dead to be
            // exactly 0.
            if (player.dead > 100)
            {
                spriteBatch.DrawString(font2, deathmessage, new Vector2(windowwidth / 2, windowheight / 2), Color.Yellow, 0, center, 1.0f, SpriteEffects.None, 0.5f);
                spriteBatch.DrawString(font, "<press a button>", new Vector2(windowwidth / 2, windowheight / 2 + 30), Color.LightGreen, 0, center3, 1.0f, SpriteEffects.None, 0.5f);
            }
            else
            {
                if (dead_room_move == false)
                {
                    spriteBatch.DrawString(font2, room_name, new Vector2(windowwidth / 2, 40), Color.White, 0, center2, 1.0f, SpriteEffects.None, 0.5f);
                }
            }
            if (player.dead == 0)
            {
                
                spriteBatch.DrawString(font, keysleft, new Vector2(windowwidth - 350, windowheight - 30), Color.White, 0, font.MeasureString("MonsterJail") / 2, 0.8f, SpriteEffects.None, 0.5f);
                spriteBatch.DrawString(font, keysinlevel, new Vector2(windowwidth - 150, windowheight - 30), Color.White, 0, font.MeasureString("MonsterJail") / 2, 0.8f, SpriteEffects.None, 0.5f);
                spriteBatch.DrawString(font, sidenote, new Vector2(200f, windowheight - 30), Color.White, 0, center6, 0.8f, SpriteEffects.None, 0.5f);
            }

            // The fade fill is drawn while fading and also while fade_amount is still above 0
            // afterwards.
            if(teleport_fade == true | fade_amount > 0)
            {
                fadeactions(gameTime);
                spriteBatch.Draw(background4, new Rectangle(0, 0, 6000, 6000), Color.White * fade_amount);
            }
            // Once the fade stops, the overlay clears by 0.1 per draw, clamped at 0, so it clears
            // from 2.05 in about 21 draws.
            if(teleport_fade == false)
            {
                if(fade_amount > 0)
                {
                    fade_amount -= 0.1f;
                    if (fade_amount < 0)
                    {
                        fade_amount = 0;
                    }
                }
            }

            


            // draw a sign

            // constants...
            int p = 5;
            // The sign is a black 520x70 box centred horizontally at the top.
            Rectangle drawbox = new Rectangle(windowwidth/2 - 260, 20, 520, 70);
            // The box is grown by p = 5 pixels on every side and drawn white behind it as a frame.
            Rectangle drawbox2 = new Rectangle(windowwidth/2 - 260 - p, 20 - p, 520 + p*2, 70 + p*2);

            //defaults
            string m = "This is a sign";
            string m2 = "You can read me!";
            Color M1 = Color.White;
            Color M2 = Color.White;

            // The per-room sign text replaces the defaults; the tests do not overlap, so at most
            // one room matches.
            if (room_x == 0 & room_y == 9 )
            {
                m = "Welcome to Wizzord's castle";
                m2 = "Entrance: 5 British Pounds Sterling";
            }
            if ((room_x == 1 & room_y == 9))
            {
                m = "You can jump through some platforms";
                m2 = "Use the <" + game.dsp_fall.ToString() + "> button to fall through";
            }
            if ((room_x == 2 & room_y == 9))
            {
                m = "Use gusts to move through the air";
                m2 = "but be careful, you can't stop going!";
            }
            if ((room_x == 1 & room_y == 8))
            {
                m = "beeeeeeeeeeeeeeeees";
                m2 = "NOT THE BEES";
            }
            if ((room_x == 2 & room_y == 8))
            {
                m = "Use checkpoints to store keys";
                m2 = "and save your progress";
            }
            if ((room_x == 2 & room_y == 7))
            {
                m = "If you die while holding a key you";
                m2 = "lose it! use checkpoints to store them";
            }
            if ((room_x == 3 & room_y == 8))
            {
                m = "Those who defy Wizzord shall be";
                m2 = "destroyed by Wizzord! (or his minions)";
            }
            if ((room_x == 6 & room_y == 5))
            {
                m = "Please don't jump into the toilet";
                m2 = "seriously, even if you drop your phone";
            }
            if ((room_x == 5 & room_y == 6))
            {
                m = "Datacore status: normal";
                m2 = "Datacore fault detection systems: broken";
            }
            if ((room_x == 5 & room_y == 7))
            {
                m = "DO NOT FEED THE TESTERS";
                m2 = "by order of Wizzord";
            }
            if ((room_x == 4 & room_y == 10))
            {
                m = "Crocoslugs need love too!";
                m2 = "but mostly they need food";
            }
            if ((room_x == 8 & room_y == 12))
            {
                m = "Monkey lab x12";
                m2 = "Testing the effects of love on primates";
            }
            if ((room_x == 8 & room_y == 13))
            {
                m = "Monkey lab x13";
                m2 = "Testing the effects of lava on primates";
            }
            if ((room_x == 7 & room_y == 4))
            {
                m = "seriously....";
                m2 = "be careful";
            }
            if ((room_x == 8 & room_y == 1))
            {
                m = "You need to have stored every key";
                m2 = "before you can face the MIGHTY WIZZORD";
            }
            if ((room_x == 8 & room_y == 5))
            {
                m = "I'M NOT KIDDING AROUND HERE";
                m2 = "you don't want to fall in there";
            }
            if ((room_x == 0 & room_y == 14))
            {
                m = "Remember:";
                m2 = "BEE careful!";
            }
            if ((room_x == 0 & room_y == 15))
            {
                m = "Haha! welcome to my lair Lazercat";
                m2 = "Can you survive the final challenge? -W";
            }
            if ((room_x == 0 & room_y == 0))
            {
                m = "By the way...";
                m2 = "This sign isn't just for show";
            }
            if ((room_x == 3 & room_y == 0))
            {
                m = "They took my eyes...";
                m2 = "I need them for chess club!";
            }
            if ((room_x == 6 & room_y == 0))
            {
                m = "Wizzord refuses to switch to digital,";
                m2 = "it's how THEY get you";
            }
            if ((room_x == 9 & room_y == 0))
            {
                m = "The only thing that Wizzord fears";
                m2 = "is that dang duck";
            }
            if ((room_x == 13 & room_y == 0))
            {
                m = "Anger can be managed";
                m2 = "without the use of architecture";
            }
            if ((room_x == 1 & room_y == 1))
            {
                m = "I played videogames for an hour";
                m2 = "without taking a 10 minute rest!";
            }
            if ((room_x == 4 & room_y == 1))
            {
                m = "I only ate 4 portions";
                m2 = "of fruit and veg a day!";
            }
            if ((room_x == 9  & room_y == 1))
            {
                m = "IT'S A TRAP!";
                m2 = "-Watch out!-";
            }
            if ((room_x == 14 & room_y == 1))
            {
                m = "The chains of Fate";
                m2 = "watch over us all";
            }
            if ((room_x == 11 & room_y == 2))
            {
                m = "If anyone finds the keys,";
                m2 = "leave them on my desk -W";
            }
            if ((room_x == 4 & room_y == 5))
            {
                m = "Be sure to look and listen";
                m2 = "both ways before crossing the road";
            }
            if ((room_x == 1 & room_y == 7))
            {
                m = "I FORGOT TO BRUSH MY GUMS";
                m2 = "I'll never get another chance...";
            }
            if ((room_x == 5 & room_y == 10))
            {
                m = "I found out the hard way";
                m2 = "that cats are delicious";
            }
            if ((room_x == 5 & room_y == 11))
            {
                m = "I was eaten by a chunky";
                m2 = "drifter with hockey hair";
            }
            if ((room_x == 3 & room_y == 12))
            {
                m = "The lava isn't made";
                m2 = "of delicious candy :(";
            }
            if ((room_x == 7 & room_y == 12))
            {
                m = "Tourists should be";
                m2 = "careful while on holiday";
            }
            if ((room_x == 11 & room_y == 12))
            {
                m = "Welcome to MegaJail";
                m2 = "formally UltraJail";
            }
            if ((room_x == 13 & room_y == 12))
            {
                m = "Photos with BigRobo:";
                m2 = "Ten British pounds sterling";
            }
            if ((room_x == 0 & room_y == 13))
            {
                m = "They ate me!";
                m2 = "and now they're gonna eat you!";
            }
            if ((room_x == 14 & room_y == 14))
            {
                m = "I searched for Nothing,";
                m2 = "and I found it";
            }
            if ((room_x == 6 & room_y == 14))
            {
                m = "BINS ARE SCARY!";
                m2 = "Call the newspapers!";
            }
            if ((room_x == 9 & room_y == 9))
            {
                m = "At least one of us made it";
                m2 = "to the end alive";
            }
            if ((room_x == 13 & room_y == 15))
            {
                // An answer of 4 always accepts. Otherwise, & binds before |, so answer 0 needs x
                // below 200, answer 1 needs x between 200 and 450, and answer 2 needs x above 450.
                if (game.riddle_answer == 4)
                {
                    m = "Truth accepted!";
                    m2 = "now, back to the castle with you";
                }
                else if (game.riddle_answer == 0 & player.position.X < 200 | game.riddle_answer == 1 & player.position.X > 200 & player.position.X < 450 | game.riddle_answer == 2 & player.position.X > 450 | game.riddle_answer == 4)
                {
                    m = "Truth accepted!";
                    m2 = "now, back to the castle with you";
                }else{
                    m = "You chose...";
                    m2 = "poorly...";
                }
            }

            // Do message(s)
            if ((player.collision_ontop != "info" & player.collision_ontop != "ghost") & !(room_x == 7 & room_y == 15) & !(room_x == 14 & room_y == 15))
            {
                // Unless the player is on an info or ghost tile, or in room (7, 15) or (14, 15), a
                // checkpoint message replaces the sign outside row 15. Any save status then
                // overrides it.
                if (checkpoint_touched == true & room_y != 15)
                {
                    M1 = Color.Gold;
                    showinfo = true;
                    m = "checkpoint!";
                    m2 = "Remember to store keys at checkpoints";
                }
                // All three save messages clear checkpoint_touched, so the checkpoint text does
                // not return after saving.
                if (game.saving != 0)
                {
                    if (game.got_save == false)
                    {
                        M1 = Color.Red;
                        M2 = Color.Red;
                        showinfo = true;
                        m = "GAME NOT SAVED";
                        m2 = "reinsert removed storage device";
                        checkpoint_touched = false;
                    }else
                        if (game.is_trial == true)
                        {
                            M1 = Color.Gold;
                            M2 = Color.Gold;
                            showinfo = true;
                            m = "Unlock the full game to";
                            m2 = "Save your progress!";
                            checkpoint_touched = false;
                        }
                        else
                        {
                            M1 = Color.Gold;
                            M2 = Color.Red;
                            showinfo = true;
                            m = "Saving...";
                            m2 = "Do not remove/turn off storage devices ";
                            checkpoint_touched = false;
                        }

                }
            }
            else
            {
                // Standing on a sign, or being in either excluded room, drops any pending
                // checkpoint message.
                checkpoint_touched = false;
            }
            int mx = windowwidth/2;
            int my = 40;

            // message
            if (player.collision_ontop == "info")
            {
                // The box shows while the player stands on an info or ghost tile. Without that, it
                // stays only while saving or after a checkpoint.
                showinfo = true;
            }
            else if (player.collision_ontop == "ghost")
            {
                showinfo = true;
            }
            else if (game.saving == 0 & checkpoint_touched == false)
            {
                showinfo = false;
            }

            // if not on screen...
            if (!screen_still() | teleport_fade == true)
            {
                // A slide or teleport fade hides the box and cancels the checkpoint message.
                showinfo = false;
                checkpoint_touched = false;
            }
            // The box never shows in rooms (14, 15) and (7, 15).
            if (room_y == 15 & room_x == 14 | room_y == 15 & room_x == 7)
            {
                showinfo = false;
            }
            if (showinfo == true)
            {
                // Depths 0.4, 0.3 and 0.2 draw the white frame behind the black box and the two
                // text lines on top, each centred on mx by its measured width.
                spriteBatch.Draw(background4, drawbox, null, Color.Black, 0, new Vector2(0, 0), SpriteEffects.None, 0.3f);
                spriteBatch.Draw(background4, drawbox2, null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, 0.4f);

                spriteBatch.DrawString(font, m, new Vector2(mx, my), M1, 0, font.MeasureString(m) / 2, 0.8f, SpriteEffects.None, 0.2f);
                spriteBatch.DrawString(font, m2, new Vector2(mx, my + 30), M2, 0, font.MeasureString(m2) / 2, 0.8f, SpriteEffects.None, 0.2f);
            }
        }
        
    }

}
