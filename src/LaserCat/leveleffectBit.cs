/*
 * Moves a small background particle diagonally down and right across a play area whose top-left
 * corner is (80,140). When the particle leaves that area, it reappears on the top or left edge
 * with a new random speed. In room row 15 it draws as a "?" glyph; elsewhere it draws as a faint
 * texture after its first 20 updates.
 */
#region Using Statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace LaserCat
{
	class leveleffectBit
	{
		public Vector2 position;
		Texture2D texture;
		Vector2 origin;
		public float xForce;
		public float yForce = -1;
		Block block;
		Vector2 screenSize;
		Vector2 direction;
		Vector2 velocity;
		Color color;
		Level level;
		int speed;
		int offset;
		int dist;
		SpriteFont font;
		Vector2 startpos;

		public static Random random = new Random();

		public leveleffectBit(Vector2 poss, Texture2D tex, Vector2 screen, Level level, SpriteFont font)
		{
			// Only one coordinate is randomised and the other stays 0, e.g. Y=0 lies outside the
			// area, so the first Update respawns the particle on an edge.
			if ((float)random.NextDouble() * 2 < 1)
			{
				position.X = 80 + (float)random.NextDouble() * level.game.resWidth;
			}
			else
			{
				position.Y = 140 + (float)random.NextDouble() * level.game.resHeight;
			}

			screenSize = screen;
			texture = tex;

			startpos = position;
			velocity.X = 2 + (float)random.NextDouble()*2;
			velocity.Y = 2 + (float)random.NextDouble()*2;

			origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
			this.level = level;
			this.font = font;
		}

		public void LoadContent()
		{
			origin = new Vector2(position.X + texture.Width / 2, position.Y + texture.Height / 2);
		}

		/// <summary>
		/// Rerolls until at least one component falls outside [-2,2], so the particle never crawls
		/// in both axes.
		/// </summary>
		public void random_dir()
		{
			do
			{
				velocity = new Vector2(-5 + (float)random.NextDouble() * 10, -5 + (float)random.NextDouble() * 10);
			}
			while (velocity.X <= 2 & velocity.Y <= 2 & velocity.X >= -2 & velocity.Y >= -2);
		}
		public void Update(float speed)
		{
			position.X += velocity.X*speed;
			position.Y += velocity.Y*speed;
			dist++;

			// Respawn speeds are 2 to 5 per axis, multiplied by the speed argument.
			if(position.X <= 80 | position.X >= screenSize.X + 80  | position.Y <= 140 | position.Y >= screenSize.Y + 140 )
			{
				if ((float)random.NextDouble() * 2 < 1)
				{
					position.X = 80+ (float)random.NextDouble() * level.game.resWidth;
					position.Y = 140;
				}
				else
				{
					position.Y = 140 + (float)random.NextDouble() * level.game.resHeight;
					position.X = 80;
				}

				startpos = position;
				velocity.X = 2 + (float)random.NextDouble() * 3;
				velocity.Y = 2 + (float)random.NextDouble() * 3;
			}
		}
		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			origin = new Vector2(texture.Width / 2, texture.Height / 2);

			if (level.room_y == 15)
			{
				spriteBatch.DrawString(font, "?", position, new Color(0, 255, 255, 150), 0, origin, 0.5f, SpriteEffects.None, 0.1f);
			}
			else if (dist > 20)
			{
				Color color2 = new Color(255, 255, 255, 150);
				spriteBatch.Draw(texture, position, null, color2, 1f, origin, 0.1f, SpriteEffects.None, 0.1f);
			}
		}
	}
}
