using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZalsaVik.support.particles
{
	/// <summary>
	/// Emits particles of one sprite while emitting is set: one every spawn interval (ms, drawn
	/// from its range), at most amount alive at once. Each particle leaves the position (plus the
	/// random offsets) along the velocity turned by a random angle, at a random speed of the spawn
	/// random range (pixels a second); it turns, falls under gravity (pixels a second squared),
	/// grows from the start size to its scale, and goes through the four colours over its fade-in
	/// and fade-out times (ms). Inactive once it stopped emitting and its particles are gone.
	/// </summary>
	public class Emitter
	{
		class Particle
		{
			public Vector2 Position, Velocity, Scale;
			public float Rotation, Spin, Age;
		}

		Sprite image;
		int amount;
		Random random;
		Vector2 startSize, velocity, angle, rotationSpeed, scaleX, scaleY;
		Color color1, color2, color3, color4;
		Vector2 fadeTime, spawnInterval, spawnRandom, posRandomX, posRandomY;
		float gravity;
		Vector2 position;
		List<Particle> particles = new List<Particle> ();
		float nextSpawn;

		public bool emitting;

		public Emitter (Sprite image, int amount, Random random, Vector2 startSize, Vector2 velocity, Vector2 angle,
			Vector2 rotationSpeed, Vector2 scaleX, Vector2 scaleY, Color color1, Color color2, Color color3, Color color4,
			Vector2 fadeTime, Vector2 spawnInterval, Vector2 spawnRandom, Vector2 posRandomX, Vector2 posRandomY,
			float gravity, Vector2 position, bool emitting)
		{
			this.image = image;
			this.amount = amount;
			this.random = random;
			this.startSize = startSize;
			this.velocity = velocity;
			this.angle = angle;
			this.rotationSpeed = rotationSpeed;
			this.scaleX = scaleX;
			this.scaleY = scaleY;
			this.color1 = color1;
			this.color2 = color2;
			this.color3 = color3;
			this.color4 = color4;
			this.fadeTime = fadeTime;
			this.spawnInterval = spawnInterval;
			this.spawnRandom = spawnRandom;
			this.posRandomX = posRandomX;
			this.posRandomY = posRandomY;
			this.gravity = gravity;
			this.position = position;
			this.emitting = emitting;
		}

		public bool Inactive
		{
			get { return !emitting && particles.Count == 0; }
		}

		float Between (Vector2 range)
		{
			return MathHelper.Lerp (range.X, range.Y, (float)random.NextDouble ());
		}

		float Life
		{
			get { return (fadeTime.X + fadeTime.Y) / 1000f; }
		}

		public void Update (GameTime t)
		{
			float seconds = (float)t.ElapsedGameTime.TotalSeconds;

			if (emitting) {
				nextSpawn -= seconds * 1000;
				while (nextSpawn <= 0) {
					nextSpawn += Math.Max (Between (spawnInterval), 0.1f);
					if (particles.Count < amount) {
						Particle p = new Particle ();
						p.Position = position + new Vector2 (Between (posRandomX), Between (posRandomY));
						Vector2 direction = Vector2.Transform (velocity, Matrix.CreateRotationZ (Between (angle)));
						p.Velocity = direction * Between (spawnRandom);
						p.Spin = Between (rotationSpeed);
						p.Scale = new Vector2 (Between (scaleX), Between (scaleY));
						particles.Add (p);
					}
				}
			}

			for (int i = particles.Count - 1; i >= 0; i--) {
				Particle p = particles [i];
				p.Age += seconds;
				if (p.Age >= Life) {
					particles.RemoveAt (i);
					continue;
				}
				p.Velocity.Y += gravity * seconds;
				p.Position += p.Velocity * seconds;
				p.Rotation += p.Spin * seconds;
			}
		}

		Color ColorAt (float ms)
		{
			if (ms < fadeTime.X)
				return Color.Lerp (color1, color2, ms / fadeTime.X);
			float t = (ms - fadeTime.X) / fadeTime.Y * 2;
			return t < 1 ? Color.Lerp (color2, color3, t) : Color.Lerp (color3, color4, MathHelper.Clamp (t - 1, 0, 1));
		}

		public void Draw (SpriteBatch sb)
		{
			Vector2 origin = new Vector2 (image.Width, image.Height) / 2;
			foreach (Particle p in particles) {
				float grown = p.Age / Life;
				Vector2 scale = Vector2.Lerp (startSize, p.Scale, grown);
				sb.Draw (image.Texture, p.Position, null, ColorAt (p.Age * 1000), p.Rotation, origin, scale, SpriteEffects.None, 0);
			}
		}
	}
}
