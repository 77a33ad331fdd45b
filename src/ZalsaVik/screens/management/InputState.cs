/*
 * Update must run once per frame, before any query, so that each edge test compares two
 * consecutive frames. The menu queries map keys to actions: Enter selects, Escape cancels and also
 * pauses, and Up and Down move. The out player index is the controlling player passed in, or
 * PlayerIndex.One when none is given.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ZalsaVik.screens.management
{
	/// <summary>
	/// The keyboard and mouse as they are this frame and were the frame before, so a press or a
	/// click counts once, on the frame it starts.
	/// </summary>
	public class InputState
	{
		public KeyboardState CurrentKeyboardState;
		public KeyboardState LastKeyboardState;
		public MouseState CurrentMouseState;
		public MouseState LastMouseState;

		public void Update ()
		{
			// The current states become the last ones before new states are read; in the reverse
			// order both would hold the same state and no press or click would ever register.
			LastKeyboardState = CurrentKeyboardState;
			LastMouseState = CurrentMouseState;
			CurrentKeyboardState = Keyboard.GetState ();
			CurrentMouseState = Mouse.GetState ();
		}

		/// <summary>
		/// The mouse in window pixels.
		/// </summary>
		public Vector2 MousePosition
		{
			get { return new Vector2 (CurrentMouseState.X, CurrentMouseState.Y); }
		}

		/// <summary>
		/// Unlike IsNewKeyPress, this is true on every frame the key is held.
		/// </summary>
		public bool IsKeyDown (Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
		{
			playerIndex = controllingPlayer ?? PlayerIndex.One;
			return CurrentKeyboardState.IsKeyDown (key);
		}

		public bool IsNewKeyPress (Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
		{
			playerIndex = controllingPlayer ?? PlayerIndex.One;
			// A key held for three frames gives true on the first frame only, when the last state
			// still had it up.
			return CurrentKeyboardState.IsKeyDown (key) && LastKeyboardState.IsKeyUp (key);
		}

		public bool IsLeftMouseClick ()
		{
			// A click counts on the frame the button goes down, not when it is released.
			return CurrentMouseState.LeftButton == ButtonState.Pressed && LastMouseState.LeftButton == ButtonState.Released;
		}

		public bool IsRightMouseClick ()
		{
			return CurrentMouseState.RightButton == ButtonState.Pressed && LastMouseState.RightButton == ButtonState.Released;
		}

		public bool IsMenuSelect (PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
		{
			return IsNewKeyPress (Keys.Enter, controllingPlayer, out playerIndex);
		}

		public bool IsMenuCancel (PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
		{
			return IsNewKeyPress (Keys.Escape, controllingPlayer, out playerIndex);
		}

		public bool IsMenuUp (PlayerIndex? controllingPlayer)
		{
			PlayerIndex playerIndex;
			return IsNewKeyPress (Keys.Up, controllingPlayer, out playerIndex);
		}

		public bool IsMenuDown (PlayerIndex? controllingPlayer)
		{
			PlayerIndex playerIndex;
			return IsNewKeyPress (Keys.Down, controllingPlayer, out playerIndex);
		}

		/// <summary>
		/// Escape is also the cancel key, so this and IsMenuCancel are true on the same frame.
		/// </summary>
		public bool IsPauseGame (PlayerIndex? controllingPlayer)
		{
			PlayerIndex playerIndex;
			return IsNewKeyPress (Keys.Escape, controllingPlayer, out playerIndex);
		}
	}
}
