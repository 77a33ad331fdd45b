using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZalsaVik.support
{
	/// <summary>
	/// A texture holding one or more animation frames, laid out row by row in a near-square grid
	/// (as many columns as the square root of the frame count, rounded up). Width and Height are one
	/// frame's. With a frame rate, Update steps through the frames and then holds the last one for
	/// pauseFrames more steps before it starts again.
	/// </summary>
	public class Sprite
	{
		Texture2D texture;
		int frames;
		int pauseFrames;
		int columns;
		int rows;
		float framesPerSecond;
		float time;
		int step;
		int currentFrame;
		float layerDepth;

		public Vector2 Origin { get; set; }
		public float Rotation { get; set; }
		public float Scale { get; set; }

		public Sprite (Texture2D texture) : this (texture, 1, 0)
		{
		}

		public Sprite (Texture2D texture, int frames, int pauseFrames) : this (texture, frames, pauseFrames, Vector2.Zero, 0, 1, 0)
		{
		}

		public Sprite (Texture2D texture, int frames, int pauseFrames, Vector2 origin, float rotation, float scale, float layerDepth)
			: this (texture, frames, pauseFrames, origin, rotation, scale, layerDepth, 0)
		{
		}

		public Sprite (Texture2D texture, int frames, int pauseFrames, Vector2 origin, float rotation, float scale, float layerDepth, float framesPerSecond)
		{
			this.texture = texture;
			this.frames = Math.Max (1, frames);
			this.pauseFrames = pauseFrames;
			this.framesPerSecond = framesPerSecond;
			columns = (int)Math.Ceiling (Math.Sqrt (this.frames));
			rows = (this.frames + columns - 1) / columns;
			Origin = origin;
			Rotation = rotation;
			Scale = scale;
			this.layerDepth = layerDepth;
		}

		public Texture2D Texture
		{
			get { return texture; }
		}

		public int Width
		{
			get { return texture.Width / columns; }
		}

		public int Height
		{
			get { return texture.Height / rows; }
		}

		public void Update (GameTime t)
		{
			if (framesPerSecond <= 0 || frames == 1)
				return;
			time += (float)t.ElapsedGameTime.TotalSeconds;
			while (time >= 1 / framesPerSecond) {
				time -= 1 / framesPerSecond;
				step = (step + 1) % (frames + pauseFrames);
				currentFrame = Math.Min (step, frames - 1);
			}
		}

		public void Draw (SpriteBatch sb, Vector2 position)
		{
			DrawFrame (sb, currentFrame, position, Color.White, SpriteEffects.None);
		}

		public void Draw (SpriteBatch sb, Vector2 position, Color color)
		{
			DrawFrame (sb, currentFrame, position, color, SpriteEffects.None);
		}

		public void Draw (SpriteBatch sb, Vector2 position, SpriteEffects effects)
		{
			DrawFrame (sb, currentFrame, position, Color.White, effects);
		}

		/// <summary>
		/// Draws the given frame, held within the frames there are.
		/// </summary>
		public void DrawFrame (SpriteBatch sb, int frame, Vector2 position, Color color, SpriteEffects effects)
		{
			frame = MathHelper.Clamp (frame, 0, frames - 1);
			Rectangle source = new Rectangle ((frame % columns) * Width, (frame / columns) * Height, Width, Height);
			sb.Draw (texture, position, source, color, Rotation, Origin, Scale, effects, layerDepth);
		}
	}
}
