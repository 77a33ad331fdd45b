/*
 * Builds an options menu with three entries (resolution, fullscreen toggle and a return to the
 * main menu) that read and write ScreenManager.config. Selecting an entry changes the
 * configuration, applies it to the game's graphics and rewrites the entry's text so the label
 * shows the current setting. LoadContent must run before any selection handler, because it sets
 * config and the entries those handlers use.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik;
using ZalsaVik.support;
using ZalsaVik.screens;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;


namespace Pipes.screens
{
	class OptionsMenuScreen : MenuScreen
	{
		Color fontColor = new Color (233, 233, 233);
		Configuration config;

		Sprite cursor;
		Texture2D background;
		Texture2D logo;

		MenuEntry res;
		MenuEntry fullscreen;

		/// <summary>
		/// Passes an empty title and the menu position (1350, 625) to MenuScreen.
		/// </summary>
		public OptionsMenuScreen(Sprite cursor, Texture2D bg, Texture2D logo)
			: base(string.Empty, new Vector2(1350, 625), true)
		{
			this.cursor = cursor;
			this.background = bg;
			this.logo = logo;
		}

		public override void LoadContent() 
		{
			base.LoadContent ();

			config = ScreenManager.config;

			res = new MenuEntry (String.Format("Resolution: {0:d} x {1:d}", config.screenWidth, config.screenHeight), Color.White);

			fullscreen = new MenuEntry ("Fullscreen: OFF", fontColor);

			if (config.isFullScreen) {
				fullscreen.Text = "Fullscreen: ON";
			} 
			else {
				fullscreen.Text = "Fullscreen: OFF";
			}

			MenuEntry back = new MenuEntry ("Main Menu", fontColor);
			MenuEntries.Add (res);

			MenuEntries.Add (fullscreen);
			MenuEntries.Add (back);

			res.Selected += ResOptionSelected;
			fullscreen.Selected += FullOptionSelected;
			back.Selected += OnCancel;

		}

		/// <summary>
		/// Serves both cancel input and the Main Menu entry: it leaves this screen and pushes a new
		/// MainMenuScreen built with the game's content manager.
		/// </summary>
		protected override void OnCancel(PlayerIndex playerIndex)
		{
			ExitScreen();
			ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game.Content), null);
		}
		void FullOptionSelected(object sender, PlayerIndexEventArgs e)
		{
			// The flag is flipped before Apply so the new state takes effect, and the label is
			// then set from the flag rather than toggled on its own.
			config.isFullScreen = !config.isFullScreen;
			config.Apply ((Pipes)ScreenManager.Game, ScreenManager.graphics);

			if (config.isFullScreen) {
				fullscreen.Text = "Fullscreen: ON";
			} 
			else 
			{
				fullscreen.Text = "Fullscreen: OFF";
			}
		}
		void ResOptionSelected(object sender, PlayerIndexEventArgs e)
		{
			// The current size is read back from the label, cycling 1280x720 to 1680x1050 to
			// 1920x1080 to 640x360 and back to 1280x720; a label matching none of these keeps the
			// size, which is still applied and reformatted.
			switch (res.Text) {
			case "Resolution: 1280 x 720":
				config.screenHeight = 1050;
				config.screenWidth = 1680;
				break;
			case "Resolution: 1680 x 1050":
				config.screenHeight = 1080;
				config.screenWidth = 1920;
				break;
			case "Resolution: 1920 x 1080":
				config.screenHeight = 360;
				config.screenWidth = 640;
				break;
			case "Resolution: 640 x 360":
				config.screenHeight = 720;
				config.screenWidth = 1280;
				break;
			default:
				break;
			}

			config.Apply ((Pipes)ScreenManager.Game, ScreenManager.graphics);

			ScreenManager.camera.resolution = new Vector2(config.screenWidth, config.screenHeight);
			res.Text = String.Format("Resolution: {0:d} x {1:d}", config.screenWidth, config.screenHeight);
		}

		public override void Draw(GameTime gameTime)
		{
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			// Background and logo go in their own batch before base.Draw so the entries appear
			// over them, and the cursor goes in a last batch on top; all fade with
			// TransitionAlpha.
			spriteBatch.Begin (SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ScreenManager.camera.UITransformation ());
			spriteBatch.Draw (background, Vector2.Zero, Color.White * TransitionAlpha);
			spriteBatch.Draw (logo, new Vector2 (850, 75), Color.White * TransitionAlpha);
			spriteBatch.End ();

			base.Draw(gameTime);

			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ScreenManager.camera.UITransformation ());
			cursor.Draw (spriteBatch, cursorPosition, Color.White * TransitionAlpha);  
			spriteBatch.End( );
		}

	}
}
