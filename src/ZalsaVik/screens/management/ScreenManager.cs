using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik.support;

namespace ZalsaVik.screens.management
{
	/// <summary>
	/// Holds the stack of screens, updates them from the top down (only the top active screen gets
	/// input, and a screen under a non-popup screen is covered), and draws them from the bottom up.
	/// It also owns what every screen shares: the sprite batch, the default font, the camera, the
	/// configuration and the graphics device manager.
	/// </summary>
	public class ScreenManager : DrawableGameComponent
	{
		List<GameScreen> screens = new List<GameScreen> ();
		List<GameScreen> screensToUpdate = new List<GameScreen> ();
		InputState input = new InputState ();

		SpriteBatch spriteBatch;
		SpriteFont defaultFont;
		Texture2D blankTexture;
		bool isInitialized;

		public Camera camera;
		public Configuration config;
		public GraphicsDeviceManager graphics;

		public ScreenManager (Game game, GraphicsDeviceManager graphics, Camera camera, Configuration config) : base (game)
		{
			this.graphics = graphics;
			this.camera = camera;
			this.config = config;
		}

		public SpriteBatch SpriteBatch
		{
			get { return spriteBatch; }
		}

		public SpriteFont DefaultFont
		{
			get { return defaultFont; }
		}

		public override void Initialize ()
		{
			base.Initialize ();
			isInitialized = true;
		}

		protected override void LoadContent ()
		{
			spriteBatch = new SpriteBatch (GraphicsDevice);
			defaultFont = Game.Content.Load<SpriteFont> ("fonts/DefaultFont");
			blankTexture = new Texture2D (GraphicsDevice, 1, 1);
			blankTexture.SetData (new[] { Color.White });

			foreach (GameScreen screen in screens)
				screen.LoadContent ();
		}

		protected override void UnloadContent ()
		{
			foreach (GameScreen screen in screens)
				screen.UnloadContent ();
		}

		public override void Update (GameTime gameTime)
		{
			input.Update ();

			screensToUpdate.Clear ();
			screensToUpdate.AddRange (screens);

			bool otherScreenHasFocus = false;
			bool coveredByOtherScreen = false;

			while (screensToUpdate.Count > 0) {
				GameScreen screen = screensToUpdate [screensToUpdate.Count - 1];
				screensToUpdate.RemoveAt (screensToUpdate.Count - 1);

				screen.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);

				if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active) {
					if (!otherScreenHasFocus) {
						screen.HandleInput (input);
						otherScreenHasFocus = true;
					}
					if (!screen.IsPopup)
						coveredByOtherScreen = true;
				}
			}
		}

		public override void Draw (GameTime gameTime)
		{
			foreach (GameScreen screen in screens) {
				if (screen.ScreenState == ScreenState.Hidden)
					continue;
				screen.Draw (gameTime);
			}
		}

		public void AddScreen (GameScreen screen, PlayerIndex? controllingPlayer)
		{
			screen.ControllingPlayer = controllingPlayer;
			screen.ScreenManager = this;
			screen.IsExiting = false;

			if (isInitialized)
				screen.LoadContent ();

			screens.Add (screen);
		}

		public void RemoveScreen (GameScreen screen)
		{
			if (isInitialized)
				screen.UnloadContent ();

			screens.Remove (screen);
			screensToUpdate.Remove (screen);
		}

		public GameScreen[] GetScreens ()
		{
			return screens.ToArray ();
		}

		/// <summary>
		/// Draws a black rectangle over the whole window; alpha 0 leaves it as it is.
		/// </summary>
		public void FadeBackBufferToBlack (float alpha)
		{
			Viewport viewport = GraphicsDevice.Viewport;
			spriteBatch.Begin ();
			spriteBatch.Draw (blankTexture, new Rectangle (0, 0, viewport.Width, viewport.Height), Color.Black * alpha);
			spriteBatch.End ();
		}
	}
}
