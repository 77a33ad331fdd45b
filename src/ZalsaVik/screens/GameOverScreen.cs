/*
 * Game-over menu that shows the final score over a background texture and offers two entries.
 * "Play Again" loads a new GameplayScreen through LoadingScreen, and "Main Menu" loads the main
 * menu screen. LoadContent must run before Draw, because it creates the cursor sprite that Draw
 * uses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik.support;
using ZalsaVik.screens.management;

namespace ZalsaVik.screens
{
    // MENU SCREEN - has menu items and can be shown

	class GameOverScreen : MenuScreen
    {
        Camera camera;
        public bool paused;
        int score;
        private Sprite cursor;

        public GameOverScreen(Camera camera, int score) : base(String.Empty, new Vector2(300, 700), true)
        {
            this.camera = camera;
            // Marks this screen as not a popup.
            IsPopup = false;
			this.score = score;

            MenuEntry gameMenuEntry = new MenuEntry("Play Again", Color.White);
			MenuEntry mainMenuEntry = new MenuEntry("Main Menu", Color.White);

            gameMenuEntry.Selected += playAgainSelected;
			mainMenuEntry.Selected += mainMenuSelected;

            // Entries appear in MenuEntries in the order they are added here.
            MenuEntries.Add(gameMenuEntry);
			MenuEntries.Add(mainMenuEntry);
        }

        private void playAgainSelected(object sender, PlayerIndexEventArgs e)
        {
			// Both handlers pass the selecting player's index on to LoadingScreen.
			LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, 
				new GameplayScreen(ScreenManager.camera));
        }


		private void mainMenuSelected(object sender, PlayerIndexEventArgs e)
		{
			LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, 
				new Pipes.screens.MainMenuScreen(ScreenManager.Game.Content));
		}


        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
			// Assigned to menuTexture before base.LoadContent runs.
			menuTexture = content.Load<Texture2D>("UI/Game_Over_black");

            cursor = new Sprite(content.Load<Texture2D>("UI/Cursor"), 1, 0);
            cursor.Scale = 0.3f;
            cursor.Origin = new Vector2(20, 3);

            base.LoadContent();
        }
		public override void Update(GameTime gameTime,
                                                       bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            
        }
		

        public override void Draw(GameTime gameTime)
        {
            // The base menu draws first; the separate batch below then draws the score and cursor
            // on top, using the camera's UI transform.
            base.Draw(gameTime);

            // Batch up our draws for better performance
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null,
				null, null, ScreenManager.camera.UITransformation());

            // Draw the score.
            spriteBatch.DrawString(ScreenManager.DefaultFont, "Score: " + String.Format("{0:d}", score), 
				new Vector2(250, 450), Color.White * TransitionAlpha);
            // cursor is null until LoadContent runs, so this call fails if Draw comes first.
            cursor.Draw(spriteBatch, cursorPosition);
			
			// End the batch
            spriteBatch.End();
        }
    }
}
