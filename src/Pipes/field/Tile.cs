/*
 * Base class for one board tile: it tracks the tile's open sides, animates quarter-turn rotation,
 * fills with liquid over time and can carry a power-up. A rotate call only sets a target angle.
 * Update then moves Rotation toward that target and advances the fill while filling is set.
 * startFilling records the entry side, takes it out of the open sides and turns the fill sprite to
 * match. Draw paints the base image, then either a fill frame or the idle animation, and last the
 * power-up sprite. Update and Draw read Idle and FillImage, so those must be set first.
 */
using System;
using System.Collections.Generic;
using ZalsaVik.support;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Pipes.field
{
	abstract class Tile
	{
		protected Sprite Image { get; set; }
		protected Sprite Idle { get; set; }
		public int Width
		{ 
			get
	   		{ 
				return Image.Width;
   			}
		}
		public int Height
		{ 
			get 
			{
				return Image.Height;
   			}
		}
		protected Sprite FillImage { get; set; }
		protected float Filled { get { return filled; } }
		protected List<Sides> openSides = new List<Sides>();
		protected float filled;
		protected float Rotation 
		{ 
			get
			{
				return Image.Rotation;
   			} 
			set
			{
				Image.Rotation = value;
   			}
		}
		protected bool filling;
		protected bool hidden;
		protected float rotTime = 0.1f;
		protected float desiredRot;
		protected float startRot;
		protected Sides sourceSide;
		protected bool lastTile;
		protected SpriteEffects flip;

		public Tile (Sprite image, float rotation)
		{
			Image = image;
			Rotation = rotation;
			desiredRot = rotation;
			startRot = rotation;
			hidden = false;
			power = PowerUpType.NONE;
		}

		public Tile(Sprite image, Sprite fillImage, float rotation)
		{
			Image = image;
			FillImage = fillImage;
			Rotation = rotation;
			desiredRot = rotation;
			startRot = rotation;
			power = PowerUpType.NONE;
		}

		public Tile(Sprite image, Sprite fillImage, Sprite idle, float rotation)
		{
			Image = image;
			FillImage = fillImage;
			Idle = idle;
			Rotation = rotation;
			desiredRot = rotation;
			startRot = rotation;
			power = PowerUpType.NONE;
		}

		public bool isFull 
		{
			get
			{
				return Filled >= 1;
			}
		}

		public List<Sides> OpenSides 
		{
			get
			{
				return openSides;
			}
		}

		/// <summary>
		/// Returns a new list, so callers cannot change openSides through it. It re-adds sourceSide
		/// because startFilling(Sides) removed it, giving both ends of the pipe.
		/// </summary>
		public List<Sides> UsedSides
		{
			get
			{
				List<Sides> sides = new List<Sides>(OpenSides);
				sides.Add(sourceSide);
				return sides;
			}
		}

		public bool Filling
		{
			get
			{
				return filling;
			}
		}

		public bool Hidden
		{
			get
			{
				return hidden;
			}
		}

		public bool LastTile
		{
			get
			{
				return lastTile;
			}
		} 

		public virtual void rotateRight()
		{
			// A rotation request is ignored while a turn is still running (more than 0.05 rad from
			// the target), so repeated clicks don't stack.
			if (floatEq(Rotation, desiredRot))
			{
				startRot = Rotation;
				// A right turn subtracts a quarter turn: starting from 0, the target becomes about
				// -1.5708.
				desiredRot = startRot - (float)Math.PI / 2;
			}
		}

		public virtual void rotateLeft()
		{
			if (floatEq(Rotation, desiredRot))
			{
				startRot = Rotation;
				desiredRot = startRot + (float)Math.PI /2;
			}
		}

		public void restoreSides()
		{
			// This undoes the removal done in startFilling(Sides); the Contains check prevents a
			// duplicate entry.
			if (!openSides.Contains(sourceSide))
			{
				openSides.Add(sourceSide);
			}
		}

		public void setLastTile()
		{
			// Sets filling without choosing a sourceSide.
			filling = true;
			lastTile = true;
		}
		public void unsetLastTile()
		{
			lastTile = false;
		}

		public void startFilling(Sides source)
		{
			filling = true;
			sourceSide = source;
			setFillRot();
			openSides.Remove(source);
		}

		protected virtual void setFillRot()
		{
			if (sourceSide == Sides.LEFT)
			{
				FillImage.Rotation = 0;
			}
			else if (sourceSide == Sides.RIGHT)
			{
				FillImage.Rotation = (float)Math.PI;
			}
			else if (sourceSide == Sides.TOP)
			{
				FillImage.Rotation = (float)Math.PI/2;
			}
			else if (sourceSide == Sides.BOTTOM)
			{
				FillImage.Rotation = (float)(3.0 * Math.PI/2.0);
			}
		}

		public void startFilling()
		{
			filling = true;
			// The first open side becomes the source, but it stays in openSides. An empty list
			// throws here.
			sourceSide = openSides[0];
			setFillRot();
		}

		public void stopFilling()
		{
			filling = false;
		}

		public void hide()
		{
			hidden = true;
		}

		public void show()
		{
			hidden = false;
		}

		PowerUpType power;

		public bool hasPowerUp()
		{
			return power != PowerUpType.NONE;
		}

		public void givePowerUp(PowerUpType type)
		{
			power = type;
		}

		public void usePowerUp()
		{
			power = PowerUpType.NONE;
		}

		public Sprite PowerUpSprite
		{
			set
			{
				powerUpSprite = value;
			}
			get
			{
				return powerUpSprite;
			}
		}

		public PowerUpType Power
		{
			get
			{
				return power;
			}
		}

		public void Update(GameTime t, float fillRate)
		{
			float change = (float)t.ElapsedGameTime.TotalSeconds * fillRate;
			if (filling)
			{
				// The clamp keeps the fill in 0..1. For example, a 0.016 s frame at fillRate 2
				// adds 0.032.
				filled = MathHelper.Clamp(filled + change, 0, 1);
			}
			if (!floatEq(Rotation, desiredRot))
			{
				float part = (float)Math.PI/2;
				// The speed is one quarter turn per rotTime. At 0.0167 s per frame the step is
				// (1.5708 / 0.1) * 0.0167, about 0.26 rad, so a turn takes about 6 frames. The
				// sign follows the turn's direction, and the last step stops at the target.
				float ind = (part / rotTime) * (float)t.ElapsedGameTime.TotalSeconds;
				if (desiredRot - startRot <= 0)
				{
					ind = -ind;
				}
				if (Math.Abs(desiredRot - Rotation) < Math.Abs(ind))
				{
					ind = desiredRot - Rotation;
				}
				Rotation += ind;
			}
			else
			{
				// Snapping to the exact target removes the leftover error, so the next floatEq
				// check starts clean.
				Rotation = desiredRot;
			}
			Idle.Update(t);
		}

		private bool floatEq(float a, float b)
		{
			float diff = 0.05f;
			double x = Math.Abs(a - b);
			if (x <= diff)
			{
				return true;
			}
			return false;
		}

		protected Sprite powerUpSprite;

		public virtual void Draw(SpriteBatch sb, Vector2 position)
		{
			Image.Draw(sb, position);
			drawFill(sb, position);
			// The power-up is drawn last so it sits on top of the pipe and the liquid.
			if (power != PowerUpType.NONE)
			{
				powerUpSprite.Draw (sb, position);
			}
		}

		private void drawFill(SpriteBatch sb, Vector2 position)
		{
			// The idle animation takes the fill's orientation, so it faces the same way once the
			// tile is full.
			Idle.Rotation = FillImage.Rotation;
			if (!isFull && Filling)
			{
				// Maps the fill fraction to a frame index from 0 to 59; for example, 0.5 gives
				// frame 29.
				int fullness = (int)(Filled * 59);
				FillImage.DrawFrame(sb, fullness, position, Color.White, flip);
			}
			else if (isFull)
			{
				Idle.Draw(sb, position, flip);
			}
		}
	}
}
