/*
 * Represents one particle of an explosion: it starts at the blast point with a random velocity,
 * moves by that velocity on each Update, and is drawn in the owning explosion's colour and fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserCat
{
  class bit
  {
    public Vector2 position;
    Texture2D texture;
    Vector2 origin;
    private explosion explosion;
    public float xForce;
    public float yForce = -1;
    Vector2 pos;
    Vector2 direction;
    public int glow = 180;
    Color color;


    public bit(explosion explosion, Vector2 poss, Color cc)
    {
      position = poss;
      this.explosion = explosion;
      LoadContent();
      color = cc;
      glow = 180;

      float velocity_low = -4;
      float velocity_high = 4;

      // For each axis, a coin flip picks the sign and the magnitude is drawn from [0,4), so each
      // component lies in (-4,4).
      if (explosion.random.NextDouble() < 0.5) { direction.X = (float)(explosion.random.NextDouble() * velocity_high); }
      else { direction.X = (float)(explosion.random.NextDouble() * velocity_low); }

      if (explosion.random.NextDouble() < 0.5) { direction.Y = (float)(explosion.random.NextDouble() * velocity_high); }
      else { direction.Y = (float)(explosion.random.NextDouble() * velocity_low); }
    }
    //Called for us. Sets the texture.
    public void LoadContent()
    {
      texture = explosion.level.Content.Load<Texture2D>("glow");
      // This origin includes the position; Draw replaces it with the plain texture centre before
      // using it.
      origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
    }

    public void Update()
    {
        position += direction;
        // Draw takes its alpha from explosion.glow, not from this field.
        glow -= 3;
    }

    //Should be self-explanitory.
    public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
      // Hidden once the explosion's glow is exactly zero. The colour is the player colour, or
      // green for a static-colour explosion.
      if (explosion.glow != 0)
      {
        pos = position;
        origin = new Vector2(texture.Width / 2, texture.Height / 2);

        Color cc = explosion.level.player_color;
        if (explosion.staticcolor == true)
        {
          cc = Color.Green * 1;
        }

        // Drawn with a rotation of 1 radian at half scale.
        spriteBatch.Draw(texture, pos, null, cc * explosion.glow, 1, origin, 0.5f, SpriteEffects.None, .5f);
      }
    }
  }

}
