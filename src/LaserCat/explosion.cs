/*
 * Represents a burst effect: a central glow that grows and fades, plus 19 bit particles flying
 * out. Update with a nonzero show grows the size by 0.4 and lowers glow by 0.015 per call. Update
 * with show at 0 resets every bit to the current position and restores size 0 and glow 1. Colour
 * Linen marks a static explosion that is drawn green instead of in the player colour.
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
  class explosion
  {

    public Vector2 position;
    Texture2D texture;
    Vector2 origin;
    public static Random random = new Random();
    public Level level;

    public float size;
    public float glow = 1f;
    Vector2 pos;
    public Color color;
    public bool staticcolor;

    List<bit> bits = new List<bit>();


    public explosion(Level level, Vector2 poss, Color cc)
    {
      position = poss;
      this.level = level;
      LoadContent();
      // i runs from 1 to 19, creating 19 bits. Each bit reads level and random from this object,
      // so level must already be set.
      for (int i = 1; i < 20; i++)
      {
        bits.Add(new bit(this, poss, cc));
      }
      color = cc;
      // Linen is used only as a marker; the actual drawn colour becomes green.
      if (color == Color.Linen)
      {
        staticcolor = true;
      }
    }
    //Called for us. Sets the texture.
    public void LoadContent()
    {
      texture = level.Content.Load<Texture2D>("glow");
      origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
    }

    public void Update(Vector2 pos, int show)
    {
     position = pos;
     if (show != 0)
     {
       // Starting from glow 1 and losing 0.015 per call, glow reaches zero after about 67 calls,
       // after which the bits stop moving.
       size += .4f;
       glow -= .015f;
     }
     else
     {
       foreach (bit bb in bits)
       {
         bb.position.X = position.X;
         bb.position.Y = position.Y;
         bb.glow = 255;
       }
       size = 0;
       glow = 1;
     }

     if (glow > 0)
     {
       foreach (bit bb in bits)
       {
         bb.Update();
       }
     }
    }

    public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
      // The bits are drawn only while glow is above zero and after growth has started. The central
      // glow below is drawn on every call, scaled by size.
      if (glow > 0 && size != 0)
      {
        foreach (bit bb in bits)
        {
          bb.Draw(gameTime, spriteBatch);
        }
      }

      pos = position;
      origin = new Vector2(texture.Width / 2, texture.Height / 2);

      Color cc = level.player_color;
      if (staticcolor == true)
      {
        cc = Color.Green * 1;
      }
      
      spriteBatch.Draw(texture, pos, null, cc * glow, 1, origin, size, SpriteEffects.None, 1);



    }
  }

}
