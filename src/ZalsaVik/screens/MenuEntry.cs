using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZalsaVik.screens
{
	/// <summary>
	/// One line of a menu: its text in its colour, drawn yellow while selected, and the Selected
	/// event raised when it is picked.
	/// </summary>
	class MenuEntry
	{
		Color color;

		public string Text { get; set; }

		public event EventHandler<PlayerIndexEventArgs> Selected;

		public MenuEntry (string text, Color color)
		{
			Text = text;
			this.color = color;
		}

		protected internal virtual void OnSelectEntry (PlayerIndex playerIndex)
		{
			if (Selected != null)
				Selected (this, new PlayerIndexEventArgs (playerIndex));
		}

		public virtual void Draw (MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
		{
			Color drawColor = (isSelected ? Color.Yellow : color) * screen.TransitionAlpha;
			screen.ScreenManager.SpriteBatch.DrawString (screen.ScreenManager.DefaultFont, Text, position, drawColor);
		}

		public virtual int GetHeight (MenuScreen screen)
		{
			return screen.ScreenManager.DefaultFont.LineSpacing;
		}

		public virtual int GetWidth (MenuScreen screen)
		{
			return (int)screen.ScreenManager.DefaultFont.MeasureString (Text).X;
		}
	}
}
