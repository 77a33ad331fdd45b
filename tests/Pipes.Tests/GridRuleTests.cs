/*
 * Tests the grid's rules without a screen around it. OnBoard builds a Grid from the loaded content
 * on the game thread, sets all 64 tiles by hand, and runs the test inside that same Do. Time moves
 * by calling Grid.Update with a hand-made GameTime. Input comes from an InputState handed straight
 * to HandleInput. No frames or X events take part, so the numbers asserted are exact. Private
 * fields are read and set through GameHost's reflection helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pipes.field;
using Xunit;
using ZalsaVik.screens.management;
using ZalsaVik.support;

namespace Pipes.Tests
{
	/// <summary>
	/// The rules the board rests on, checked on grids made as GameplayScreen makes them, from the
	/// built content, and stepped by hand.
	/// </summary>
	[Collection ("game")]
	public class GridRuleTests
	{
		readonly GameHost host;

		public GridRuleTests (GameHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// Holds one test grid, its generator, the grid's live tile array and a texture used as the
		/// icon of any power-up given.
		/// </summary>
		class Board
		{
			public Grid Grid;
			public TileGenerator Generator;
			public Tile[] Tiles;
			public Texture2D Icon;

			public Tile Straight (int i, bool horizontal, PowerUpType power = PowerUpType.NONE)
			{
				// A vertical straight is the horizontal one turned a quarter turn, PI/2. The new
				// tile replaces whatever was at i in the live array.
				Tiles [i] = Generator.getStraightTile (horizontal ? 0 : (float)Math.PI / 2);
				if (power != PowerUpType.NONE) {
					Tiles [i].PowerUpSprite = new Sprite (Icon);
					Tiles [i].givePowerUp (power);
				}
				return Tiles [i];
			}

			public void Step (double seconds)
			{
				// One call advances the grid by the whole span in a single update. Step(1.3), for
				// example, is one 1.3 s update, not many short frames.
				Grid.Update (new GameTime (TimeSpan.Zero, TimeSpan.FromSeconds (seconds)));
			}

			public T Get<T> (string field)
			{
				return GameHost.Field<T> (Grid, field);
			}
		}

		/// <summary>
		/// A new grid whose tiles are all vertical straights but (4,4), a horizontal one that is
		/// filling: the flow can go nowhere from it.
		/// </summary>
		void OnBoard (Action<Board> test, PowerUpType startPower = PowerUpType.NONE)
		{
			// Content loading, grid building and the test all run in this one Do, on the game
			// thread.
			host.Do (g => {
				var sfx = new Dictionary<string, SoundEffect> ();
				// Each entry is key:asset, so "pressure:Steam" loads sound/Steam under the key
				// pressure.
				foreach (var name in new[] { "rotateTile:RotateTile", "pressure:Steam", "pipeClear:PipeClear", "keyGet:KeyGet", "multPower:MultPower",
					"slowDown:SlowDown", "speedUp:SpeedUp", "swap:Swap", "tileLock:TileLock", "useKey:UseKey" })
					sfx.Add (name.Split (':') [0], g.Content.Load<SoundEffect> ("sound/" + name.Split (':') [1]));
				var generator = new TileGenerator (g.Content);
				var board = new Board {
					Grid = new Grid (generator, new Sprite (g.Content.Load<Texture2D> ("dev/particle"), 1, 0, Vector2.Zero, 1, 1, 1), sfx, g.ScreenManager.DefaultFont),
					Generator = generator,
					Icon = g.Content.Load<Texture2D> ("PUIcons/Key"),
				};
				// Tiles is the grid's own array, so Straight changes the board itself.
				board.Tiles = GameHost.Field<Tile[]> (board.Grid, "tiles");
				// Vertical straights open only TOP and BOTTOM, and the horizontal start tile opens
				// only LEFT and RIGHT. So no neighbour of 36 has a side open toward it.
				for (int i = 0; i < 64; i++)
					board.Straight (i, false);
				// startPower sits on the start tile, so a power-up test fires when that tile
				// fills.
				board.Straight (36, true, startPower).startFilling ();
				// stopPressureSfx runs even when an assertion throws inside the test.
				try {
					test (board);
				} finally {
					board.Grid.stopPressureSfx ();
				}
			});
		}

		/// <summary>
		/// Builds one input frame. The keys are held now; with newKeys the previous keyboard held
		/// none, so they count as just pressed, otherwise as already held. The mouse was up last
		/// frame, so a left or right press here is always a new click at the given point.
		/// </summary>
		static InputState Input (Vector2 at, bool left, bool right, bool newKeys, params Keys[] keys)
		{
			var input = new InputState ();
			input.CurrentKeyboardState = new KeyboardState (keys);
			input.LastKeyboardState = newKeys ? new KeyboardState () : new KeyboardState (keys);
			input.CurrentMouseState = new MouseState ((int)at.X, (int)at.Y, 0, left ? ButtonState.Pressed : ButtonState.Released,
				ButtonState.Released, right ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released);
			input.LastMouseState = new MouseState ((int)at.X, (int)at.Y, 0, ButtonState.Released, ButtonState.Released,
				ButtonState.Released, ButtonState.Released, ButtonState.Released);
			return input;
		}

		/// <summary>
		/// Shared by every HandleInput call below, sized to the game's 1920x1080 drawing space.
		/// </summary>
		static readonly Camera camera = new Camera (new Vector2 (1920, 1080));

		[Fact]
		public void FlowEntersANeighbourOnlyThroughItsOpenOppositeSide ()
		{
			OnBoard (b => {
				Tile right = b.Straight (37, true);
				Tile left = b.Straight (35, false);
				// 1.3 s is enough for the start tile to fill, as the first assert shows. Its right
				// side meets 37's open LEFT side; its left side meets 35, which is upright, so 35
				// stays empty.
				b.Step (1.3);
				Assert.True (b.Tiles [36].isFull);
				Assert.True (right.Filling || right.isFull);
				Assert.Contains (Sides.LEFT, right.UsedSides);
				Assert.False (left.Filling || left.isFull);
			});
			OnBoard (b => {
				Tile hidden = b.Straight (37, true);
				// A hidden tile is not entered even though its open sides line up with the start
				// tile.
				hidden.hide ();
				b.Step (1.3);
				Assert.False (hidden.Filling || hidden.isFull);
			});
		}

		[Fact]
		public void PointsDependOnThePowerUpAndTheMultiplier ()
		{
			// Each case is the start tile's power-up, the multiplier and the expected score. The
			// base is 10 points: a LOCK makes 20, a KEY 12, and multiplier 3 gives 10 * 3 = 30.
			var cases = new[] {
				(PowerUpType.NONE, 1, 10),
				(PowerUpType.LOCK, 1, 20),
				(PowerUpType.KEY, 1, 12),
				(PowerUpType.NONE, 3, 30),
			};
			foreach (var (power, multiplier, points) in cases)
				OnBoard (b => {
					// Set before the first step so it applies when tile 36 fills.
					GameHost.SetField (b.Grid, "multiplier", multiplier);
					b.Step (1.3);
					Assert.Equal (points, b.Grid.Score);
					// The second step changes nothing because the flow has nowhere to go, so the
					// tile scores once.
					b.Step (1.3);
					Assert.Equal (points, b.Grid.Score);
				}, power);
		}

		[Fact]
		public void LevelsRiseAtTheirThresholds ()
		{
			OnBoard (b => {
				// 250 keeps level 1 and 251 reaches level 2, so the level rises only when the
				// score passes ToNextLevel. Each level also raises baseScore, 10 at level 1, by
				// 10.
				GameHost.SetField (b.Grid, "score", 250);
				// A 0.01 s step is far short of the 1.3 s that fills the start tile. The grid
				// checks the set score without new points being added.
				b.Step (0.01);
				Assert.Equal (1, b.Grid.Level);
				GameHost.SetField (b.Grid, "score", 251);
				b.Step (0.01);
				Assert.Equal ((2, 1250, 20), (b.Grid.Level, b.Grid.ToNextLevel, b.Get<int> ("baseScore")));
				GameHost.SetField (b.Grid, "score", 1251);
				b.Step (0.01);
				Assert.Equal ((3, 3500, 30), (b.Grid.Level, b.Grid.ToNextLevel, b.Get<int> ("baseScore")));
				Assert.Equal (1.2f, b.Get<float> ("rate"), 3);
			});
		}

		[Fact]
		public void PowerUpsTakeEffectAndTimedOnesExpire ()
		{
			OnBoard (b => {
				b.Step (1.3);
				// SPEED_UP gives speed 1.1 and multiplier 4. They still hold 9.9 s later and are
				// back to 1 and 1 after 0.2 s more, so the effect lasts about ten seconds from
				// when it fires.
				Assert.Equal ((1.1f, 4), (b.Grid.SpeedBonus, b.Grid.Multiplier));
				b.Step (9.9);
				Assert.Equal (4, b.Grid.Multiplier);
				b.Step (0.2);
				// Rounded because the restored speed is compared exactly.
				Assert.Equal ((1f, 1), ((float)Math.Round (b.Grid.SpeedBonus, 3), b.Grid.Multiplier));
			}, PowerUpType.SPEED_UP);
			OnBoard (b => {
				b.Step (1.3);
				// SPEED_DOWN gives 0.9, and it is back to 1 within 10.1 s.
				Assert.Equal (0.9f, b.Grid.SpeedBonus, 3);
				b.Step (10.1);
				Assert.Equal (1f, b.Grid.SpeedBonus, 3);
			}, PowerUpType.SPEED_DOWN);
			OnBoard (b => {
				b.Step (1.3);
				// MULT doubles the multiplier, and it is back to 1 within 15.1 s.
				Assert.Equal (2, b.Grid.Multiplier);
				b.Step (15.1);
				Assert.Equal (1, b.Grid.Multiplier);
			}, PowerUpType.MULT);
			OnBoard (b => {
				b.Step (1.3);
				b.Step (20);
				// KEY and SWAP are not timed: 20 s later the key is still held, and SWAP has added
				// one switch to the 5.
				Assert.Equal ((1, 5), (b.Grid.playerKeys, b.Grid.Switches));
			}, PowerUpType.KEY);
			OnBoard (b => {
				b.Step (1.3);
				b.Step (20);
				Assert.Equal ((0, 6), (b.Grid.playerKeys, b.Grid.Switches));
			}, PowerUpType.SWAP);
		}

		[Fact]
		public void ASwapSpendsASwitchOnlyWhenTwoTilesChangePlaces ()
		{
			OnBoard (b => {
				Tile first = b.Tiles [0], second = b.Tiles [1];
				// Space newly pressed puts the grid in SWITCH mode. The later inputs keep Space
				// held, not new.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (0), true, false, true, Keys.Space), camera);
				Assert.Equal (MODE.SWITCH, b.Grid.Mode);
				// Clicking tile 0 again swaps nothing and spends no switch.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (0), true, false, false, Keys.Space), camera);
				Assert.Equal (5, b.Grid.Switches);
				Assert.Same (first, b.Tiles [0]);

				// The filling tile 36 cannot take part in a swap, and no switch is spent.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (36), true, false, false, Keys.Space), camera);
				Assert.Equal (5, b.Grid.Switches);

				// Clicking tile 1 swaps it with tile 0 and spends one switch, 5 to 4.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), true, false, false, Keys.Space), camera);
				Assert.Equal (4, b.Grid.Switches);
				Assert.Same (second, b.Tiles [0]);
				Assert.Same (first, b.Tiles [1]);

				// With no switches left, the same two clicks leave the tiles where the last swap
				// put them.
				GameHost.SetField (b.Grid, "switches", 0);
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (0), true, false, true, Keys.Space), camera);
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), true, false, false, Keys.Space), camera);
				Assert.Same (second, b.Tiles [0]);
			});
		}

		[Fact]
		public void OnlyAFreeUnlockedTileTurnsAndALockNeedsAKey ()
		{
			OnBoard (b => {
				// A left click on the filling tile leaves it unturned, LEFT and RIGHT.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (36), true, false, true), camera);
				Assert.Equal (new[] { Sides.LEFT, Sides.RIGHT }, b.Tiles [36].OpenSides);

				Tile hidden = b.Tiles [0];
				hidden.hide ();
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (0), true, false, true), camera);
				Assert.Equal (new[] { Sides.TOP, Sides.BOTTOM }, hidden.OpenSides);

				Tile locked = b.Straight (1, false, PowerUpType.LOCK);
				// The dictionary itself is fetched, so its count after the clicks shows the texts
				// they added.
				var texts = b.Get<Dictionary<int, AnimatedText>> ("animatedText");
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), false, true, true), camera);
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), true, false, true), camera);
				// Neither a right nor a left click turns a locked tile. Between them they leave
				// exactly one animated text.
				Assert.Equal (new[] { Sides.TOP, Sides.BOTTOM }, locked.OpenSides);
				Assert.Single (texts);

				// Shift+click with no key enters REMOVE_LOCK mode but keeps the lock.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), true, false, true, Keys.LeftShift), camera);
				Assert.Equal ((MODE.REMOVE_LOCK, PowerUpType.LOCK), (b.Grid.Mode, locked.Power));
				GameHost.SetField (b.Grid, "keys", 1);
				// In REMOVE_LOCK mode a click on an unlocked tile does not spend the key.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (2), true, false, true, Keys.LeftShift), camera);
				Assert.Equal (1, b.Grid.playerKeys);
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), true, false, true, Keys.LeftShift), camera);
				Assert.Equal ((0, PowerUpType.NONE), (b.Grid.playerKeys, locked.Power));

				// A plain right click returns the mode to NORMAL and turns the unlocked tile from
				// TOP, BOTTOM to LEFT, RIGHT.
				b.Grid.HandleInput (Input (b.Grid.tileScreenPos (1), false, true, true), camera);
				Assert.Equal (MODE.NORMAL, b.Grid.Mode);
				Assert.Equal (new[] { Sides.LEFT, Sides.RIGHT }, locked.OpenSides);
			});
		}

		[Fact]
		public void CornerAndTeeSidesFollowTheirTurns ()
		{
			host.Do (g => {
				var generator = new TileGenerator (g.Content);
				var settle = new GameTime (TimeSpan.Zero, TimeSpan.FromSeconds (0.1));
				// OpenSides is compared in order, so the position each side takes is checked. The
				// two 0.1 s updates let the turn finish before the next one is asked for.
				Action<Tile, Action<Tile>, Sides[]> turn = (tile, act, sides) => {
					act (tile);
					Assert.Equal (sides, tile.OpenSides);
					tile.Update (settle, 0);
					tile.Update (settle, 0);
				};

				Tile l = generator.getLTile (0);
				Assert.Equal (new[] { Sides.BOTTOM, Sides.RIGHT }, l.OpenSides);
				// rotateLeft maps BOTTOM to LEFT, RIGHT to BOTTOM, LEFT to TOP and TOP to RIGHT,
				// keeping each side's place in the list. So BOTTOM, RIGHT becomes LEFT, BOTTOM.
				// rotateRight is the reverse.
				turn (l, t => t.rotateLeft (), new[] { Sides.LEFT, Sides.BOTTOM });
				turn (l, t => t.rotateLeft (), new[] { Sides.TOP, Sides.LEFT });
				turn (l, t => t.rotateRight (), new[] { Sides.LEFT, Sides.BOTTOM });
				turn (l, t => t.rotateRight (), new[] { Sides.BOTTOM, Sides.RIGHT });
				turn (l, t => t.rotateRight (), new[] { Sides.RIGHT, Sides.TOP });
				turn (l, t => t.rotateRight (), new[] { Sides.TOP, Sides.LEFT });

				Tile tee = generator.getTTile (0);
				Assert.Equal (new[] { Sides.BOTTOM, Sides.RIGHT, Sides.LEFT }, tee.OpenSides);
				turn (tee, t => t.rotateRight (), new[] { Sides.RIGHT, Sides.TOP, Sides.BOTTOM });
				turn (tee, t => t.rotateRight (), new[] { Sides.TOP, Sides.LEFT, Sides.RIGHT });
				turn (tee, t => t.rotateLeft (), new[] { Sides.RIGHT, Sides.TOP, Sides.BOTTOM });
				turn (tee, t => t.rotateLeft (), new[] { Sides.BOTTOM, Sides.RIGHT, Sides.LEFT });
				turn (tee, t => t.rotateLeft (), new[] { Sides.LEFT, Sides.BOTTOM, Sides.TOP });

				// A turn asked for while one is running is passed over.
				tee.rotateLeft ();
				tee.rotateLeft ();
				// The tee was LEFT, BOTTOM, TOP. One left turn gives TOP, LEFT, RIGHT; the second
				// call would have given RIGHT, TOP, BOTTOM.
				Assert.Equal (new[] { Sides.TOP, Sides.LEFT, Sides.RIGHT }, tee.OpenSides);

				// Frames of 0.03 s do not divide a turn: it still ends on its target, so the next
				// turn is taken.
				var uneven = new GameTime (TimeSpan.Zero, TimeSpan.FromSeconds (0.03));
				Tile corner = generator.getLTile (0);
				corner.rotateLeft ();
				// Five updates of 0.03 s make 0.15 s. Two left turns take the corner from BOTTOM,
				// RIGHT through LEFT, BOTTOM to TOP, LEFT.
				for (int i = 0; i < 5; i++)
					corner.Update (uneven, 0);
				corner.rotateLeft ();
				Assert.Equal (new[] { Sides.TOP, Sides.LEFT }, corner.OpenSides);
			});
		}

		[Fact]
		public void PressureRisesWhenTheFlowStallsAndDrainsWhileItRuns ()
		{
			OnBoard (b => {
				b.Step (1.3);
				// Once the stalled start tile is full, pressure has risen by one PressureFillRate.
				// After 8 s more it has risen by two, so it grows in whole steps of that rate, not
				// in proportion to time.
				Assert.Equal (b.Grid.PressureFillRate, b.Grid.Pressure, 5);
				Tile last = b.Tiles [36];
				// The full tile that ends the flow is marked LastTile and, unlike in the flow
				// test, is not replaced.
				Assert.True (last.LastTile);
				b.Step (8);
				Assert.Same (last, b.Tiles [36]);
				Assert.Equal (2 * b.Grid.PressureFillRate, b.Grid.Pressure, 5);
			});
			OnBoard (b => {
				GameHost.SetField (b.Grid, "pressure", 0.5f);
				b.Step (0.1);
				// While tile 36 is filling, a 0.1 s step takes one PressureDrainRate off the
				// pressure.
				Assert.Equal (0.5f - b.Grid.PressureDrainRate, b.Grid.Pressure, 5);
			});
			OnBoard (b => {
				// Replacing 36 with a tile that is not filling leaves no flow at all. One step
				// then sets pressure straight to 1.
				b.Straight (36, true);
				b.Step (0.1);
				Assert.Equal (1f, b.Grid.Pressure);
			});
		}
	}
}
