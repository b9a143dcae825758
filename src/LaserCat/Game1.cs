/*
 * Holds the game's shared state and the setup and helper routines that the Update loop relies on.
 * The constructor fills the resolution list and sizes key_state to 30 and discovered_rooms to 240
 * slots before loading the config. LoadContent loads textures, fonts and XACT audio, creates 59
 * particle bits, sizes the story frame and fetches the music cues. Other methods create the save
 * device, play sound cues, build the level from a data file, track discovered rooms on a 15-wide
 * grid, and turn pad, stick and keyboard input into direction, confirm, cancel and yes/no checks.
 * check_controls picks keyboard or pad button names for on-screen prompts.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using EasyStorage;

namespace LaserCat
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        public String GameBuild = "B 3";
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        public float zoom;
        public Vector2 zoom_pos = Vector2.Zero;

        private Texture2D background;
        private Texture2D MenuBackground;
        private Texture2D devlogo;
        private Texture2D badcat;
        private Texture2D gamelogo;

        private Texture2D mapgrid;
        private Texture2D mapplayer;
        private Texture2D mapblank;
        private Texture2D mapkey;
        private Texture2D mapkeyplayer;
        private Texture2D wizzord;


        private Texture2D bullettimebar;

        /// <summary>
        /// Moves up and down between 0 and 1 by bgfadeamount each frame in Update.
        /// </summary>
        public float bgfade; //fade in the editted background image
        private float bgfadeamount = 0.01f;
        public float cc1 = 255;
        public float cc2 = 255;
        public float cc3 = 255;

        //particles
        private List<effectBit> bits = new List<effectBit>();

        // simple intro to load the render target
        private bool loaded;

        //Button Graphics
        private Texture2D button_back;
        private Texture2D button_start;
        private Texture2D button_a;
        private Texture2D button_b;
        private Texture2D button_leftshoulder;
        private Texture2D button_rightshoulder;
        private Texture2D button_y;
        private Texture2D button_leftstick;
        private Texture2D button_dpad;
        private Vector2 buttonpos = Vector2.Zero;

        //animation vars
        public int rumbletime = 0;

        //Logo vars
        private Vector2 logopos = Vector2.Zero;
        private int logowobble = 0;
        private int logowobbledir = 1; // 1 = up , 0 = down
        private int logowobblemax = 20; // how far the logo moves
        private String loadmessage;

        //Story vars
        private Boolean show_intro = false;

        private Texture2D story1;
        private Texture2D story2;
        private Texture2D story3;

        private Texture2D newStory1;
        private Texture2D newStory2;
        private Texture2D newStory3;
        private Texture2D newStory4;
        private Texture2D newStory5;


        private Texture2D ending1;
        private Texture2D ending2;

        private Texture2D newEnding1;
        private Texture2D newEnding2;
        private Texture2D newEnding3;
        private Texture2D newEnding4;
        private Texture2D newEnding5;

       

        /// <summary>
        /// Set once init_save has run without throwing.
        /// </summary>
        public Boolean got_save = false;

        private float elapseTime = 0f;
        private float frameCounter = 0.0f;
        public float FPS = 0;
        /// <summary>
        /// Last of Menu, Pause or InGame that Update passed through. Options, Exit, DeleteSave and
        /// memoryerror return to it.
        /// </summary>
        private GameState PreviousGameState = GameState.Menu;
        public bool is_trial = false;

        public bool hardmode = false;

       
        /// <summary>
        /// Written at the start of each Update. It is null before the first call, so get_time needs
        /// one Update to have run.
        /// </summary>
        private GameTime GT;

        //Fonts
        public SpriteFont font1; //verdana 40
        private SpriteFont font2; //verdana 20
        private SpriteFont font3; //5x8

        //Level
        private Level level1;
        /// <summary>
        /// Frame countdown that gates story and ending pages. Story and End reset values outside 0
        /// to 1000 to 0, and Credits lets it fall to -1000.
        /// </summary>
        private int storydelay = 100;
        private Texture2D texture;

        //Game speed and bullet time
        public float game_speed = 1.0f;
        public float bullettime = 100f;
        public float maxbullettime = 100f;

        //Fade animation
        private int mAlphaValue = 1;
        /// <summary>
        /// The title screen accepts a press only while this is negative.
        /// </summary>
        private int mFadeIncrement = 3;
        private double mFadeDelay = 0.035;
        /// <summary>
        /// Step per frame for the title and ending fades. Its sign sets the direction, and both
        /// screens flip it to turn the fade around.
        /// </summary>
        private float fade_speed = 0.005f;

        //Resolution settings
        public int resHeight;
        public int resWidth;
        /// <summary>
        /// Resolutions written as "WxH" text. Options cycles through them in list order.
        /// </summary>
        public List<string> supportedRes = new List<string>();

        //tmp resolution holders
        public int tmp_resHeight;
        /// <summary>
        /// Pending resolution chosen in Options. It is copied to resWidth and resHeight only when
        /// Apply is chosen.
        /// </summary>
        public int tmp_resWidth;

        //cool logo under attract screen
        private Vector2 Logo_pos = new Vector2(300, 200);
        /// <summary>
        /// Menu logo bob step in pixels per frame, negated at the bounds.
        /// </summary>
        private float logo_dir = 0.5f;
        private float icon_size = 2.0f;
        private float icon_increase = 0.1f;
        private Vector2 mapStartPos;

        //Button images in instructions
        private Vector2 menupos = new Vector2(260, 400);

        /// <summary>
        /// 0 when idle. Otherwise a frame counter: Update calls Load when it reaches 5 and rebuilds
        /// the level once it passes 5.
        /// </summary>
        public int loading = 0;

        //particle effect style
        private string biteffectstyle = "speed";

        //useful for telling the difference between the owl and cat boss fight sequence
        public Boolean owl_game = false;

        // Riddle Game //
        //we need 3 parts:
        public int riddle_time = 5000;
        /// <summary>
        /// During play, pressing jump while riddle_time is between 51 and 599 jumps it straight to
        /// 600.
        /// </summary>
        public int riddle_part = 0;
        public int riddle_answer = 0;
        private String riddle_text1 = "Riddle me this...riddle me that";
        private String riddle_text2 = "What goes up white";
        private String riddle_text3 = "and comes down yellow and white?";
        private String answer1 = "an egg";
        private String answer2 = "a sparrow with a machine gun";
        private String answer3 = "I don't know";
        //end riddle game

        //Audio
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;
        private AudioCategory musicCategory;
        private Cue cue_title;
        private Cue cue_game;
        private Cue cue_game_def;
        private Cue cue_ending;
        private Cue cue_story;
        private Cue current_cue;
        private Cue cue_riddle;
        private Cue cue_boss;

        //Border around story text
        private int bordersize = 5;
        private Rectangle storyRec;
        private Rectangle borderRec;
        private Rectangle textRec;
        private Rectangle textbordRec;
        private int txx;
        private int tyy;
        private string text1 = "In the not too distant future...";
        private string text2 = "At the edge of the Solar system...";
        private string text3 = "In a tiny cottege on a tiny planetoid...";
        private string text4 = "Lived LaserCat and Owl.";

        //Game/music Volumn values
        private float musicVolume = 1.0f;
        private float user_music_volume = 1.0f; //user changable
        /// <summary>
        /// Used as an on/off switch: Options toggles it between 0 and 1, and play_cue plays only at
        /// exactly 1.
        /// </summary>
        private float user_sfx_volume = 1.0f; //user changable

        //story progress controls
        private int storypart;

        //KEYBINDS
        public Keys btn_left;
        /// <summary>
        /// Keyboard bindings. Up to back can be rebound on the bindkeys screen, while btn_y and
        /// btn_n are reset to Y and N by check_controls.
        /// </summary>
        public Keys btn_right;
        public Keys btn_up;
        public Keys btn_jump;
        public Keys btn_fall;
        public Keys btn_down;
        public Keys btn_warp;
        public Keys btn_save;
        public Keys btn_map;
        public Keys btn_start;
        public Keys btn_back;
        public Keys btn_y;
        public Keys btn_n;


        //JOYBINDINGS
        public Buttons joy_left;
        /// <summary>
        /// Pad bindings, rebound on the bindjoy screen. joy_y and joy_n are reset to Y and B by
        /// check_controls.
        /// </summary>
        public Buttons joy_right;
        public Buttons joy_up;
        public Buttons joy_jump;
        public Buttons joy_fall;
        public Buttons joy_down;
        public Buttons joy_warp;
        public Buttons joy_save;
        public Buttons joy_map;
        public Buttons joy_start;
        public Buttons joy_back;
        public Buttons joy_y;
        public Buttons joy_n;

        //DISPLAY BINDS
        public String dsp_left;
        /// <summary>
        /// Display names for each binding, filled by check_controls from either the key or the
        /// button set.
        /// </summary>
        public String dsp_right;
        public String dsp_up;
        public String dsp_jump;
        public String dsp_fall;
        public String dsp_down;
        public String dsp_warp;
        public String dsp_save;
        public String dsp_map;
        public String dsp_start;
        public String dsp_back;
        public String dsp_y;
        public String dsp_n;

        //keybind state
        private int keybindstate;

        //stats
        public int tcp = 43; //total collected pearls
        /// <summary>
        /// One flag per room, 240 slots. check_discovered and add_discovered index it as y * 15 +
        /// x.
        /// </summary>
        public List<bool> discovered_rooms = new List<bool>();
        /// <summary>
        /// Indices into key_state; reset_temp_keys clears those slots and empties this list.
        /// </summary>
        public List<int> temp_key = new List<int>();

        //PC controls
        public Boolean PC_controls;
        /// <summary>
        /// When true, Update takes the PC paths: keyboard Start claims control, and Guide, trial
        /// and marketplace calls are skipped.
        /// </summary>
        private bool pc_test = true;

        //keyinput vars for keymapping
        public List<bool> key_state = new List<bool>();
        /// <summary>
        /// Row picked on a binding screen (0 to 9), which says which action the captured input
        /// replaces.
        /// </summary>
        private int rebindkeytarget;

        //load config
        private Boolean loadconfigsuccess;
        private bool toggleFS;

        //Controller controlling/detecting
        private PlayerIndex controllingPlayer;
        private GamePadState previousPadState;
        private KeyboardState previousKeyboardState;
        private Boolean found_control;
        /// <summary>
        /// Read once at construction. Update assigns it again once a player claims control.
        /// </summary>
        private SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex.One];

        //Level loading
        private int levelIndex = -1;

        //Some global vars
        public Boolean holdjump = false;
        /// <summary>
        /// Debounce flags: set when a screen change consumes a press, cleared when that input is
        /// released.
        /// </summary>
        public Boolean holdstart = false;
        public Boolean holdY = false;
        public Boolean holdE = false;
        public Boolean holdSave = false;
        /// <summary>
        /// Decremented once for each entry removed by reset_temp_keys.
        /// </summary>
        public int keys = 0;

        public bool Key1 = false;
        public bool Key2 = false;
        public bool Key3 = false;
        public bool Key4 = false;
        public bool Key5 = false;
        public bool Key6 = false;
        public bool Key7 = false;
        public bool Key8 = false;
        public bool Key9 = false;
        public bool Key10 = false;
        public bool Key11 = false;
        public bool Key12 = false;

        //screen offsets for scrolling
        public float sx;
        public float sy;

        //Global mapping values
        private int map_select_x;
        /// <summary>
        /// Cursor room on the teleport map, each kept within 0 to 14 by Update.
        /// </summary>
        private int map_select_y;
        private float map_total;
        private float fade_amount;

        //Select controls used for menus
        private int select;
        /// <summary>
        /// Frames left before menu input is read again; Update decrements it each frame.
        /// </summary>
        private int selectdelay;

        //Used for saving games
        public int saving;
        /// <summary>
        /// Created by init_save. It stays null until a player claims control.
        /// </summary>
        private IAsyncSaveDevice saveDevice;
        bool got_device = false;

        //Game state
        GameState currentGameState;

        //Used for pixel and rectangle drawing
        private Texture2D sp;

        /// <summary>
        /// Sets up the graphics manager, the resolution list and the list sizes, then loads the
        /// config and applies the resolution.
        /// </summary>
        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);

            graphics.IsFullScreen = false;

            //res holders

            supportedRes.Add("800x600");
            supportedRes.Add("1024x768");
            supportedRes.Add("1152x648");
            supportedRes.Add("1280x1024");
            supportedRes.Add("1280x720");
            supportedRes.Add("1280x800");
            supportedRes.Add("1360x768");
            supportedRes.Add("1366x768");
            supportedRes.Add("1440x900");
            supportedRes.Add("1536x864");
            supportedRes.Add("1600x900");
            supportedRes.Add("1680x1050");
            supportedRes.Add("1920x1080");
            supportedRes.Add("1920x1200");

            // With simulation turned off, trial mode reflects the real license. A trial install
            // shows the intro when the game starts.
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false;
            if (Guide.IsTrialMode)
            {
                show_intro = true;
            }
         
                // key_state gets 30 slots so other code can assign by index without growing the
                // list.
                for (int a = 0; a < 30; a++)
                {
                    key_state.Add(false);
                }

                //List This BEFORE loading it!
                for (int a = 0; a < 240; a++)
                {
                    discovered_rooms.Add(false);
                }

            // The config is loaded only after both lists have their slots, as the comment above
            // asks.
            Content.RootDirectory = "Content";
            LoadConfig();
            setResolution();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // No extra setup; the base call initializes components and leads to LoadContent.
            base.Initialize();
            
        }

        /// <summary>
        /// Creates the EasyStorage save device, registers it as a game component, keeps it in the
        /// field, answers both cancel and disconnect events with Force, and asks the player to pick
        /// a device. Each call adds another component.
        /// </summary>
        private void init_save()
        {
            EasyStorageSettings.SetSupportedLanguages(EasyStorage.Language.English);
            // Initialize the sample and add it to the Game1's component's list
            SharedSaveDevice saveDevice = new SharedSaveDevice();
            // As a component, the device is updated by the framework along with the game.
            Components.Add(saveDevice);

            // Assign our local variable. Our Guide methods use this.
            this.saveDevice = saveDevice;


            saveDevice.DeviceSelectorCanceled +=
                  new EventHandler<SaveDeviceEventArgs>((s, e) => e.Response = SaveDeviceEventResponse.Force);

            // Prevent the device from disconnecting (this doesn't actually stop the
            // device from disconnecting).
            saveDevice.DeviceDisconnected +=
                new EventHandler<SaveDeviceEventArgs>((s, e) => e.Response = SaveDeviceEventResponse.Force);

            //init save device
            saveDevice.PromptForDevice();
            // The completion handler is attached after the prompt and has an empty body.
            this.saveDevice.SaveCompleted += new SaveCompletedEventHandler(saveDevice_SaveCompleted);

        }


        private void saveDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {
            
        }

        /// <summary>
        /// Places the story image s centred across the screen, one twelfth of the height down. The
        /// border rectangle is bordersize larger on every side. The 700x200 text box is centred at
        /// a quarter of the height plus 200. Example: w 1280, h 720 and a 600x300 image give
        /// storyRec (340, 60, 600, 300), borderRec (335, 55, 610, 310) and textRec (290, 380, 700,
        /// 200).
        /// </summary>
        public void setStoryBorders(int w, int h, Texture2D s)
        {
            storyRec = new Rectangle(w / 2 - (s.Width / 2), (h / 12), s.Width, s.Height);

            borderRec = new Rectangle(w / 2 - (s.Width / 2) - bordersize, (h / 12) - bordersize, s.Width + (bordersize * 2), s.Height + (bordersize * 2));

            textRec = new Rectangle((w / 2) - 350, (h / 4) + 200, 700, 200);

            textbordRec = new Rectangle((w / 2) - 350 - bordersize, ((h / 4) + 200) - bordersize, 700 + (bordersize * 2), 200 + (bordersize * 2));

        }
        

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Loads every texture, font and audio bank, then builds the objects that depend on
            // them: particle bits, story frame and music cues.
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            texture = this.Content.Load<Texture2D>("new");

            background = this.Content.Load<Texture2D>("sprites/border");
            this.font1 = Content.Load<SpriteFont>("SpriteFont1");
            this.font2 = Content.Load<SpriteFont>("SpriteFont2");
            this.font3 = Content.Load<SpriteFont>("SpriteFont3");
            this.gamelogo = Content.Load<Texture2D>("sprites/game logo");
            this.devlogo = Content.Load<Texture2D>("sprites/mjlogowidetrans");
            this.mapgrid = Content.Load<Texture2D>("sprites/mapgrid2");
            this.MenuBackground = Content.Load<Texture2D>("sprites/background");
            this.mapblank = Content.Load<Texture2D>("sprites/mapblank");
            this.mapkey = Content.Load<Texture2D>("sprites/mapkey");
            this.mapplayer = Content.Load<Texture2D>("sprites/mapplayer");
            this.mapkeyplayer = Content.Load<Texture2D>("sprites/mapkeyplayer");
            this.badcat = Content.Load<Texture2D>("sprites/badcat");

            this.story1 = Content.Load<Texture2D>("sprites/story1");
            this.story2 = Content.Load<Texture2D>("sprites/story2");
            this.story3 = Content.Load<Texture2D>("sprites/story3");

            this.newStory1 = Content.Load<Texture2D>("sprites/story/meldaraStory1");
            this.newStory2 = Content.Load<Texture2D>("sprites/story/meldaraStory2");
            this.newStory3 = Content.Load<Texture2D>("sprites/story/meldaraStory3");
            this.newStory4 = Content.Load<Texture2D>("sprites/story/meldaraStory4");
            this.newStory5 = Content.Load<Texture2D>("sprites/story/meldaraStory5"); 
            
            this.newEnding1 = Content.Load<Texture2D>("sprites/story/newEnding1");
            this.newEnding2 = Content.Load<Texture2D>("sprites/story/newEnding2");
            this.newEnding3 = Content.Load<Texture2D>("sprites/story/newEnding3");
            this.newEnding4 = Content.Load<Texture2D>("sprites/story/newEnding4");
            this.newEnding5 = Content.Load<Texture2D>("sprites/story/newEnding5");
            
            this.ending1 = Content.Load<Texture2D>("sprites/ending1");
            this.ending2 = Content.Load<Texture2D>("sprites/ending2");

            this.wizzord = Content.Load<Texture2D>("sprites/wizzord");
            this.bullettimebar = Content.Load<Texture2D>("sprites/bullettimebar");

            //load button images
            button_back = Content.Load<Texture2D>("sprites/buttons/xboxControllerBack");
            button_start = Content.Load<Texture2D>("sprites/buttons/xboxControllerStart");
            button_dpad = Content.Load<Texture2D>("sprites/buttons/xboxControllerDPad");
            button_leftstick = Content.Load<Texture2D>("sprites/buttons/xboxControllerLeftThumbstick");
            button_a = Content.Load<Texture2D>("sprites/buttons/xboxControllerButtonA");
            button_b = Content.Load<Texture2D>("sprites/buttons/xboxControllerButtonB");
            button_y = Content.Load<Texture2D>("sprites/buttons/xboxControllerButtonY");
            button_leftshoulder = Content.Load<Texture2D>("sprites/buttons/xboxControllerLeftShoulder");
            button_rightshoulder = Content.Load<Texture2D>("sprites/buttons/xboxControllerRightShoulder");
            
            //audio
            audioEngine = new AudioEngine(@"Content\Audio\GameAudio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");

            //Preload the bits in one ugly loop
            for (int i = 1; i < 60; i++)
            {
                // The loop runs for i = 1 to 59, giving 59 bits, all starting at (300, 200) with
                // the current resolution and style.
                bits.Add(new effectBit(new Vector2(300, 200), Content.Load<Texture2D>("glow_small"), new Vector2(resWidth, resHeight),biteffectstyle));
            }

            // The first intro image sets the frame size. Applying a new resolution in Options
            // calls setStoryBorders again with this same image.
            sp = newStory1; //load first intro screen for calculating dimentions
            bordersize = 5;
            setStoryBorders(this.graphics.GraphicsDevice.Viewport.Width, this.graphics.GraphicsDevice.Viewport.Height, sp);

          
            this.text1 = "In the not too distant future...";
            this.text2 = "At the edge of the Solar system...";
            this.text3 = "In a tiny cottege on a tiny planetoid...";
            this.text4 = "Lived LaserCat and Owl.";

            txx = this.graphics.GraphicsDevice.Viewport.Width / 2;
            tyy = 320;


            // cue_game and cue_game_def are two separate cue instances of the same sound.
            cue_game = soundBank.GetCue("snd_music");
            cue_game_def = soundBank.GetCue("snd_music");
            cue_ending = soundBank.GetCue("snd_music_end");
            cue_title = soundBank.GetCue("snd_music_title");
            cue_story = soundBank.GetCue("snd_music_story");
            cue_boss = soundBank.GetCue("snd_music_boss");
            cue_riddle = soundBank.GetCue("snd_music_riddle");
            current_cue = cue_story;


            musicCategory = audioEngine.GetCategory("Music");
            musicCategory.SetVolume(user_music_volume);
            // Fills the dsp_* names before the first frame. controllingPlayer still holds its
            // default, PlayerIndex.One.
            check_controls(GamePad.GetState(controllingPlayer));
            
            
        }

        public static Random Random
        {
            get { return random; }
        }
        /// <summary>
        /// Scales a value in [0, 1) into [min, max). Example: min 2, max 5 and a draw of 0.5 give 2
        /// + 0.5 * 3 = 3.5.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return min + (float) random.NextDouble()*(max - min);
        }

        /// <summary>
        /// Starts the first ending part at page 0.
        /// </summary>
        public void endgame()
        {
            storypart = 0;
            currentGameState = GameState.End;
        }

        /// <summary>
        /// Sound effects play only when the effect volume is exactly 1. Music goes through
        /// musicCategory and is not affected.
        /// </summary>
        public void play_cue(String snd)
        {
            if (user_sfx_volume == 1)
            {
                soundBank.PlayCue(snd);
            }
        }

        public Boolean is_playing(){
            return soundBank.IsInUse;
        }

        /// <summary>
        /// Undoes keys collected since the last checkpoint. Each listed index clears its key_state
        /// slot and lowers keys by one, and then the list is emptied. Update calls it when the
        /// player respawns after death.
        /// </summary>
        public void reset_temp_keys()
        {
            for (int a = 0; a < temp_key.Count; a++)
            {
                keys--;
                key_state[temp_key[a]] = false;
            }
            temp_key.Clear();
        }
        
        //load next level
        private void LoadNextLevel()
        {

            // Find path to next level.
            string levelPath;
            string bossLevelPath;
            string deathbossLevelPath;

            // The level file is Content/data/0.dat, or 1.dat in hard mode, and the two boss files
            // are fixed. If the level file is missing, the first pass sets levelIndex to 0 and
            // retries the same path, and the second pass throws. For example, starting from -1
            // with no file: retry, then throw.
            while (true)
            {
                int hardlevel = 0;
                if (hardmode == true)
                {
                    hardlevel = 1;
                }
                levelPath = "Content/data/"+hardlevel.ToString()+".dat";
                bossLevelPath = "Content/data/3.dat";
                deathbossLevelPath = "Content/data/2.dat";
                if (File.Exists(levelPath))
                {
                    break;
                }
                if (levelIndex == 0)
                {
                    throw new Exception("No levels found.");
                }
                levelIndex = 0;
            }



            //// Unloads the content for the current level before loading the next one.
            if (level1 != null)
                level1.Dispose();
            // Load the level.
            if (tcp == 0)
            {
                // A pearl total of 0 is reset to 43 before being passed to the level.
                tcp = 43;
            }
            // The old level was disposed just above, so only one Level holds content at a time.
            level1 = new Level(base.Services, levelPath, bossLevelPath, deathbossLevelPath, this, this.tcp);

        }

        public void ReloadCurrentLevel()
        {
            // Lowers levelIndex before loading. It is never 0 on the first pass here, so a missing
            // file still gets its retry.
            --levelIndex;
            LoadNextLevel();
        }

        public int get_time(){
            // Milliseconds gives only the 0 to 999 ms part of the last frame's elapsed time.
            return GT.ElapsedGameTime.Milliseconds;
        }

        /// <summary>
        /// Walks the 15-wide grid in row order until it reaches (tx, ty), so the index is ty * 15 +
        /// tx; for example (3, 2) reads slot 33. An x above 14 never matches, so the walk runs out
        /// and returns false.
        /// </summary>
        public bool check_discovered(int tx, int ty)
        {
            int _x = 0;
            int _y = 0;
            int t = 0;
            bool found = false;
            while (found == false)
            {
                if (_x == tx & _y == ty)
                {
                    return discovered_rooms[t];
                }
                _x += 1;
                if (_x > 14)
                {
                    _x = 0;
                    _y += 1;
                }
                t += 1;
                
                if (t > 240)
                {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same walk as check_discovered and marks the room as seen, except while the
        /// level is teleporting, when the flag is left unchanged.
        /// </summary>
        public void add_discovered(int tx, int ty)
        {
            
            
            int _x = 0;
            int _y = 0;
            int t = 0;
            bool found = false;
            while (found == false)
            {
                if (_x == tx & _y == ty)
                {
                    if (level1.teleporting == true)
                    {
                        break;
                    }
                    discovered_rooms[t] = true;
                    
                    return;
                }
                _x += 1;
                if (_x > 14)
                {
                    _x = 0;
                    _y += 1;
                }
                t += 1;

                if (t > 240)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Marks all 240 slots as discovered.
        /// </summary>
        public void discover_all()
        {
            for (int a = 0; a < 240; a++)
            {
                discovered_rooms[a] = true;
            }
        }

        /// <summary>
        /// Level-triggered: true on every frame the stick is past 0.8 up, where positive Y is up,
        /// or a bound key or button is held. Menus depend on selectdelay to limit repeats.
        /// </summary>
        public Boolean generic_cont_up(GamePadState gamePadState, Vector2 leftStick)
        {
            if (leftStick.Y > 0.8 || gamePadState.IsButtonDown(joy_up) || Keyboard.GetState().IsKeyDown(btn_up))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Down is stick Y below -0.8 or the down binding.
        /// </summary>
        public Boolean generic_cont_down(GamePadState gamePadState, Vector2 leftStick)
        {
            if (leftStick.Y < -0.8 || gamePadState.IsButtonDown(joy_down) || Keyboard.GetState().IsKeyDown(btn_down))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Left is stick X below -0.8 or the left binding.
        /// </summary>
        public Boolean generic_cont_left(GamePadState gamePadState, Vector2 leftStick)
        {
            if (leftStick.X < -0.8 || gamePadState.IsButtonDown(joy_left) || Keyboard.GetState().IsKeyDown(btn_left))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Right is stick X above 0.8 or the right binding.
        /// </summary>
        public Boolean generic_cont_right(GamePadState gamePadState, Vector2 leftStick)
        {
            if (leftStick.X > 0.8 || gamePadState.IsButtonDown(joy_right) || Keyboard.GetState().IsKeyDown(btn_right))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edge-triggered confirm: jump or start, on pad or keyboard, newly pressed since the
        /// snapshot taken at the end of the previous Update.
        /// </summary>
        public Boolean generic_cont_accept(GamePadState gamePadState)
        {
            if ((gamePadState.IsButtonDown(joy_jump) && (previousPadState.IsButtonUp(joy_jump)))
                || (gamePadState.IsButtonDown(joy_start) && (previousPadState.IsButtonUp(joy_start)))
                || (Keyboard.GetState().IsKeyDown(btn_start) && (previousKeyboardState.IsKeyUp(btn_start)))
                || (Keyboard.GetState().IsKeyDown(btn_jump) && (previousKeyboardState.IsKeyUp(btn_jump))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edge-triggered cancel: fall or back, newly pressed on pad or keyboard.
        /// </summary>
        public Boolean generic_cont_cancel(GamePadState gamePadState)
        {
            if ((gamePadState.IsButtonDown(joy_fall) && (previousPadState.IsButtonUp(joy_fall)))
                || (Keyboard.GetState().IsKeyDown(btn_fall) && (previousKeyboardState.IsKeyUp(btn_fall)))
                || (Keyboard.GetState().IsKeyDown(btn_back) && (previousKeyboardState.IsKeyUp(btn_back)))
                || (gamePadState.IsButtonDown(joy_back) && (previousPadState.IsButtonUp(joy_back))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yes answer: the Y button or Y key, newly pressed. Both bindings are set by
        /// check_controls.
        /// </summary>
        public Boolean generic_cont_y(GamePadState gamePadState)
        {
            if ((gamePadState.IsButtonDown(joy_y) && (previousPadState.IsButtonUp(joy_y)))
                || (Keyboard.GetState().IsKeyDown(btn_y) && (previousKeyboardState.IsKeyUp(btn_y))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// No answer: the B button or N key, newly pressed.
        /// </summary>
        public Boolean generic_cont_n(GamePadState gamePadState)
        {
            if ((gamePadState.IsButtonDown(joy_n) && (previousPadState.IsButtonUp(joy_n)))
                || (Keyboard.GetState().IsKeyDown(btn_n) && (previousKeyboardState.IsKeyUp(btn_n))))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Outside the binding screens, any held key switches prompts to keyboard names, and any
        /// change in pad state since the last snapshot switches them to pad names. The pad check
        /// runs second, so it wins when both happen in one frame.
        /// </summary>
        public void check_controls(GamePadState gamePadState)
        {

            if (this.currentGameState != GameState.bindkeys && this.currentGameState != GameState.bindjoy)
            {
                if (Keyboard.GetState().GetPressedKeys().Length != 0)
                {
                    PC_controls = true;
                }
                if (gamePadState != this.previousPadState)
                {
                    PC_controls = false;
                }
            }

            // The yes/no bindings are set again on every call, so they cannot be changed anywhere
            // else.
            joy_y = Buttons.Y;
            joy_n = Buttons.B;



            btn_y = Keys.Y;
            btn_n = Keys.N;


            if (PC_controls == true)
            {
                // Enum ToString gives the member name, such as Space or LeftShoulder, which is
                // what prompts show.
                dsp_left = btn_left.ToString();
                dsp_up = btn_up.ToString();
                dsp_down = btn_down.ToString();
                dsp_right = btn_right.ToString();
                dsp_jump = btn_jump.ToString();
                dsp_fall = btn_fall.ToString();
                dsp_save = btn_save.ToString();
                dsp_warp = btn_warp.ToString();
                dsp_map = btn_map.ToString();
                dsp_start = btn_start.ToString();
                dsp_back = btn_back.ToString();
                dsp_y = btn_y.ToString();
                dsp_n = btn_n.ToString();
            }
            else
            {
                dsp_left = joy_left.ToString();
                dsp_up = joy_up.ToString();
                dsp_down = joy_down.ToString();
                dsp_right = joy_right.ToString();
                dsp_jump = joy_jump.ToString();
                dsp_fall = joy_fall.ToString();
                dsp_save = joy_save.ToString();
                dsp_warp = joy_warp.ToString();
                dsp_map = joy_map.ToString();
                dsp_start = joy_start.ToString();
                dsp_back = joy_back.ToString();
                dsp_y = joy_y.ToString();
                dsp_n = joy_n.ToString();
            }
        }
    }
    
     

}
