/*
 * Represents one tile of a level: its sprite is chosen from its id string, it carries blocking and
 * killing flags and an optional letter, and some ids get extra behaviour. Each frame, update moves
 * the block by its fixed step, lifts a "locked" block once when the player stands next to it with
 * no keys, keeps "hurt" particles moving, and sends a "bridge" block off-screen once the level's
 * bridge value reaches it. Once the screen is still, Draw asks level.BorderPlaceMeeting which
 * sides touch a different id and caches the answer in flags. It then draws the body, outline
 * strips on those sides, and the letter, all shifted by the level offset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserCat
{
  class Block
  {
    public Vector2 position;
    Texture2D texture;
    Texture2D texture2;
    Texture2D texture3;
    Texture2D glow;
    Vector2 origin;
    string id;
    bool blocker;
    bool killer;
    string letter = "";
    public readonly Color Color = Color.White;
    /// <summary>
    /// Per-frame movement in pixels. Only the second constructor sets these, so blocks built by the
    /// first constructor keep them at zero and never drift.
    /// </summary>
    int xx;
    int yy;
    Vector2 start_pos;
    /// <summary>
    /// Outline flags for each side. They are only ever set to true, and checkedSides makes the
    /// probe run once per block.
    /// </summary>
    bool up = false;
    bool down = false;
    bool left = false;
    bool right = false;
    bool pass = false;
    bool checkedSides = false;
    public static Random random = new Random();
    List<hurtbit> bits = new List<hurtbit>();
    /// <summary>
    /// Ensures a "locked" block is lifted at most once.
    /// </summary>
    bool moved = false;
    hurtbit hurtbit;
    Level level;

    public Vector2 Position
    {
      get { return position; }
      set
      {
        position = value;
      }
    }

    public Random Random { get { return random; } }

    /// <summary>
    /// Returns a float in [0, i); for example, getrandom(32) gives a value from 0 up to, but not
    /// including, 32. hurtbit uses it to scatter its particles.
    /// </summary>
    public float getrandom(int i)
    {
      float r = (float)random.NextDouble() * i;
      return r;
    }



    public Block(Level level, int x, int y, string i, bool b, bool k, string l)
    {
      
      // id and level are assigned before LoadContent because the sprite path is built from id
      // through level.Content.
      Reset(new Vector2(x, y));
      this.level = level;
      id = i;
      blocker = b;
      killer = k;
      letter = l;
      start_pos = Position;
      LoadContent();

      if (id == "hurt")
      {
        // j runs from 1 to 3, so a "hurt" block owns three particles.
        for (int j = 1; j < 4; j++)
        {
          bits.Add(new hurtbit(this, Vector2.Zero, level.Content.Load<Texture2D>("glow")));

        }
      }

    }

    /// <summary>
    /// Used for moving blocks. It sets no letter, so letter stays "", it creates no hurt particles,
    /// and it leaves start_pos unset.
    /// </summary>
    public Block(Level level, int x, int y, string i, bool b, bool k, int xxx, int yyy)
    {
      Reset(new Vector2(x, y));
      this.level = level;
      id = i;
      blocker = b;
      killer = k;
      LoadContent();
      xx = xxx;
      yy = yyy;
    }

    //Called for us. Sets the texture.
    public void LoadContent()
    {
      // "templocked" has no sprite of its own and reuses the locked sprite.
      if (id != "templocked")
      {
        texture = level.Content.Load<Texture2D>("sprites/" + id);
      }
      else
      {
        texture = level.Content.Load<Texture2D>("sprites/locked");
      }
      texture2 = level.Content.Load<Texture2D>("sprites/pixel");
      texture3 = level.Content.Load<Texture2D>("sprites/vert_pixel");
      glow = level.Content.Load<Texture2D>("glow");

      // Centre origin: a 32x32 sprite gives (16,16), so the sprite is drawn centred on position.
      origin = new Vector2(texture.Width / 2f, texture.Height / 2f);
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

    public void Reset(Vector2 position)
    {
      Position = position;
    }

    public void update()
    {
      if (xx != 0 || yy != 0)
      {
        position.X += xx;
        position.Y += yy;
      }

      //do CheckedLockBlock stuff
      if (moved == false && id == "locked" && level.player.position.X > (position.X - 16) &&
        level.player.position.X < position.X + 16 +32 &&
        level.player.position.Y > position.Y &&
        level.player.position.Y < position.Y + 32 &&
        level.keys == 0 && !level.player.holding_key) 
      {
        // Reached only when an unmoved "locked" block has the player within the band from 16 px
        // left of it to 48 px right of its X, inside its 32 px height, with level.keys at 0 and no
        // key held. The block rises by one 32 px tile.
        position.Y -= 32;
        moved = true;
        Level.game.play_cue("snd_key");
      }

      if (id == "hurt")
      {
        foreach (hurtbit bit in bits)
        {
          bit.Update(position);
        }
      }

      if (id == "bridge")
      {
        // Once level.bridge is nonzero, every bridge block whose X is beyond the player's X minus
        // that distance is moved to X = -1000. That is outside both screen ranges used by Draw, so
        // the block is no longer drawn or probed.
        if (level.bridge != 0 && position.X > level.player.position.X - level.bridge)
        {
          level.game.play_cue("snd_bridge");
          position.X = -1000;
        }
      }

    }

    public Level Level
    {
      get { return level; }
    }


    public void Draw(GameTime gameTime, SpriteBatch spriteBatch, SpriteFont font)
    {
      

      Vector2 measXY = font.MeasureString("x");
      // Half the size of "x", used below as the text origin so the letter sits centred on the
      // block.
      Vector2 xOffset = measXY / 2;

      // The drawn area is the 640x320 region (40 by 20 units of 16 px), with strict bounds, so a
      // block at exactly 0 is not drawn.
      if (position.X < 16 * 40 && position.Y < 16 * 20 && position.X > 0 && position.Y > 0)
      {

        // Each probe is a thin strip just outside one side: 1x32 at X-4 and at X+32, 32x1 at Y-4
        // and at Y+32. A side gets an outline when what lies there has a different id. The probe
        // also checks whether the full 32x32 area lies inside a "passblock".
        if (checkedSides == false && level.screen_still()) //need this so it doesn't check constantly
        {
          if (level.BorderPlaceMeeting(position.X - 4, position.Y, 1, 32) != id)//left side
          {
            left = true;
          }
          if (level.BorderPlaceMeeting(position.X + 32, position.Y, 1, 32) != id)//right side
          {
            right = true;
          }
          if (level.BorderPlaceMeeting(position.X, position.Y - 4, 32, 1) != id)//up side
          {
            up = true;
          }
          if (level.BorderPlaceMeeting(position.X, position.Y + 32, 32, 1) != id)//down side
          {
            down = true;
          }
          //passable obj
          if (level.BorderPlaceMeeting(position.X, position.Y, 32, 32) == "passblock")//if inside obj
          {
            pass = true;
          }
          checkedSides = true;
        }
          

          // Blocks with a letter get an extra slate-grey copy drawn at depth 0.2.
          if (letter != "")
          {
            spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x, position.Y  + level.offset_y), null, Color.SlateGray, 0, origin, 1f, SpriteEffects.None, 0.2f);
          }
        

        // Colours are overridden in order: level colours first, then greys inside a passblock,
        // then a black body while the screen moves, then reds for "hurt". A hurt block inside a
        // passblock therefore still ends up Crimson/DarkRed.
        Color cc = level.player_color;
        Color bc = Color.SlateGray;
        bc = level.block_color;



        if (pass)
        {
          cc = Color.Gray;
          bc = Color.DarkGray;
        }

        if (level.screen_still() == false)
        {
          bc = Color.Black;
        }

        if (id == "hurt")
        {
          cc = Color.Crimson;
          bc = Color.DarkRed;
        }

        // A hurt block with an open top gets two faint red copies 5 and 10 px higher. Its rising
        // particles are drawn only while the screen is still.
        if (id == "hurt" && up == true)
        {
          spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x, position.Y + level.offset_y - 5), null, Color.Red * 0.25f, 0, origin, 1f, SpriteEffects.None, 0.3f);
          spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x, position.Y + level.offset_y - 10), null, Color.Red * 0.25f, 0, origin, 1f, SpriteEffects.None, 0.2f);

          if (level.screen_still() == true)
          {
            foreach (hurtbit bit in bits)
            {
              bit.Draw(gameTime, spriteBatch);
            }
          }
        }
        

        // && binds tighter than ||, so every id other than "templocked" is always drawn, and
        // "templocked" is drawn only when level.keys is exactly 30.
        if (id == "templocked" && level.keys == 30 || id != "templocked")
        {

          // Layer depths: body 0.4, outline strips 0.9, letter 1.0.
          spriteBatch.Draw(texture, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), null, bc, 0, origin, 1f, SpriteEffects.None, 0.4f);
          if (left)
          {
            spriteBatch.Draw(texture3, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), null, cc, 0, origin, 1f, SpriteEffects.None, 0.9f);//left
          }
          if (right)
          {
            // The right and bottom strips are shifted 31 px so they land on the last column or row
            // of a 32 px tile.
            spriteBatch.Draw(texture3, new Vector2((position.X + 31) + level.offset_x, position.Y + level.offset_y), null, cc, 0, origin, 1f, SpriteEffects.None, 0.9f);//right
          }
          if (up)
          {
            spriteBatch.Draw(texture2, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), null, cc, 0, origin, 1f, SpriteEffects.None, 0.9f);//up
          }
          if (down)
          {
            spriteBatch.Draw(texture2, new Vector2(position.X + level.offset_x, (position.Y + 31) + level.offset_y), null, cc, 0, origin, 1f, SpriteEffects.None, 0.9f);//down
          }
        }


        spriteBatch.DrawString(font, letter, new Vector2(position.X + level.offset_x, position.Y + level.offset_y), Color.White,
          0, xOffset, .8f, SpriteEffects.None, 1f);
      }
      else
      {
        // Blocks up to one screen beyond the drawn area in any direction (X from -640 to 1280, Y
        // from -320 to 640) still run the side probe without being drawn. Their flags are
        // therefore already set when they scroll into view.
        if (position.X < (16 * 40) * 2 && position.Y < (16 * 20) * 2 && position.X > (16 * 40) * -1 && position.Y > (16 * 20) * -1)
        {
          if (checkedSides == false && level.screen_still()) //need this so it doesn't check constantly
          {
            if (level.BorderPlaceMeeting(position.X - 4, position.Y, 1, 32) != id)//left side
            {
              left = true;
            }
            if (level.BorderPlaceMeeting(position.X + 32, position.Y, 1, 32) != id)//right side
            {
              right = true;
            }
            if (level.BorderPlaceMeeting(position.X, position.Y - 4, 32, 1) != id)//up side
            {
              up = true;
            }
            if (level.BorderPlaceMeeting(position.X, position.Y + 32, 32, 1) != id)//down side
            {
              down = true;
            }
            //passable obj
            if (level.BorderPlaceMeeting(position.X, position.Y, 32, 32) == "passblock")//if inside obj
            {
              pass = true;
            }
            checkedSides = true;
          }
        }
      }
      
    }
  }
}
