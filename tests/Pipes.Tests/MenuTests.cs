/*
 * Clicks through the menus via GameHost. It checks the screens captured at start, the instructions
 * slides, the options entries against the graphics device and camera, and that Quit Game asks the
 * game to end. The first test reads StartScreens, which the host took once on the first frame, so
 * its result does not depend on test order. Every other test starts from ToMainMenu.
 */
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Pipes.screens;
using Xunit;
using ZalsaVik.screens;
using ZalsaVik.support;

namespace Pipes.Tests
{
	[Collection ("game")]
	public class MenuTests
	{
		readonly GameHost host;

		public MenuTests (GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Reads the screen's private menuEntries and returns their texts in list order.
		/// </summary>
		static string[] Entries (object screen)
		{
			return GameHost.Field<System.Collections.Generic.List<MenuEntry>> (screen, "menuEntries").Select (e => e.Text).ToArray ();
		}

		[Fact]
		public void StartShowsTheMainMenu ()
		{
			var screen = Assert.IsType<MainMenuScreen> (Assert.Single (host.StartScreens));
			Assert.Equal (new[] { "Play Game", "How To Play", "Options", "Quit Game" }, Entries (screen));
		}

		[Fact]
		public void HowToPlayCyclesTheSlidesAndReturns ()
		{
			host.ToMainMenu ();
			host.ClickEntry ("How To Play");
			var screen = Assert.IsType<InstructionsScreen> (host.Top ());
			Assert.Equal (0, GameHost.Field<int> (screen, "currentSlide"));
			host.ClickEntry ("Next");
			Assert.Equal (1, GameHost.Field<int> (screen, "currentSlide"));
			// There are two slides: Next on the second one wraps back to slide 0.
			host.ClickEntry ("Next");
			Assert.Equal (0, GameHost.Field<int> (screen, "currentSlide"));
			host.ClickEntry ("Main Menu");
			Assert.IsType<MainMenuScreen> (host.Top ());
		}

		[Fact]
		public void OptionsCycleTheResolutionToggleFullscreenAndReturn ()
		{
			host.ToMainMenu ();
			host.ClickEntry ("Options");
			var screen = Assert.IsType<OptionsMenuScreen> (host.Top ());
			// The sizes are listed in the order successive clicks step through them. After each
			// click, the entry text, the back buffer and the camera resolution must all agree.
			foreach (var size in new[] { (1680, 1050), (1920, 1080), (640, 360), (1280, 720) }) {
				host.ClickEntry ("Resolution");
				// Five frames pass before the device and camera are read.
				host.Frames (5);
				Assert.Equal ("Resolution: " + size.Item1 + " x " + size.Item2, GameHost.Field<MenuEntry> (screen, "res").Text);
				Assert.Equal (size, host.Do (g => (g.GraphicsDevice.PresentationParameters.BackBufferWidth, g.GraphicsDevice.PresentationParameters.BackBufferHeight)));
				Assert.Equal (new Microsoft.Xna.Framework.Vector2 (size.Item1, size.Item2), host.Do (g => g.ScreenManager.camera.resolution));
			}

			host.ClickEntry ("Fullscreen");
			Assert.Equal ("Fullscreen: ON", GameHost.Field<MenuEntry> (screen, "fullscreen").Text);
			Assert.True (host.Do (g => g.ScreenManager.graphics.IsFullScreen));
			// Xvfb cannot change its screen mode, so the full-screen window is not the size the
			// camera maps the mouse with: the way back is by keyboard, on the entry still selected.
			host.MoveTo (Microsoft.Xna.Framework.Vector2.Zero);
			host.Press ("Return");
			Assert.Equal ("Fullscreen: OFF", GameHost.Field<MenuEntry> (screen, "fullscreen").Text);
			Assert.False (host.Do (g => g.ScreenManager.graphics.IsFullScreen));

			host.ClickEntry ("Main Menu");
			Assert.IsType<MainMenuScreen> (host.Top ());
		}

		[Fact]
		public void QuitGameEndsTheGame ()
		{
			host.ToMainMenu ();
			// The host counts the Exit it withdraws, so one more than before the click means Quit
			// Game asked the game to end.
			int exits = host.ExitRequests;
			host.ClickEntry ("Quit Game");
			Assert.Equal (exits + 1, host.ExitRequests);
		}
	}
}
