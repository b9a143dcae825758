/*
 * Represents one background particle in a full-screen effect, with behaviour chosen by a style
 * string. "speed" streaks move left and down from the top or right edge, "starfield" and
 * "starfield2" fly outward from a start point, and "randomstars" scatter from random points with
 * random colours. The caller passes the current style, screen size, speed factor and colour to
 * Update every frame. When the style changes, Update re-seeds the particle for the new style; when
 * the particle leaves the screen, it respawns according to the style. Draw hides the particle
 * while it is within 40 px of its start point.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserCat
{
  class effectBit
  {
    public Vector2 position;
    Texture2D texture;
    Vector2 origin;
    public static Random random = new Random();
    public float xForce;
    public float yForce = -1;
    Vector2 screenSize;
    Vector2 velocity;
    /// <summary>
    /// For "speed" this is never moved from (0,0), so the 40 px hide test in Draw is measured from
    /// the top-left corner.
    /// </summary>
    Vector2 startpos = new Vector2(0, 0);
    int dist = 0;
    string currentstyle;
    string style = "speed";
    float size = 1;
    Color bitcolor = Color.White;


    public effectBit(Vector2 poss, Texture2D tex, Vector2 screen, String style)
    {
      this.style = style;
      currentstyle = style;
      screenSize = screen;
      texture = tex;

      // Starting positions: "starfield" anywhere on screen, "starfield2" at the given point,
      // "randomstars" in the top-left quarter, and "speed" along an edge via speed_reset.
      if (style == "starfield")
      {
        position = poss;
        position.X = (float)(random.NextDouble() * screenSize.X);
        position.Y = (float)(random.NextDouble() * screenSize.Y);
        startpos = position;
        random_dir();
      }
      if (style == "starfield2")
      {
        position = poss;
        startpos = position;
        random_dir();
      }
      if (style == "randomstars")
      {
        position.X = (float)(random.NextDouble() * (screenSize.X / 2));
        position.Y = (float)(random.NextDouble() * (screenSize.Y / 2));
        startpos = position;
        random_dir();
      }
      if (style == "speed")
      {
        speed_reset();
      }

      // Scale is between 0.1 and 0.3.
      size = (float)(.1 + (random.NextDouble() * .2));
      origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
    }

    public void LoadContent()
    {
      origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
    }

    /// <summary>
    /// Resamples until at least one component falls outside [-2,2], giving components in [-5,5)
    /// with no slow particles. For example, (1.5,-3) is kept and (1.5,-1) is redrawn.
    /// </summary>
    public void random_dir()
    {
      do
      {
        velocity = new Vector2((float)(-5 + random.NextDouble() * 10), (float)(-5 + random.NextDouble() * 10));
      }
      while (velocity.X >= -2 && velocity.Y >= -2 && velocity.X <= 2 && velocity.Y <= 2);
    }

    public void speed_reset()
    {

      // Half the time the particle starts on the top edge within the left half of the width;
      // otherwise it starts on the right edge within the upper half of the height.
      if (random.NextDouble() * 2 < 1)
      {
        position.X = (float)(random.NextDouble() * (screenSize.X / 2));
        position.Y = 0;
      }
      else
      {
        position.Y = (float)(random.NextDouble() * (screenSize.Y / 2));
        position.X = screenSize.X;
      }
      // vv lies in [4,12), and the velocity is (-vv, vv/3). For example, vv = 6 gives (-6,2): the
      // particle moves left and down with a slope of 1/3.
      float vv = (float)(4 + random.NextDouble() * (12 - 4));
      velocity = new Vector2(-vv, vv / 3);
    }

    public void Update(String ss, Vector2 s, float speed, Color bc)
    {

      screenSize = s;

      position.X += velocity.X * speed;
      position.Y += velocity.Y * speed;

      dist++;

      style = ss;

      // Runs only on the frame the style changes.
      if (currentstyle != style)
      {
        if (style == "starfield" || style == "starfield2")
        {
          // Starfield particles restart from the screen centre but are pushed out along their new
          // direction by a random multiple below half the screen height, so they spread along the
          // rays instead of bunching at the centre.
          position = new Vector2(screenSize.X / 2, screenSize.Y / 2);
          startpos = position;
          random_dir();
          position += velocity * (float)(random.NextDouble() * (screenSize.Y / 2));
          dist = 0;
        }

        if (style == "randomstars")
        {
          position.X = (float)(random.NextDouble() * (screenSize.X / 2));
          position.Y = (float)(random.NextDouble() * (screenSize.Y / 2));
          startpos = position;
          random_dir();
        }

        if (style == "speed")
        {
          speed_reset();
          // After speed_reset, the position is moved into the top-left quarter so streaks appear
          // across the screen at once instead of all entering from the edges.
          position.X = (float)(random.NextDouble() * (screenSize.X / 2));
          position.Y = (float)(random.NextDouble() * (screenSize.Y / 2));
        }

      }

      currentstyle = style;

      // "randomstars" and "starfield2" keep the colours they pick for themselves; other styles
      // follow the caller's colour every frame.
      if (style != "randomstars" && style != "starfield2")
      {
        bitcolor = bc;
      }


      // Bounds are strict, so a particle is respawned only after it passes beyond an edge.
      if (position.X < 0 || position.X > screenSize.X || position.Y < 0 || position.Y > screenSize.Y)
      {
        if (style == "starfield" || style == "starfield2")
        {
          position = startpos;
          random_dir();
          dist = 0;
        }
        if (style == "starfield2")
        {
          // random.Next(7) returns 0 to 6, so exactly one of the seven colours is chosen.
          int ran = random.Next(7);
          if (ran == 0) { bitcolor = Color.Red; }
          if (ran == 1) { bitcolor = Color.White; }
          if (ran == 2) { bitcolor = Color.Yellow; }
          if (ran == 3) { bitcolor = Color.Blue; }
          if (ran == 4) { bitcolor = Color.Cyan; }
          if (ran == 5) { bitcolor = Color.Gold; }
          if (ran == 6) { bitcolor = Color.Purple; }
        }

        if (style == "randomstars")
        {
          position.X = (float)(random.NextDouble() * screenSize.X);
          position.Y = (float)(random.NextDouble() * screenSize.Y);
          startpos = position;
          dist = 0;
          random_dir();
          int ran = random.Next(7);
          if (ran == 0) { bitcolor = Color.Red; }
          if (ran == 1) { bitcolor = Color.White; }
          if (ran == 2) { bitcolor = Color.Yellow; }
          if (ran == 3) { bitcolor = Color.Blue; }
          if (ran == 4) { bitcolor = Color.Cyan; }
          if (ran == 5) { bitcolor = Color.Gold; }
          if (ran == 6) { bitcolor = Color.Purple; }
        }

        if (style == "speed")
        {
          speed_reset();
        }
      }
    }

    //Should be self-explanitory.
    public void Draw(GameTime gameTime, SpriteBatch spriteBatch, float d)
    {
      origin = new Vector2(texture.Width / 2, texture.Height / 2);

      Color cc = bitcolor;

      // Suppresses the particle within 40 px of startpos, so starfield particles appear only after
      // leaving the centre.
      if (Vector2.Distance(position, startpos) > 40)
      {
        spriteBatch.Draw(texture, position, null, cc, 0, origin, size, SpriteEffects.None, d);
      }

    }
  }

}
