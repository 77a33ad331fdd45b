using System;
using Microsoft.Xna.Framework;

namespace ZalsaVik.support
{
	/// <summary>
	/// Counts game time once started and calls back once when its time is up; then it is stopped.
	/// </summary>
	public class Timer
	{
		TimeSpan time;
		TimeSpan elapsed;
		Action callback;
		bool running;
		bool stopped;

		public Timer (TimeSpan time, Action callback)
		{
			this.time = time;
			this.callback = callback;
		}

		public void Start ()
		{
			elapsed = TimeSpan.Zero;
			running = true;
			stopped = false;
		}

		public void update (GameTime t)
		{
			if (!running)
				return;
			elapsed += t.ElapsedGameTime;
			if (elapsed >= time) {
				running = false;
				stopped = true;
				Fire ();
			}
		}

		protected virtual void Fire ()
		{
			callback ();
		}

		public bool Stopped ()
		{
			return stopped;
		}
	}

	/// <summary>
	/// A timer that hands its number to its callback.
	/// </summary>
	public class IntTimer : Timer
	{
		Action<int> callback;
		int value;

		public IntTimer (TimeSpan time, Action<int> callback, int value) : base (time, null)
		{
			this.callback = callback;
			this.value = value;
		}

		protected override void Fire ()
		{
			callback (value);
		}
	}
}
