/*
 * Shows a pause menu over a running gameplay screen, with three entries that each lead somewhere
 * else: resuming clears the gameplay screen's paused flag and closes this menu, the main menu
 * entry loads a fresh main menu through a loading screen, and exit ends the game. Drawing adds the
 * cursor sprite over the menu, faded along with it.
 */
using ZalsaVik.screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using ZalsaVik.support;

namespace Pipes.screens
{  
    // The pause menu comes up over the top of the game,
    // giving the player options to resume or quit.
    class PauseMenuScreen : MenuScreen
    {
        //Game screen
        GameplayScreen screen;

        //Cursor sprite
        Sprite cursor;

        public PauseMenuScreen(Camera camera, GameplayScreen screen, Sprite cursor) : base("Paused", new Vector2(960, 175), true)
        {
            this.cursor = cursor;


            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game", Color.White);
            MenuEntry mainMenuEntry = new MenuEntry("Main Menu", Color.White);
            MenuEntry exitGameMenuEntry = new MenuEntry("Exit", Color.White);

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            mainMenuEntry.Selected += MainMenuEntrySelected;
            exitGameMenuEntry.Selected += ExitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(mainMenuEntry);
            MenuEntries.Add(exitGameMenuEntry);

            // Kept only so that resuming can clear its paused flag.
            this.screen = screen;
        }

        // Event handler for when the Main Menu menu entry is selected.
        void MainMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager,false, null, new MainMenuScreen(ScreenManager.Game.Content));
        }

        // Event handler for when the Exit Game menu entry is selected.
        void ExitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        // Event handler for when the Resume Game menu entry is selected.
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The flag is cleared before closing so the game underneath runs again once this menu
            // is gone.
            screen.paused = false;
            ExitScreen();
        }

        // Draws the pause menu
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch sb = ScreenManager.SpriteBatch;
            // A separate batch with the camera's UI transformation, begun after base.Draw, keeps
            // the cursor on top of the menu.
            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ScreenManager.camera.UITransformation());
            // Scaling white by TransitionAlpha makes the cursor fade in and out with the menu.
            cursor.Draw(sb, cursorPosition, Color.White * TransitionAlpha);
            sb.End();
        }
    }
}
