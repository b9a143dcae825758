/*
 * Represents a red spark rising above a "hurt" Block. It spawns within the 32 px square centred on
 * the block, climbs 1 px per Update and loses 0.01 of fade per Update. When fade drops below zero,
 * it respawns at the block's top edge with a random fade. Draw shows it only after it rises 20 px
 * above the block's Y as recorded at construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LaserCat
{
  class hurtbit
  {
    public Vector2 position;
    Texture2D texture;
    Vector2 origin;
    private Block block;
    public float xForce;
    public float yForce = -1;
    Vector2 pos;
    Vector2 direction;
    Color color;
    float fade = 1;
    int speed;
    int offset;
    int dist = 0;
    Vector2 startpos;
    private float start_y;


    public hurtbit(Block block, Vector2 poss, Texture2D tex)
    {
      position = poss;
      this.block = block;
      texture = tex;
      speed = 1 + (int)block.getrandom(3);
      dist = 10 + (int)block.getrandom(150);
      // Both coordinates fall in [block - 16, block + 16).
      position.X = block.Position.X - 16 + block.getrandom(32);
      position.Y = block.Position.Y - 16 + block.getrandom(32);
      origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
      // The block's Y is recorded once here and used as the reference line for drawing.
      start_y = block.position.Y;

    }

    public void LoadContent()
    {
      origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
    }

    public void Update(Vector2 pos)
    {
      position.Y--;
      dist = dist - 4;
      fade = fade - .01f;

      // Starting from 1, fade drops below zero after 101 updates. The new fade lies in [0,1), and
      // the spark restarts 16 px above the block's centre, so it must rise at least 4 more px
      // before it becomes visible.
      if (fade < 0)
      {
        dist = 10 + (int)block.getrandom(150);
        position.X = block.Position.X - 16 + block.getrandom(32);
        position.Y = block.Position.Y - 16;
        startpos = position;
        fade = block.getrandom(10) / 10;
      }

      
    }

    //Should be self-explanitory.
    public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {

      pos = position;
      origin = new Vector2(texture.Width / 2, texture.Height / 2);

      Color cc = Color.Red * fade;

      if (position.Y < start_y - 20)
      {
        // Drawn with the level's scroll offset, a rotation of 1 radian and a scale of 0.05.
        spriteBatch.Draw(texture, pos + new Vector2(block.Level.offset_x, block.Level.offset_y), null, cc, 1, origin, 0.05f, SpriteEffects.None, 1);
      }
        
    }
  }

}
