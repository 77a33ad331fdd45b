using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ZalsaVik.screens;
using ZalsaVik.screens.management;
using System.Collections.Generic;
using ZalsaVik.support;

namespace Pipes.screens
{
	/// <summary>
	/// The instructions screen shows a set of slides explaining how to play,
	/// and lets the user cycle through them or return to the main menu.
	/// </summary>
	internal class InstructionsScreen : MenuScreen
	{
		private Sprite cursor;

		private Color fontColor = new Color (233, 233, 233);

		private List<Texture2D> slides;
		int currentSlide;

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public InstructionsScreen(Sprite cursor) : base(string.Empty, new Vector2(1350, 850), true) //leave title blank
		{
			//pass in as reference
			this.cursor = cursor;

			var spriteColor = Color.White;

			MenuEntry next = new MenuEntry("Next",spriteColor);
			MenuEntry done = new MenuEntry("Main Menu",spriteColor);


			done.Selected += OnCancel;
			next.Selected += cycleSlides;


			MenuEntries.Add(next);
			MenuEntries.Add(done);


			slides = new List<Texture2D> ();

		}
		public override void LoadContent(){

			//import bg slides
			ContentManager content = ScreenManager.Game.Content;
			slides.Add (content.Load<Texture2D> ("UI/Instructions1"));
			slides.Add (content.Load<Texture2D> ("UI/Instructions2"));

			base.LoadContent ();
		}

		#endregion

		#region Handle Input
		protected override void OnCancel(PlayerIndex playerIndex)
		{
			ExitScreen();
			ScreenManager.AddScreen(new MainMenuScreen(ScreenManager.Game.Content), null);
		}

		/// <summary>
		/// Cycle through the existing set of images.
		/// </summary>
		void cycleSlides(object sender, PlayerIndexEventArgs e){
			currentSlide++;
			if (currentSlide>=slides.Count) {
				currentSlide = 0;
			}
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

			spriteBatch.Draw (slides[currentSlide],Vector2.Zero,Color.White*TransitionAlpha);

			spriteBatch.End ();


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
	}
}
