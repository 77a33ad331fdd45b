/*
 * Runs one round of play. LoadContent starts muted looping music, builds a Grid with a table of
 * named sound effects, and loads the UI and cursor sprites. Each Update sets the music volume from
 * TransitionAlpha and advances the grid only while the screen is active, not paused and below full
 * pressure. Once pressure reaches 1, it stops the sounds and swaps itself for a GameOverScreen
 * carrying the score. HandleInput may open the pause menu and sets the paused flag. It then maps
 * the mouse into UI coordinates for the cursor and, unless paused, forwards input to the grid.
 * Draw renders the background, grid, UI and a mode-specific cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik.screens.management;
using ZalsaVik;
using ZalsaVik.screens;
using Pipes.field;
using Pipes.screens;
using ZalsaVik.support;
using Microsoft.Xna.Framework.Audio;

namespace ZalsaVik.screens
{
	public class GameplayScreen : GameScreen
	{
		Grid grid;
		Texture2D background;

		#region UserInterface

		/// <summary>
		/// UI sprites are looked up by string key in Draw and drawUI, so each key used there must
		/// be added in LoadContent or the lookup throws.
		/// </summary>
		Dictionary<string, Sprite> UISprites; 

		Camera camera;

		/// <summary>
		/// This is set in HandleInput and read in Draw, so the cursor is drawn where the last input
		/// pass saw the mouse.
		/// </summary>
		Vector2 cursorWorldPos;

		#endregion

		SoundEffect bgm;

		#region update and draw states

		SoundEffectInstance bgmPlayer;

		/// <summary>
		/// This is set to true when the pause menu opens, and that menu is handed this screen.
		/// While it is true, the grid neither updates nor takes input.
		/// </summary>
		public bool paused = false;

		#endregion

		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public GameplayScreen(Camera camera)
		{
			this.camera = camera;

			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		#endregion

		#region content loading

		/// <summary>
		/// Load graphics content for the game.
		/// </summary>
		public override void LoadContent()
		{
			//get content reference
			ContentManager content = ScreenManager.Game.Content;

			#region BGM 

			// Load sounds
			bgm = content.Load<SoundEffect>("sound/pipes");


			// Play the background music
			bgmPlayer = bgm.CreateInstance();
			bgmPlayer.IsLooped = true;
			// Volume starts at 0 because Update sets it to TransitionAlpha every frame, so the
			// music fades in over the 0.5 s transition instead of starting at full level.
			bgmPlayer.Volume = 0;
			bgmPlayer.Play();
			#endregion

			#region Sound Effects

			#region sfx
			// The grid receives these effects by key. Dictionary.Add throws if a key is added
			// twice.
			Dictionary<string, SoundEffect> sfx = new Dictionary<string, SoundEffect>();
			sfx.Add("rotateTile", content.Load<SoundEffect>("sound/RotateTile"));
			sfx.Add("pressure", content.Load<SoundEffect>("sound/Steam"));
			sfx.Add("pipeClear", content.Load<SoundEffect>("sound/PipeClear"));
			sfx.Add("keyGet", content.Load<SoundEffect>("sound/KeyGet"));
			sfx.Add("multPower", content.Load<SoundEffect>("sound/MultPower"));
			sfx.Add("slowDown", content.Load<SoundEffect>("sound/SlowDown"));
			sfx.Add("speedUp", content.Load<SoundEffect>("sound/SpeedUp"));
			sfx.Add("swap", content.Load<SoundEffect>("sound/Swap"));
			sfx.Add("tileLock", content.Load<SoundEffect>("sound/TileLock"));
			sfx.Add("useKey", content.Load<SoundEffect>("sound/UseKey"));
			#endregion

			#region Create Grid
			grid = new Grid(
				new TileGenerator(content),
				new Sprite(content.Load<Texture2D>("dev/particle"),
				           1,
				           0,
				           Vector2.Zero,
				           1,
				           1,
				           1),
				sfx,
				ScreenManager.DefaultFont
				);
			#endregion
			
			#endregion


			base.LoadContent();
			#region UI
			UISprites = new Dictionary<string, Sprite> ();

			background = content.Load<Texture2D> ("bg/BG_1080");

			UISprites.Add ("pb_bot", new Sprite (content.Load<Texture2D> ("UI/pressure_bar_bottom")));
			UISprites.Add ("p_bot", new Sprite (content.Load<Texture2D> ("UI/pressure_bottom")));
			UISprites.Add ("p_needle", new Sprite (content.Load<Texture2D> ("UI/pressure_needle")));
			// Centring the origin makes Rotation spin the needle about its middle. With integer
			// halves, a 41×100 texture gets origin (20, 50).
			UISprites ["p_needle"].Origin = new Vector2 (UISprites ["p_needle"].Width / 2, UISprites ["p_needle"].Height / 2);
			UISprites.Add ("p_top", new Sprite (content.Load<Texture2D> ("UI/pressure_top")));
			UISprites.Add ("pb_anim", new Sprite (content.Load<Texture2D> ("UI/pressure_bar_ani"), 60, 0, Vector2.Zero, 0, 1, 1, 12));

			UISprites.Add("cursor", new Sprite(content.Load<Texture2D>("UI/Cursor")));
			UISprites.Add("cursorKey", new Sprite(content.Load<Texture2D>("UI/Cursor_key")));
			UISprites.Add("cursorSwap", new Sprite(content.Load<Texture2D>("UI/Cursor_swap")));
			UISprites.Add("overlay", new Sprite(content.Load<Texture2D>("UI/UIOverlay")));

			UISprites ["cursor"].Scale = 0.3f;
			UISprites ["cursor"].Origin = new Vector2 (20, 3);
			UISprites ["cursorKey"].Scale = 0.3f;
			// Each cursor variant has its own origin so its hotspot lands on the mouse point
			// despite different texture layouts.
			UISprites ["cursorKey"].Origin = new Vector2 (30, 30);
			UISprites ["cursorSwap"].Scale = 0.3f;
			UISprites ["cursorSwap"].Origin = new Vector2 (300, 270);
			#endregion





		}

		#endregion

		#region update

		/// <summary>
		/// Updates the state of the game. This method checks the GameScreen.IsActive
		/// property, so the game will stop updating when the pause menu is active,
		/// or if you tab away to a different application.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// Volume follows the transition: 0 when fully off, 1 when fully on, and it fades out
			// again when the screen exits.
			bgmPlayer.Volume = TransitionAlpha;

			//Active if not paused and game not finished (can be modified here if desired)
			if (ScreenState == ScreenState.Active) {

				//if game not paused will continue to invoke grid update
				if (!paused){
					// The grid is not advanced once pressure reaches 1, so the round's final state
					// stays fixed for the game-over check below.
					if (grid.Pressure < 1f) {
						grid.Update(gameTime);
					}
				}

				//if pressure is full the game turns to the gameover screen
				if (grid.Pressure >= 1) {
					grid.stopPressureSfx ();
					bgmPlayer.Stop();
					ScreenManager.AddScreen (new GameOverScreen (camera,grid.Score), null);
					ExitScreen ();

				}

			}



			base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		#endregion

		#region Draw

		public override void Draw(GameTime gameTime)
		{
			
			//clear screen
			ScreenManager.GraphicsDevice.Clear (ClearOptions.Target | ClearOptions.Stencil, Color.Transparent, 0, 0);

			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

			spriteBatch.Begin (
				SpriteSortMode.Deferred, 
				BlendState.AlphaBlend, 
				null, 
				null, 
				null,
				null,
				camera.UITransformation()
			);

			// The background is drawn at full opacity; the transition fade is done afterwards by
			// FadeBackBufferToBlack over the whole frame.
			spriteBatch.Draw (background,Vector2.Zero,Color.White);

			grid.Draw (spriteBatch);

			drawUI (spriteBatch);

			//config mouse cursor images depends on current mode

			if (grid.Mode == MODE.NORMAL) {
				// Any mode other than these three draws no cursor.
				UISprites ["cursor"].Draw (spriteBatch, cursorWorldPos, Color.White * TransitionAlpha);
			} else if (grid.Mode == MODE.REMOVE_LOCK) {
				UISprites ["cursorKey"].Draw (spriteBatch, cursorWorldPos, Color.White * TransitionAlpha);
			} else if (grid.Mode == MODE.SWITCH) {
				UISprites ["cursorSwap"].Draw (spriteBatch, cursorWorldPos, Color.White * TransitionAlpha);
			}
			
			spriteBatch.End ();

			// If the game is transitioning on or off, fade it out to black.
			ScreenManager.FadeBackBufferToBlack (1 - TransitionAlpha);

			base.Draw (gameTime);
		}
		#endregion
			
		#region UI Draw

		/// <summary>
		/// Draws the UI layer, which includes all the current game status and information.
		/// </summary>
		/// <param name="sb">Sb.</param>
		void drawUI(SpriteBatch sb){

			UISprites ["overlay"].Draw (sb, Vector2.Zero, Color.White);

			Color bgFontColor = new Color (233, 233, 233);

			string levelText = string.Format ("{0:d}", grid.Level);

			string keyText = string.Format ("{0:d}", grid.playerKeys);
			string switchText = string.Format ("{0:d}", grid.Switches);

			string multipText = string.Format ("x{0:d}", grid.Multiplier);
			


			#region top left displays
			string scoreText = string.Format ("{0:d}", grid.Score);
			string nextLevelText = string.Format ("{0:d}", grid.ToNextLevel);
			#endregion

			sb.DrawString
			(ScreenManager.DefaultFont, levelText, 
				new Vector2 (1070, 60), 
				bgFontColor);

			// Using the measured text size as origin puts the text's bottom-right corner at the
			// position, so the key count is right-aligned and grows leftwards.
			sb.DrawString
			(ScreenManager.DefaultFont, keyText,
					new Vector2 (1468, 139), 
				bgFontColor, 
					0, ScreenManager.DefaultFont.MeasureString (keyText), 
					.9f, SpriteEffects.None, 1);

			sb.DrawString
			(ScreenManager.DefaultFont, switchText,
				new Vector2 (1645, 139), 
					bgFontColor, 
				0, ScreenManager.DefaultFont.MeasureString (switchText), 
				.9f, SpriteEffects.None, 1);

			// A zero origin left-aligns the multiplier at its position, unlike the right-aligned
			// counters.
			sb.DrawString
			(ScreenManager.DefaultFont, multipText,
				new Vector2 (1230, 54), 
				bgFontColor, 
				0, Vector2.Zero, 1.1f, SpriteEffects.None, 1);

			sb.DrawString
			(ScreenManager.DefaultFont, scoreText,
				new Vector2 (870, 210), 
				bgFontColor, 
				0, ScreenManager.DefaultFont.MeasureString (scoreText), 
				1f, SpriteEffects.None, 1);

			sb.DrawString
			(ScreenManager.DefaultFont, nextLevelText,
				new Vector2 (870, 280), 
				bgFontColor, 
				0, ScreenManager.DefaultFont.MeasureString (nextLevelText), 
				1f, SpriteEffects.None, 1);
				

			// The cast truncates: a SpeedBonus of 1.257 shows "Flow: 125%", and 0.999 shows 99%.
			string speedText = String.Format ("Flow: {0:d}%" , (int)(grid.SpeedBonus*100));


			sb.DrawString
			(ScreenManager.DefaultFont, speedText,
					new Vector2 (715, 940), 
					bgFontColor, 
					0, Vector2.Zero, 
					.5f, SpriteEffects.None, 1);


			//calculate needle spin rotation
			int numAnimationSprite = (int)((grid.Pressure)*56);
			// The needle sweeps 270° from -3π/4 at empty to 3π/4 at full; pressure 0.5 gives
			// rotation 0. The bar frame is pressure × 56, truncated, so 0.5 selects frame 28.
			UISprites ["p_needle"].Rotation = MathHelper.Lerp (-(float)Math.PI * 3 / 4, (float)Math.PI * 3 / 4, grid.Pressure);
			//draw pressure gage layers, from bottom up
			Vector2 uiAnchor = new Vector2 (690, 738);

			// The gauge layers are drawn from bottom to top, with p_top last so it covers the
			// needle and bar.
			UISprites ["p_bot"].Draw (sb, uiAnchor);
			// The origin is added back because Draw places the origin point at the given position;
			// subtracting (0, -5) shifts the needle 5 pixels down.
			UISprites ["p_needle"].Draw (sb, uiAnchor + UISprites ["p_needle"].Origin - new Vector2(0,-5));
			// The bar is raised by its own height, less 10, so it sits above the gauge anchor. The
			// animated fill below uses the same height but sits 10 pixels further right.
			UISprites ["pb_bot"].Draw (sb,  uiAnchor + new Vector2 (70, -UISprites ["pb_bot"].Height + 10));
			UISprites ["pb_anim"].DrawFrame (sb, numAnimationSprite, uiAnchor + new Vector2 (80, -UISprites ["pb_bot"].Height + 10), Color.White,SpriteEffects.None);
			UISprites ["p_top"].Draw (sb, uiAnchor);
		}
		#endregion


		#region HandleInput

		/// <summary>
		/// Unlike the Update method, this will only be called when the gameplay screen is active.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			// The pause check runs before grid input, and paused is set before the next check, so
			// the grid gets no input on the frame the pause menu opens.
			if (input.IsPauseGame(null)){
				paused = true;
				ScreenManager.AddScreen (new PauseMenuScreen (ScreenManager.camera,this,UISprites["cursor"]), null);
			}

			Vector2 mousePos = input.MousePosition;

			// The mouse is mapped through the same UI transform used when drawing, so the cursor
			// and grid see matching coordinates.
			cursorWorldPos = camera.screenToWorldUI (mousePos);
			if (!paused) {
				grid.HandleInput (input,camera);
			}



			base.HandleInput (input);
		}
		#endregion
	}
}
