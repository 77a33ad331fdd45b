/*
 * Plays the game end to end through the shared GameHost. Each test returns to a fresh main menu,
 * clicks Play Game and waits for the board, then plants known straight tiles in the grid's tile
 * array on the game thread. After that it acts with real X mouse and key events and reads the
 * grid's state back once the host has run its frames. All tests share one running game, so each
 * one sets its own start rather than relying on what an earlier test left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Pipes.field;
using Pipes.screens;
using Xunit;
using ZalsaVik.screens;
using ZalsaVik.screens.management;
using ZalsaVik.support;

namespace Pipes.Tests
{
	/// <summary>
	/// The jobs of play, driven by mouse and keyboard through the running game.
	/// </summary>
	[Collection ("game")]
	public class GameplayTests
	{
		readonly GameHost host;

		public GameplayTests (GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Checking Active as well as the type keeps the test's clicks from reaching a
		/// GameplayScreen that is on top but still transitioning on.
		/// </summary>
		GameplayScreen StartGame ()
		{
			host.ToMainMenu ();
			host.ClickEntry ("Play Game");
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () is GameplayScreen top && top.ScreenState == ScreenState.Active, "the board");
			return (GameplayScreen)host.Top ();
		}

		/// <summary>
		/// Both helpers read private fields by reflection. The tile array comes back as the grid's
		/// own array, not a copy, so writing into it changes the live board.
		/// </summary>
		static Grid GridOf (GameScreen screen)
		{
			return GameHost.Field<Grid> (screen, "grid");
		}

		static Tile[] Tiles (Grid grid)
		{
			return GameHost.Field<Tile[]> (grid, "tiles");
		}

		/// <summary>
		/// Puts a new horizontal straight tile at index i, with a power-up if one is given, filling
		/// from the start if asked (in the same frame, so the flow never stops between).
		/// </summary>
		Tile PutTile (Grid grid, int i, PowerUpType power = PowerUpType.NONE, bool filling = false)
		{
			// Runs inside Do, so the tile is made and placed on the game thread between updates.
			// With filling set, it starts filling in that same call.
			return host.Do (g => {
				// Angle 0 gives the horizontal straight, open LEFT and RIGHT.
				Tile tile = new TileGenerator (g.Content).getStraightTile (0);
				if (power != PowerUpType.NONE) {
					tile.PowerUpSprite = new Sprite (g.Content.Load<Texture2D> ("PUIcons/Key"));
					tile.givePowerUp (power);
				}
				Tiles (grid) [i] = tile;
				if (filling)
					tile.startFilling ();
				return tile;
			});
		}

		[Fact]
		public void PlayGameShowsTheBoardWithTheFlowStarted ()
		{
			// Index 36 on this 8x8 board of 64 tiles is getTile(4,4), since 4 * 8 + 4 = 36. The
			// single screen shows the main menu was removed, not just covered.
			Grid grid = GridOf (StartGame ());
			Assert.Single (host.Do (g => g.ScreenManager.GetScreens ()));
			Assert.Equal (64, Tiles (grid).Length);
			Tile start = grid.getTile (4, 4);
			Assert.True (start.Filling || start.isFull);
			Assert.Equal ((1, 5, 250), (grid.Level, grid.Switches, grid.ToNextLevel));
		}

		[Fact]
		public void ClicksTurnATile ()
		{
			Grid grid = GridOf (StartGame ());
			Tile tile = PutTile (grid, 0);
			// xdotool button 1 is the left button and 3 the right one. Left turns the horizontal
			// straight upright, and right turns it back.
			host.Click (grid.tileScreenPos (0), 1);
			Assert.Equal (new[] { Sides.TOP, Sides.BOTTOM }, tile.OpenSides);
			host.Click (grid.tileScreenPos (0), 3);
			Assert.Equal (new[] { Sides.LEFT, Sides.RIGHT }, tile.OpenSides);
		}

		[Fact]
		public void FlowSpreadsScoresAndTheFullTileIsReplaced ()
		{
			// 37 and 38 are the next two indices to the right of 36, all horizontal, so the flow
			// runs from 36 into 37. 36 is placed last so its neighbours exist when it starts
			// filling.
			Grid grid = GridOf (StartGame ());
			PutTile (grid, 37);
			PutTile (grid, 38);
			Tile start = PutTile (grid, 36, filling: true);

			host.WaitFor (g => Tiles (grid) [37].Filling, "the flow to enter the next tile");
			Assert.True (grid.Score > 0);
			// The full tile gets a hidden replacement while its particles play, and only later is
			// that tile shown. This wait is allowed 15 s instead of the default 10.
			host.WaitFor (g => Tiles (grid) [36] != start, "the full tile to be replaced", 15);
			Assert.True (host.Do (g => Tiles (grid) [36].Hidden));
			Assert.NotEmpty (host.Do (g => GameHost.Field<Dictionary<int, ZalsaVik.support.particles.Emitter>> (grid, "particleEmitters")));
			host.WaitFor (g => !Tiles (grid) [36].Hidden, "the new tile to appear");
		}

		[Fact]
		public void APowerUpFiresWhenItsTileFills ()
		{
			Grid grid = GridOf (StartGame ());
			// A KEY power-up on the filling start tile pays one key when the tile fills and is
			// then gone from the tile.
			Tile start = PutTile (grid, 36, PowerUpType.KEY, true);
			host.WaitFor (g => grid.playerKeys == 1, "the key");
			Assert.False (start.hasPowerUp ());
		}

		[Fact]
		public void SpaceAndTwoClicksSwapTiles ()
		{
			Grid grid = GridOf (StartGame ());
			Tile first = PutTile (grid, 0);
			Tile second = PutTile (grid, 1);
			// With space held, the two clicks swap tiles 0 and 1 in the array and spend one of the
			// 5 starting switches, leaving 4.
			host.KeyDown ("space");
			host.Click (grid.tileScreenPos (0));
			host.Click (grid.tileScreenPos (1));
			host.KeyUp ("space");
			Assert.Same (second, Tiles (grid) [0]);
			Assert.Same (first, Tiles (grid) [1]);
			Assert.Equal (4, grid.Switches);
		}

		[Fact]
		public void ShiftAndAClickWithAKeyUnlocks ()
		{
			Grid grid = GridOf (StartGame ());
			Tile locked = PutTile (grid, 0, PowerUpType.LOCK);
			// The private keys field is what playerKeys reads. It is set on the game thread so the
			// Shift+click has a key to spend on the lock.
			host.Do (g => GameHost.SetField (grid, "keys", 1));
			host.KeyDown ("Shift_L");
			host.Click (grid.tileScreenPos (0));
			host.KeyUp ("Shift_L");
			Assert.Equal (PowerUpType.NONE, locked.Power);
			Assert.Equal (0, grid.playerKeys);
		}

		[Fact]
		public void EscapePausesAndEachPauseEntryWorks ()
		{
			GameplayScreen game = StartGame ();
			host.Press ("Escape");
			Assert.IsType<PauseMenuScreen> (host.Top ());
			Assert.True (game.paused);
			// Resume clears paused at once, but the pause screen leaves over later frames, hence
			// the wait.
			host.ClickEntry ("Resume Game");
			Assert.False (game.paused);
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () == game, "the pause menu to close");

			host.Press ("Escape");
			host.ClickEntry ("Main Menu");
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () is MainMenuScreen, "the main menu");

			StartGame ();
			host.Press ("Escape");
			// The host withdraws each Game.Exit and counts it, so the check compares against the
			// count taken just before the click.
			int exits = host.ExitRequests;
			host.ClickEntry ("Exit");
			Assert.Equal (exits + 1, host.ExitRequests);
		}

		[Fact]
		public void FullPressureShowsGameOverWithTheScore ()
		{
			Grid grid = GridOf (StartGame ());
			host.Do (g => GameHost.SetField (grid, "score", 120));
			// Full pressure ends the game, and GameOverScreen carries the score that was set, 120.
			host.Do (g => GameHost.SetField (grid, "pressure", 1f));
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () is GameOverScreen, "game over");
			GameScreen over = host.Top ();
			Assert.Equal (120, GameHost.Field<int> (over, "score"));
			// Escape does nothing on the game-over screen: five frames later it is still on top
			// and not exiting.
			host.Press ("Escape");
			host.Frames (5);
			Assert.Same (over, host.Top ());
			Assert.False (over.IsExiting);

			host.ClickEntry ("Play Again");
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () is GameplayScreen, "a new game");
			// Play Again builds a new GameplayScreen with its own grid, so the grid is read again
			// before pressure is set.
			grid = GridOf (host.Top ());
			host.Do (g => GameHost.SetField (grid, "pressure", 1f));
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () is GameOverScreen, "game over again");
			host.ClickEntry ("Main Menu");
			host.WaitFor (g => g.ScreenManager.GetScreens ().Last () is MainMenuScreen, "the main menu");
		}
	}
}
