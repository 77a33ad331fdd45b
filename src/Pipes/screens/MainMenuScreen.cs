/*
 * Builds the main menu: the constructor loads the background, logo and cursor from the given
 * ContentManager and wires four entries to handlers. Draw uses three layers: background and logo
 * in one sprite batch, then the base menu entries, then the cursor in a second batch, so the
 * cursor always sits on top. Play Game goes through LoadingScreen.Load, which exits every current
 * screen before adding a GameplayScreen. How To Play and Options exit this menu themselves and add
 * a screen that reuses this menu's cursor sprite (and, for options, its background and logo).
 * Cancelling quits the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik.screens.management;
using ZalsaVik.screens;
using ZalsaVik;
using Pipes.field;
using Microsoft.Xna.Framework.Content;
using ZalsaVik.support;

namespace Pipes.screens
{
	internal class MainMenuScreen : MenuScreen
	{

		#region textures for drawing
		private Sprite cursor;
		private Texture2D background;
		private Texture2D logo;
		#endregion

		private Color fontColor = new Color (233, 233, 233);

		#region Initialization
		/// <summary>
		/// Constructor fills in the menu contents.
		/// </summary>
		public MainMenuScreen(ContentManager content) : base(string.Empty, new Vector2(1350,625), false) //leave title blank 
		{

			//menu entries
			MenuEntry playGameMenuEntry = new MenuEntry("Play Game",fontColor);
			MenuEntry howToPlay = new MenuEntry("How To Play",fontColor);
			MenuEntry optionsMenuEntry = new MenuEntry("Options",fontColor);
			MenuEntry exitMenuEntry = new MenuEntry("Quit Game",fontColor);

			playGameMenuEntry.Selected += playGameSelected;
			howToPlay.Selected += howToPlaySelected;
			optionsMenuEntry.Selected += optionsSelected;
			exitMenuEntry.Selected += OnCancel;

			MenuEntries.Add(playGameMenuEntry);
			MenuEntries.Add (howToPlay);
			MenuEntries.Add(optionsMenuEntry);
			MenuEntries.Add(exitMenuEntry);


			//bg and logo
			background = content.Load<Texture2D> ("bg/BG");

			//importing sprite
			cursor = new Sprite (content.Load<Texture2D> ("UI/Cursor"));

			logo = content.Load<Texture2D> ("UI/logo");

			// The cursor is drawn at 30% size. Its origin moves the drawn hotspot to a point
			// inside the texture rather than its top-left corner.
			cursor.Scale = 0.3f;
			cursor.Origin = new Vector2 (20, 3);

			useMouse = true;

		}
		#endregion

		#region Draw

		public override void Draw(GameTime gameTime){


			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

			spriteBatch.Begin (
				SpriteSortMode.Deferred, 
				BlendState.AlphaBlend, 
				null, 
				null, 
				null,
				null,
				ScreenManager.camera.UITransformation()
			);

			spriteBatch.Draw (background,Vector2.Zero,Color.White*TransitionAlpha);
			spriteBatch.Draw (logo, new Vector2 (850, 75), Color.White * TransitionAlpha);

			spriteBatch.End ();


			// The base menu is drawn between the two batches, so the entries appear over the
			// background but under the cursor.
			base.Draw (gameTime);

			spriteBatch.Begin (
				SpriteSortMode.Deferred, 
				BlendState.AlphaBlend, 
				null, 
				null, 
				null,
				null,
				ScreenManager.camera.UITransformation()
			);

			cursor.Draw (spriteBatch, cursorPosition, Color.White * TransitionAlpha);

			spriteBatch.End ();
		
		}
		#endregion

		#region Handle Input
		/// <summary>
		/// Event handler for when the Play Game menu entry is selected.
		/// </summary>
		void playGameSelected(object sender, PlayerIndexEventArgs e)
		{
			// No ExitScreen call is needed here, because Load already tells every screen on the
			// manager, this one included, to transition off.
			LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, 
				new GameplayScreen(ScreenManager.camera)
			);
		}

		void howToPlaySelected(object sender, PlayerIndexEventArgs e){

			//need to exit current menu
			ExitScreen();

			// The same Sprite instance is handed over, so the instructions screen keeps this
			// menu's scale and origin settings.
			ScreenManager.AddScreen (new InstructionsScreen (cursor), null);
		}
			

		/// <summary>
		/// Event handler for when the Options menu entry is selected.
		/// </summary>
		void optionsSelected(object sender, PlayerIndexEventArgs e)
		{
			ExitScreen ();
			// Passing the already loaded textures lets the options screen draw the same backdrop
			// without loading them again.
			ScreenManager.AddScreen(new OptionsMenuScreen(cursor,background,logo), null);
		}

		/// <summary>
		/// When the user cancels the main menu, exit the game.
		/// </summary>
		protected override void OnCancel(PlayerIndex playerIndex)
		{
			ScreenManager.Game.Exit();
		}

		#endregion
	}
}
