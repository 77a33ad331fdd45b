using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Xunit;
using ZalsaVik.screens;
using ZalsaVik.screens.management;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pipes.Tests
{
	[CollectionDefinition ("game")]
	public class GameCollection : ICollectionFixture<GameHost>
	{
	}

	/// <summary>
	/// Runs the real game on one thread for all the tests. The tests hand it work to do between
	/// frames and drive it as a player does, by X events (xdotool) on its window. When the game
	/// asks to end (Game.Exit), the request is counted and withdrawn, so the next test finds the
	/// game still running.
	/// </summary>
	public sealed class GameHost : IDisposable
	{
		class TestGame : global::Pipes.Pipes
		{
			readonly GameHost host;

			public TestGame (GameHost host)
			{
				this.host = host;
			}

			protected override void Update (GameTime gameTime)
			{
				base.Update (gameTime);
				host.current = this;
				if (!host.stopping && (bool)shouldExit.GetValue (this)) {
					shouldExit.SetValue (this, false);
					suppressDraw.SetValue (this, false);
					host.exitRequests++;
				}
				Action work;
				while (host.pending.TryDequeue (out work))
					work ();
			}
		}

		static readonly FieldInfo shouldExit = typeof (Game).GetField ("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
		static readonly FieldInfo suppressDraw = typeof (Game).GetField ("_suppressDraw", BindingFlags.NonPublic | BindingFlags.Instance);
		readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action> ();
		volatile TestGame current;
		volatile bool stopping;
		volatile int exitRequests;

		public GameHost ()
		{
			new Thread (() => {
				using (TestGame game = new TestGame (this))
					game.Run ();
			}) { IsBackground = true }.Start ();
			StartScreens = Do (g => g.ScreenManager.GetScreens ());
		}

		/// <summary>
		/// The screens the game showed on its first frame.
		/// </summary>
		public GameScreen[] StartScreens { get; private set; }

		public int ExitRequests
		{
			get { return exitRequests; }
		}

		/// <summary>
		/// Runs f on the game thread after the next update and returns what it gives.
		/// </summary>
		public T Do<T> (Func<global::Pipes.Pipes, T> f)
		{
			var result = new TaskCompletionSource<T> ();
			pending.Enqueue (() => {
				try {
					result.SetResult (f (current));
				} catch (Exception e) {
					result.SetException (e);
				}
			});
			Assert.True (result.Task.Wait (TimeSpan.FromSeconds (60)), "the game did not run a frame");
			return result.Task.Result;
		}

		public void Do (Action<global::Pipes.Pipes> f)
		{
			Do (g => {
				f (g);
				return 0;
			});
		}

		public void Frames (int n)
		{
			for (int i = 0; i < n; i++)
				Do (g => 0);
		}

		public void WaitFor (Func<global::Pipes.Pipes, bool> condition, string what, double seconds = 10)
		{
			Stopwatch watch = Stopwatch.StartNew ();
			while (!Do (condition)) {
				Assert.True (watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
			}
		}

		public GameScreen Top ()
		{
			return Do (g => g.ScreenManager.GetScreens ().Last ());
		}

		/// <summary>
		/// Leaves the game on a fresh main menu, as at the start.
		/// </summary>
		public void ToMainMenu ()
		{
			Do (g => {
				foreach (GameScreen screen in g.ScreenManager.GetScreens ())
					g.ScreenManager.RemoveScreen (screen);
				g.ScreenManager.AddScreen (new global::Pipes.screens.MainMenuScreen (g.Content), null);
			});
			Frames (2);
		}

		static void Xdotool (string args)
		{
			using (Process p = Process.Start ("xdotool", args))
				p.WaitForExit ();
		}

		/// <summary>
		/// Moves the mouse to a point of the game's 1920x1080 drawing space.
		/// </summary>
		public void MoveTo (Vector2 ui)
		{
			Rectangle window = Do (g => g.Window.ClientBounds);
			int x = window.X + (int)(ui.X * window.Width / 1920);
			int y = window.Y + (int)(ui.Y * window.Height / 1080);
			Xdotool (string.Format ("mousemove {0} {1}", x, y));
			Frames (3);
		}

		public void Click (Vector2 ui, int button = 1)
		{
			MoveTo (ui);
			Xdotool ("mousedown " + button);
			Frames (3);
			Xdotool ("mouseup " + button);
			Frames (3);
		}

		public void KeyDown (string key)
		{
			Xdotool ("keydown " + key);
			Frames (3);
		}

		public void KeyUp (string key)
		{
			Xdotool ("keyup " + key);
			Frames (3);
		}

		public void Press (string key)
		{
			KeyDown (key);
			KeyUp (key);
		}

		/// <summary>
		/// Clicks the menu entry with this text on the top screen.
		/// </summary>
		public void ClickEntry (string text)
		{
			Rectangle bounds = Do (g => {
				GameScreen top = g.ScreenManager.GetScreens ().Last ();
				var entries = Field<System.Collections.Generic.List<MenuEntry>> (top, "menuEntries");
				int i = entries.FindIndex (e => e.Text.StartsWith (text));
				Assert.True (i >= 0, "no entry " + text + " on " + top.GetType ().Name);
				return (Rectangle)typeof (MenuScreen).GetMethod ("EntryBounds", BindingFlags.NonPublic | BindingFlags.Instance).Invoke (top, new object[] { i });
			});
			Click (bounds.Center.ToVector2 ());
		}

		static FieldInfo FindField (object obj, string name)
		{
			for (Type t = obj.GetType (); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField (name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (f != null)
					return f;
			}
			throw new MissingFieldException (obj.GetType ().Name, name);
		}

		public static T Field<T> (object obj, string name)
		{
			return (T)FindField (obj, name).GetValue (obj);
		}

		public static void SetField (object obj, string name, object value)
		{
			FindField (obj, name).SetValue (obj, value);
		}

		public void Dispose ()
		{
			stopping = true;
			Do (g => g.Exit ());
		}
	}
}
