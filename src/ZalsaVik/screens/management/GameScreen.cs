using System;
using Microsoft.Xna.Framework;

namespace ZalsaVik.screens.management
{
	/// <summary>
	/// Where a screen is in its life: coming on, shown, going off, or hidden under another screen.
	/// </summary>
	public enum ScreenState
	{
		TransitionOn,
		Active,
		TransitionOff,
		Hidden,
	}

	/// <summary>
	/// One layer of the screen stack. It fades on when added and off when it exits or is covered
	/// by a screen that is not a popup; an exiting screen removes itself once faded off.
	/// </summary>
	public abstract class GameScreen
	{
		public bool IsPopup { get; protected set; }

		public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;

		public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;

		/// <summary>
		/// 0 when fully shown, 1 when fully off.
		/// </summary>
		public float TransitionPosition { get; protected set; } = 1;

		public float TransitionAlpha
		{
			get { return 1f - TransitionPosition; }
		}

		public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

		public bool IsExiting { get; protected internal set; }

		public ScreenManager ScreenManager { get; internal set; }

		public PlayerIndex? ControllingPlayer { get; internal set; }

		public virtual void LoadContent ()
		{
		}

		public virtual void UnloadContent ()
		{
		}

		public virtual void Update (GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			if (IsExiting) {
				ScreenState = ScreenState.TransitionOff;
				if (!UpdateTransition (gameTime, TransitionOffTime, 1))
					ScreenManager.RemoveScreen (this);
			} else if (coveredByOtherScreen) {
				ScreenState = UpdateTransition (gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
			} else {
				ScreenState = UpdateTransition (gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
			}
		}

		/// <summary>
		/// Moves TransitionPosition toward its end (direction 1 is off, -1 is on); false once there.
		/// </summary>
		bool UpdateTransition (GameTime gameTime, TimeSpan time, int direction)
		{
			float delta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
			TransitionPosition += delta * direction;
			if ((direction < 0 && TransitionPosition <= 0) || (direction > 0 && TransitionPosition >= 1)) {
				TransitionPosition = MathHelper.Clamp (TransitionPosition, 0, 1);
				return false;
			}
			return true;
		}

		public virtual void HandleInput (InputState input)
		{
		}

		public virtual void Draw (GameTime gameTime)
		{
		}

		/// <summary>
		/// Fades the screen off and then removes it; one with no off time goes at once.
		/// </summary>
		public void ExitScreen ()
		{
			if (TransitionOffTime == TimeSpan.Zero)
				ScreenManager.RemoveScreen (this);
			else
				IsExiting = true;
		}
	}
}
