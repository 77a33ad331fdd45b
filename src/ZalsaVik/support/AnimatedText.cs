using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZalsaVik.support
{
	/// <summary>
	/// Text that over its life (in seconds) moves from its start to its end point, scales from
	/// scale.X to scale.Y, turns from rotation.X to rotation.Y and fades from its start colour to its
	/// end colour. It is drawn centred on its point.
	/// </summary>
	public class AnimatedText
	{
		string text;
		Vector2 start, end, scale, rotation;
		Color startColor, endColor;
		float life;
		float age;
		SpriteFont font;

		public AnimatedText (string text, Vector2 start, Vector2 end, Vector2 scale, Vector2 rotation, Color startColor, Color endColor, float life, SpriteFont font)
		{
			this.text = text;
			this.start = start;
			this.end = end;
			this.scale = scale;
			this.rotation = rotation;
			this.startColor = startColor;
			this.endColor = endColor;
			this.life = life;
			this.font = font;
		}

		public bool Alive
		{
			get { return age < life; }
		}

		public void Update (float seconds)
		{
			age += seconds;
		}

		public void Draw (SpriteBatch sb)
		{
			float t = MathHelper.Clamp (age / life, 0, 1);
			sb.DrawString (font, text, Vector2.Lerp (start, end, t), Color.Lerp (startColor, endColor, t),
				MathHelper.Lerp (rotation.X, rotation.Y, t), font.MeasureString (text) / 2,
				MathHelper.Lerp (scale.X, scale.Y, t), SpriteEffects.None, 0);
		}
	}
}
