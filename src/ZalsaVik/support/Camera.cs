using Microsoft.Xna.Framework;

namespace ZalsaVik.support
{
	/// <summary>
	/// The screens draw in a 1920x1080 space; the camera scales it to the window's resolution and
	/// maps window pixels (the mouse) back into it.
	/// </summary>
	public class Camera
	{
		public static readonly Vector2 UISize = new Vector2 (1920, 1080);

		public Vector2 resolution;

		public Camera (Vector2 resolution)
		{
			this.resolution = resolution;
		}

		public Matrix UITransformation ()
		{
			return Matrix.CreateScale (resolution.X / UISize.X, resolution.Y / UISize.Y, 1);
		}

		public Vector2 screenToWorldUI (Vector2 screenPosition)
		{
			return screenPosition * UISize / resolution;
		}
	}
}
