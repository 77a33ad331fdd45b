using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik.screens.management;

namespace ZalsaVik.screens
{
	/// <summary>
	/// A screen with a title and a column of entries centred on a point of the 1920x1080 space.
	/// Up and Down move the selection and Enter picks it; with useMouse the entry under the
	/// cursor is selected and a left click picks it. Escape calls OnCancel, which by default
	/// leaves the screen where it is: a menu that Escape should leave overrides it.
	/// </summary>
	abstract class MenuScreen : GameScreen
	{
		List<MenuEntry> menuEntries = new List<MenuEntry> ();
		int selectedEntry = 0;
		string menuTitle;
		Vector2 position;

		protected Vector2 cursorPosition;
		protected bool useMouse = true;
		protected Texture2D menuTexture;

		protected IList<MenuEntry> MenuEntries
		{
			get { return menuEntries; }
		}

		public MenuScreen (string menuTitle, Vector2 position, bool isPopup)
		{
			this.menuTitle = menuTitle;
			this.position = position;
			IsPopup = isPopup;

			TransitionOnTime = TimeSpan.FromSeconds (0.5);
			TransitionOffTime = TimeSpan.FromSeconds (0.5);
		}

		/// <summary>
		/// Where entry i is drawn and can be clicked, in the 1920x1080 space.
		/// </summary>
		protected Rectangle EntryBounds (int i)
		{
			SpriteFont font = ScreenManager.DefaultFont;
			float y = position.Y;
			if (menuTitle.Length > 0)
				y += font.LineSpacing * 1.5f;
			for (int j = 0; j < i; j++)
				y += menuEntries [j].GetHeight (this);
			int width = menuEntries [i].GetWidth (this);
			return new Rectangle ((int)position.X - width / 2, (int)y, width, menuEntries [i].GetHeight (this));
		}

		public override void HandleInput (InputState input)
		{
			cursorPosition = ScreenManager.camera.screenToWorldUI (input.MousePosition);
			PlayerIndex playerIndex;

			if (input.IsMenuUp (ControllingPlayer))
				selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
			if (input.IsMenuDown (ControllingPlayer))
				selectedEntry = (selectedEntry + 1) % menuEntries.Count;

			if (useMouse) {
				for (int i = 0; i < menuEntries.Count; i++) {
					if (EntryBounds (i).Contains (cursorPosition)) {
						selectedEntry = i;
						if (input.IsLeftMouseClick ()) {
							OnSelectEntry (i, ControllingPlayer ?? PlayerIndex.One);
							return;
						}
					}
				}
			}

			if (input.IsMenuSelect (ControllingPlayer, out playerIndex))
				OnSelectEntry (selectedEntry, playerIndex);
			else if (input.IsMenuCancel (ControllingPlayer, out playerIndex))
				OnCancel (playerIndex);
		}

		protected virtual void OnSelectEntry (int entryIndex, PlayerIndex playerIndex)
		{
			menuEntries [entryIndex].OnSelectEntry (playerIndex);
		}

		protected virtual void OnCancel (PlayerIndex playerIndex)
		{
		}

		/// <summary>
		/// The same, in the form of an entry's Selected handler.
		/// </summary>
		protected void OnCancel (object sender, PlayerIndexEventArgs e)
		{
			OnCancel (e.PlayerIndex);
		}

		public override void Draw (GameTime gameTime)
		{
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			SpriteFont font = ScreenManager.DefaultFont;

			spriteBatch.Begin (SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ScreenManager.camera.UITransformation ());

			if (menuTexture != null)
				spriteBatch.Draw (menuTexture, Vector2.Zero, Color.White * TransitionAlpha);

			if (menuTitle.Length > 0) {
				Vector2 titleOrigin = new Vector2 (font.MeasureString (menuTitle).X / 2, 0);
				spriteBatch.DrawString (font, menuTitle, position, Color.White * TransitionAlpha, 0, titleOrigin, 1.25f, SpriteEffects.None, 0);
			}

			for (int i = 0; i < menuEntries.Count; i++) {
				Rectangle bounds = EntryBounds (i);
				menuEntries [i].Draw (this, new Vector2 (bounds.X, bounds.Y), i == selectedEntry, gameTime);
			}

			spriteBatch.End ();
		}
	}
}
