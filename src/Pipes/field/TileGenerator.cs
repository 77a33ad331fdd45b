/*
 * Builds random pipe tiles for the playing field from textures loaded once in the constructor.
 * randomTile draws a rotation and a tile shape, builds the tile with the matching get…Tile method,
 * and sometimes hands it to givePowerUpTo for a random power-up. Every tile made by one generator
 * shares that generator's texture dictionaries and single Random instance. The get…Tile and
 * givePowerUpTo methods are public, so they can also be called directly with a chosen rotation or
 * tile.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Pipes.field;
using ZalsaVik.support;

namespace Pipes.field
{

	class TileGenerator
	{
		ContentManager content;
		/// <summary>
		/// Keyed by name; each get…Tile method looks up its base, fill and idle textures here, so
		/// renaming a key on only one side throws KeyNotFoundException when a tile is built.
		/// </summary>
		private Dictionary<String, Texture2D> tileImages = new Dictionary<string, Texture2D>();
		private Dictionary<String, Texture2D> powerUpImages = new Dictionary<string, Texture2D>();
		/// <summary>
		/// One Random for the generator's lifetime, drawn from in turn for rotation, shape,
		/// power-up chance and power-up kind.
		/// </summary>
		private Random rng = new Random();

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so each name may be registered only once.
		/// </summary>
		public TileGenerator(ContentManager content)
		{
			this.content = content;
			tileImages.Add ("straight", content.Load<Texture2D>("pipes/pipe_straight"));
			tileImages.Add ("L", content.Load<Texture2D>("pipes/pipe_L"));
			tileImages.Add ("T", content.Load<Texture2D>("pipes/pipe_T"));
			tileImages.Add ("+", content.Load<Texture2D>("pipes/pipe_cross"));
            tileImages.Add("straightFill", content.Load<Texture2D>("pipes/pipe_straight_animation"));
            tileImages.Add("LFill", content.Load<Texture2D>("pipes/pipe_L_animation"));
            tileImages.Add("LIdle", content.Load<Texture2D>("pipes/pipe_L_idle"));
            tileImages.Add("TFill1", content.Load<Texture2D>("pipes/pipe_T_animation1"));
            tileImages.Add("TFill2", content.Load<Texture2D>("pipes/pipe_T_animation2"));
            tileImages.Add("TIdle", content.Load<Texture2D>("pipes/pipe_T_idle"));
            tileImages.Add("+Fill", content.Load<Texture2D>("pipes/pipe_cross_animation"));
            tileImages.Add("straightIdle", content.Load<Texture2D>("pipes/pipe_straight_idle"));
            tileImages.Add("+Idle", content.Load<Texture2D>("pipes/pipe_cross_idle"));

			powerUpImages.Add ("speedup", content.Load<Texture2D> ("PUIcons/Speed1"));
			powerUpImages.Add ("speeddown", content.Load<Texture2D> ("PUIcons/Speed_1"));
			powerUpImages.Add ("key", content.Load<Texture2D> ("PUIcons/Key"));
			powerUpImages.Add ("lock", content.Load<Texture2D> ("PUIcons/Lock"));
			powerUpImages.Add ("swap", content.Load<Texture2D> ("PUIcons/Swap2"));
            powerUpImages.Add("multiplier", content.Load<Texture2D>("PUIcons/Multi"));
		}
		 
		public Tile randomTile()
		{
			// choose what rotation the tile should have
			int rotation = (int)(rng.NextDouble () * 4);
			// NextDouble is in [0, 1), so rotation is 0 to 3; for example 0.6 * 4 = 2.4 truncates
			// to 2, giving an angle of π, a half turn.
			float rotationAngle = rotation * (float)(Math.PI / 2); // quarter turns
			double tileChoice = rng.NextDouble ();
			int whichTile = -1;
			
			// The four bands together cover all of [0, 1), so one of them always sets whichTile.
			if ((tileChoice >= 0) && (tileChoice < .45)) { // 45% chance
				whichTile = 0; // straight tiles
			} else if ((tileChoice >= .45) && (tileChoice < .90)) { // 45% chance
				whichTile = 1; // L-tiles
			} else if ((tileChoice >= .90) && (tileChoice < .95)) { // 5% chance
				whichTile = 2; // T-tiles
			} else if ((tileChoice >= .95) && (tileChoice < 1)) { // 5% chance
				whichTile = 3; // crosses
			}
			
			// determine whether the tile gets a power-up
			double powerUpChoice = rng.NextDouble ();

			// Each get…Tile call takes the angle in radians, not the quarter-turn count.
			Tile newTile;
			switch (whichTile)
			{
			case 0:
				newTile = getStraightTile(rotationAngle);
				break;
			case 1:
				newTile = getLTile(rotationAngle);
				break;
			case 2:
				newTile = getTTile(rotationAngle);
				break;
			case 3:
				newTile = getCrossTile(rotationAngle);
				break;
			default:
				newTile = getStraightTile(rotationAngle);
				break;
			}

			// An 18% chance overall, for example a 1.8% chance (0.18 × 0.10) that a tile carries
			// the swap power-up.
			if (powerUpChoice >= .82) { // 18% chance
				givePowerUpTo (newTile);
			}			
			return newTile;
		}

		public Tile getStraightTile(float rotation)
		{
            // Each shape gets a base sprite, a fill sprite and an idle sprite, all passed
            // Vector2(50, 50), plus the rotation.
            return new StraightTile(new Sprite(tileImages["straight"], 1, 0, new Vector2(50, 50), 0, 1, 0.5f),
                new Sprite(tileImages["straightFill"], 60, 0, new Vector2(50, 50), 0, 1, 1, 10),
                new Sprite(tileImages["straightIdle"], 18, 30, new Vector2(50, 50), 0, 1, .9f, 6),
                rotation);
		}

		public Tile getLTile(float rotation)
		{
            return new LTile(new Sprite(tileImages["L"], 1, 0, new Vector2(50, 50), 0, 1, 0.5f),
                new Sprite(tileImages["LFill"], 60, 0, new Vector2(50, 50), 0, 1, 1.0f, 10),
                new Sprite(tileImages["LIdle"], 18, 30, new Vector2(50, 50), 0, 1, 1.0f, 6),
                rotation);
		}

		public Tile getTTile(float rotation)
		{
            // T tiles take two fill sprites where the other shapes take one.
            return new TTile(new Sprite(tileImages["T"], 1, 0, new Vector2(50, 50), 0, 1, 0.5f), 
                                      new Sprite(tileImages["TFill1"], 60, 0, new Vector2(50, 50), 0, 1, 1.0f, 10),
                                      new Sprite(tileImages["TFill2"], 60, 0, new Vector2(50, 50), 0, 1, 1.0f, 10),
                                      new Sprite(tileImages["TIdle"], 18, 30, new Vector2(50, 50), 0, 1, 1.0f, 6),
                rotation);
		}

		public Tile getCrossTile(float rotation)
		{
            return new CrossTile(new Sprite(tileImages["+"], 1, 0, new Vector2(50, 50), 0, 1, 0.5f),
                                              new Sprite(tileImages["+Fill"], 60, 0, new Vector2(50, 50), 0, 1, 1.0f, 10),
                                              new Sprite(tileImages["+Idle"], 18, 30, new Vector2(50, 50), 0, 1, 1.0f, 6),
                rotation);
		}

		/// <summary>
		/// Maps one roll onto six bands: speed up 15%, speed down 15%, multiplier 25%, lock 22%,
		/// key 13% (its upper bound is inclusive), and swap for the rest, about 10%; for example
		/// 0.8 gives a key.
		/// </summary>
		public void givePowerUpTo(Tile newTile)
		{
			double power = rng.NextDouble ();
			if (power < 0.15) { // 15% chance
				newTile.PowerUpSprite = new Sprite (powerUpImages ["speedup"], 1, 0);
				newTile.givePowerUp (PowerUpType.SPEED_UP);
                // Set after PowerUpSprite is assigned; it puts the icon's origin at half its width
                // and height.
                newTile.PowerUpSprite.Origin = new Vector2(newTile.PowerUpSprite.Width / 2, newTile.PowerUpSprite.Height / 2);
			}
			else if ((.15 <= power) && (power < 0.3)) { // 15% chance
				newTile.PowerUpSprite = new Sprite (powerUpImages ["speeddown"], 1, 0);
				newTile.givePowerUp (PowerUpType.SPEED_DOWN);
                newTile.PowerUpSprite.Origin = new Vector2(newTile.PowerUpSprite.Width / 2, newTile.PowerUpSprite.Height / 2);
			}
			else if ((.30 <= power) && (power < 0.55)) { // 25%
				newTile.PowerUpSprite = new Sprite(powerUpImages["multiplier"], 1, 0);
				newTile.givePowerUp (PowerUpType.MULT);
                newTile.PowerUpSprite.Origin = new Vector2(newTile.PowerUpSprite.Width / 2, newTile.PowerUpSprite.Height / 2);
			}
			else if ((.55 <= power) && (power < 0.77)) { // 22%
				newTile.PowerUpSprite = new Sprite (powerUpImages ["lock"], 1, 0);
				newTile.givePowerUp (PowerUpType.LOCK);
                newTile.PowerUpSprite.Origin = new Vector2(newTile.PowerUpSprite.Width / 2, newTile.PowerUpSprite.Height / 2);
			}
			else if ((.77 <= power) && (power <= 0.90)) { // 13%
				newTile.PowerUpSprite = new Sprite (powerUpImages ["key"], 1, 0);
				newTile.givePowerUp (PowerUpType.KEY);
                newTile.PowerUpSprite.Origin = new Vector2(newTile.PowerUpSprite.Width / 2, newTile.PowerUpSprite.Height / 2);
			} else {
				newTile.PowerUpSprite = new Sprite (powerUpImages ["swap"], 1, 0);
				newTile.givePowerUp (PowerUpType.SWAP);
                newTile.PowerUpSprite.Origin = new Vector2(newTile.PowerUpSprite.Width / 2, newTile.PowerUpSprite.Height / 2);
			}
		}
	}
}
