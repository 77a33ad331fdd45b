using Microsoft.Xna.Framework;

namespace ZalsaVik.support
{
	/// <summary>
	/// The window's size and mode; Apply hands them to the graphics device.
	/// </summary>
	public class Configuration
	{
		public int screenWidth = 1280;
		public int screenHeight = 720;
		public bool isFullScreen = false;

		public void Apply (Game game, GraphicsDeviceManager graphics)
		{
			graphics.PreferredBackBufferWidth = screenWidth;
			graphics.PreferredBackBufferHeight = screenHeight;
			graphics.IsFullScreen = isFullScreen;
			graphics.ApplyChanges ();
		}
	}
}
