using Microsoft.Xna.Framework;
using ZalsaVik.screens.management;
using ZalsaVik.support;
using Pipes.screens;

namespace Pipes
{
	/// <summary>
	/// The game: it owns the graphics device manager, the window configuration, the camera that maps
	/// the 1920x1080 drawing space onto the window, and the screen manager, which starts on the main
	/// menu.
	/// </summary>
	public class Pipes : Game
	{
		GraphicsDeviceManager graphics;
		Configuration config;
		Camera camera;
		ScreenManager screenManager;

		public Pipes ()
		{
			graphics = new GraphicsDeviceManager (this);
			Content.RootDirectory = "Content";
			Window.Title = "Pipes";

			config = new Configuration ();
			graphics.PreferredBackBufferWidth = config.screenWidth;
			graphics.PreferredBackBufferHeight = config.screenHeight;
			graphics.IsFullScreen = config.isFullScreen;

			camera = new Camera (new Vector2 (config.screenWidth, config.screenHeight));
			screenManager = new ScreenManager (this, graphics, camera, config);
			Components.Add (screenManager);
		}

		public ScreenManager ScreenManager
		{
			get { return screenManager; }
		}

		protected override void Initialize ()
		{
			base.Initialize ();
			screenManager.AddScreen (new MainMenuScreen (Content), null);
		}

		protected override void Draw (GameTime gameTime)
		{
			GraphicsDevice.Clear (Color.Black);
			base.Draw (gameTime);
		}
	}
}
