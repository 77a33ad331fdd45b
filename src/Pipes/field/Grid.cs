/*
 * Runs the 8×8 pipe board: an array of 64 tiles stored row by row (index = y * 8 + x). HandleInput
 * changes it from the mouse and held keys, and Update advances it each frame. In Update, each full
 * tile pushes flow into valid neighbours, scores once, fires its power-up and schedules its own
 * removal; removeTile then swaps in a hidden random tile, and a second timer reveals it. Timers,
 * steam emitters and floating text live in keyed collections that are pruned every frame.
 * Pressure, multiplier, speed bonus and level thresholds are shared state that power-ups and
 * timers raise and later undo.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ZalsaVik.support;
using ZalsaVik.support.particles;
using ZalsaVik.screens;
using ZalsaVik.screens.management;
using Microsoft.Xna.Framework.Audio;
namespace Pipes.field
{
    class Grid
	{
		private const int gridWidth = 8;
        private const int gridHeight = 8;
		private int gridSize;
		/// <summary>
		/// Tile spacing in world units; HandleInput divides by it to find the tile under the mouse.
		/// </summary>
		private int tileWidth = 100;
		private Tile[] tiles;
        private TileGenerator generator;
		/// <summary>
		/// Half of tileWidth, so tileScreenPos gives a tile's centre rather than its top-left
		/// corner.
		/// </summary>
		private int tileCenter = 50;
		private Vector2 screenPosition = new Vector2(900, 140);
        /// <summary>
        /// Only ever set to an index in 0..63, and it keeps its last value while the pointer is off
        /// the board, so indexing tiles with it cannot go out of range.
        /// </summary>
        private int highlightedTile;
        //how fast the field is flowing
        private float rate = 0.6f;
        private MODE mode;
        /// <summary>
        /// Tile picked by the first click of a swap; it means something only while tileSelected is
        /// true.
        /// </summary>
        private int previousTileSelect;
        private bool tileSelected;
        //particles
        private Sprite particleSprite;
        /// <summary>
        /// Keyed by emitterId, which only ever grows, so keys are never reused.
        /// </summary>
        private Dictionary<int, Emitter> particleEmitters;
        private int emitterId;
        //Keep a list of all field timers
        private List<ZalsaVik.support.Timer> fieldTimers;
        /// <summary>
        /// Timers that reveal replaced tiles and stop steam emitters; fieldTimers holds the removal
        /// and power-up expiry timers.
        /// </summary>
        private List<ZalsaVik.support.Timer> spawnTimers;
        /// <summary>
        /// One second and 50 milliseconds: how long a replaced tile stays hidden.
        /// </summary>
        private TimeSpan tileSpawnTime = new TimeSpan(0, 0, 0, 1, 50);
        private TimeSpan tileRemoveTime = new TimeSpan(0, 0, 0, 5, 0);

		private float speedBonus = 1;
        public float SpeedBonus
        {
            get { return speedBonus; }
        }

        /// <summary>
        /// Effective flow speed given to every tile's Update and used to size removal delays; e.g.
        /// rate 0.8 with one active speed-up (bonus 1.1) gives 0.88.
        /// </summary>
        private float Rate
        {
            get { return rate * speedBonus; }
        }
        public int Level { get; set; }
        private int score;
        /// <summary>
        /// Cumulative score threshold; it is only ever raised, so it keeps growing across levels.
        /// </summary>
        private int toNextLevel;
        /// <summary>
        /// Points for an ordinary filled tile before the multiplier; it rises by 10 each level.
        /// </summary>
        private int baseScore;
        private int multiplier;
        /// <summary>
        /// Kept within 0..1 by the clamp at the end of Update, and used directly as the volume of
        /// the looping pressure sound.
        /// </summary>
        private float pressure;

        //player power ups
		private int switches;
        private int keys;
        /// <summary>
        /// Seconds a speed-up or slow-down lasts; multLength is the same for a multiplier power-up.
        /// </summary>
        private int speedLength = 10;
        private int multLength = 15;

        public int ToNextLevel
        {
        	get { return toNextLevel; }
        }
        public int Score
        {
            get { return score; }
        }
        public int Multiplier
        {
            get { return multiplier; }
        }

        /// <summary>
        /// Added to pressure on each Update while the flow is stalled; at level 1 it takes about
        /// 834 updates to climb from 0 to 1.
        /// </summary>
        public float PressureFillRate
        {
            get { return 0.0012f * Level; }
        }
        /// <summary>
        /// Taken off pressure on each Update while the flow moves, so pressure falls more slowly
        /// than it rises (0.0007 against 0.0012 per level).
        /// </summary>
        public float PressureDrainRate
        {
            get { return 0.0007f * Level; }
        }
        public float Pressure
        {
            get { return pressure; }
        }

        public int Switches
        {
            get { return switches; }
        }
        public int playerKeys
        {
            get { return keys; }
        }
        public MODE Mode
        {
            get { return mode; }
        }

        //text animations
        private Dictionary<int, AnimatedText> animatedText;
        private SpriteFont font;
        /// <summary>
        /// Next key for animatedText; it only grows, so texts never overwrite each other.
        /// </summary>
        private int textID = 0;
        /// <summary>
        /// Key of the most recent lock hint; while that text is still alive, clicking a lock adds
        /// no new hint.
        /// </summary>
        private int lockHelpTextID;

        //sounds
        private Dictionary<string, SoundEffect> sfx;
        private SoundEffectInstance pressureNoise;
		
		/// <summary>
		/// Order matters here. updateToNextLevel runs while Level is 0, so it only moves to level 1
		/// and skips its Level &gt; 1 branch, which needs animatedText before that is created. The
		/// grid must also exist before tile (4, 4) can start the flow. Afterwards Level is 1, the
		/// first threshold is 250, baseScore is 10 and rate is 0.8.
		/// </summary>
		public Grid(TileGenerator gen, Sprite particle, Dictionary<string, SoundEffect> sfx, SpriteFont font)
		{
		    //initial values
		    Level = 0;
            multiplier = 1;
            score = 0;
            toNextLevel = 0;
		    baseScore = 0;
            keys = 0;
            switches = 5;
            updateToNextLevel();

		    gridSize = gridWidth * gridHeight;
            
			generator = gen;
            fieldTimers = new List<ZalsaVik.support.Timer>();
            spawnTimers = new List<ZalsaVik.support.Timer>();
			generateGrid();

            //Start the tile filling here
			getTile(4, 4).startFilling();
            particleSprite = particle;
            particleEmitters = new Dictionary<int, Emitter>();

            this.font = font;
            animatedText = new Dictionary<int,AnimatedText>();

            //sound
            this.sfx = sfx;

            // The loop starts at volume 0 and Update keeps it in step with Pressure; only
            // stopPressureSfx stops it.
            pressureNoise = sfx["pressure"].CreateInstance();
            pressureNoise.IsLooped = true;
            pressureNoise.Volume = Pressure;
            pressureNoise.Play();
		}

		/// <summary>
		/// Replaces the whole array with 64 fresh tiles from the generator.
		/// </summary>
		private void generateGrid()
		{
		    tiles = new Tile[gridSize];
			for(int i = 0; i < gridSize; i++)
			{
				tiles [i] = generator.randomTile ();
			}
		}
        /// <summary>
        /// Space wins over Left Shift when both are held. The mode is worked out again on every
        /// call, so releasing the key returns to NORMAL. Clicks always act on highlightedTile.
        /// </summary>
        public void HandleInput(InputState input, Camera camera)
        {
            //change the mode based on key press state
            Vector2 mouse = input.MousePosition;
            Vector2 WorldPos = camera.screenToWorldUI(mouse);
            PlayerIndex playerIndexType;
            if (input.IsKeyDown(Keys.Space, null, out playerIndexType))
            {
                mode = MODE.SWITCH;
            }
            else if(input.IsKeyDown(Keys.LeftShift, null, out playerIndexType))
            {
                mode = MODE.REMOVE_LOCK;
            }
            else
            {
                mode = MODE.NORMAL;
            }
            
            // A fresh Space press drops any half-made swap, so both clicks of a swap must fall
            // within one hold of Space.
            if (input.IsNewKeyPress(Keys.Space, null, out playerIndexType))
            {
                tileSelected = false;
            }

            // Mouse position relative to the board's top-left corner; e.g. world (1150, 390) gives
            // (250, 250), which is column 2, row 2, index 18.
            WorldPos = WorldPos - screenPosition;
            int tileX = (int)Math.Floor(WorldPos.X / tileWidth);
            int tileY = (int)Math.Floor(WorldPos.Y / tileWidth);
            if(tileX >= 0 && tileX < gridWidth && tileY >= 0 && tileY < gridHeight)
            {
                highlightedTile = tileY * gridWidth + tileX;
            }
            
            switch (mode)
            {
                // Only tiles that are visible, empty, not receiving flow and not locked can turn:
                // a left click turns left and a right click turns right.
                case MODE.NORMAL:
                    //we are NORMAL
                    if (!tiles[highlightedTile].isFull && !tiles[highlightedTile].Hidden && !tiles[highlightedTile].Filling && tiles[highlightedTile].Power != PowerUpType.LOCK)
                    {
                        if(input.IsLeftMouseClick())
                        {
                            tiles[highlightedTile].rotateLeft();
                            sfx["rotateTile"].Play(1f, 0, 0);
                        }
                        else if(input.IsRightMouseClick())
                        {
                            tiles[highlightedTile].rotateRight();
                            sfx["rotateTile"].Play(1f, 0, 0);
                        }
                    }
                    else if(tiles[highlightedTile].Power == PowerUpType.LOCK)
                    {
                        if(input.IsRightMouseClick() || input.IsLeftMouseClick())
                        {
                            sfx["tileLock"].Play(1f, 0, 0);
                            // Adds a hint only if the previous one has expired, so repeated clicks
                            // on locks do not stack messages.
                            if(!animatedText.ContainsKey(lockHelpTextID))
                            {
                                animatedText.Add(textID, newInfoText(tileScreenPos(highlightedTile), "Locked! Hold Shift to Use A Key!", Color.OrangeRed));
                                lockHelpTextID = textID;
                                textID++;
                            }
                        }
                    }
                    break;
                case MODE.SWITCH:
                    // Both clicks need a swappable tile under the pointer. Clicking the same tile
                    // twice does nothing, and a switch is spent only when a swap actually happens.
                    if(switches > 0 && !tiles[highlightedTile].isFull && !tiles[highlightedTile].Hidden && !tiles[highlightedTile].Filling)
                    {
                        if(input.IsLeftMouseClick() && !tileSelected)
                        {
                            previousTileSelect = highlightedTile;
                            tileSelected = true;
                        }
                        else if(input.IsLeftMouseClick() && tileSelected && highlightedTile != previousTileSelect)
                        {
                            swap(highlightedTile, previousTileSelect);
                            switches--;
                            tileSelected = false;
                            sfx["swap"].Play(1f, 0, 0);
                        }
                    }
                    break;
                case MODE.REMOVE_LOCK:
                    // A key opens a lock through usePowerUp; clicks made with no keys, or on tiles
                    // that are not locked, are ignored.
                    if(keys > 0 && input.IsLeftMouseClick() && tiles[highlightedTile].Power == PowerUpType.LOCK)
                    {
                        tiles[highlightedTile].usePowerUp();
                        keys--;
                        sfx["useKey"].Play(1f, 0, 0);
                    }
                    break;
            }
        }
        /// <summary>
        /// Exchanges the tile objects themselves, so each keeps its own rotation, fill and power-up
        /// at its new position.
        /// </summary>
        private void swap(int tile1, int tile2)
        {
            Tile temp = tiles[tile1];
            tiles[tile1] = tiles[tile2];
            tiles[tile2] = temp;
        }

        /// <summary>
        /// Timers run before the tiles, so removals and reveals that are due take effect this
        /// frame; the pressure sound uses the pressure left by the previous frame.
        /// </summary>
        public void Update(GameTime t)
        {
            //update (increase) preasure noise
            pressureNoise.Volume = Pressure;

            //update timers
            updateTimers(t);
            //update particle systems
            updateParticles(t);
            //update animated text
            updateText(t);
            //to determine final pressure state
            int filledTiles = 0;
            int fillingTiles = 0;
            int lastFilledTile = 0;
            for(int i = 0; i < gridSize; i++)
            {
                // Hidden tiles, which are waiting to be revealed, neither update nor pass flow on.
                if (tiles[i].Hidden) continue;
                tiles[i].Update(t, Rate);
                //check for each open side and fill as needed
                if (tiles[i].isFull)
                {
                    // Row and column of tile i. Each open side hands flow to the neighbour only if
                    // that neighbour is on the board and passes tileValid with the opposite side.
                    // A neighbour with a higher index starts in this same pass and updates this
                    // frame; one with a lower index updates next frame.
                    int row = i / gridWidth;
                    int column = i % gridWidth;
                    foreach(Sides side in tiles[i].OpenSides)
                    {
                        switch(side)
                        {
                            case Sides.TOP:
                                if(row - 1 >= 0 && tileValid(column, row - 1, Sides.BOTTOM))
                                {
                                    tiles[((row - 1) * gridWidth) + column].startFilling(Sides.BOTTOM);
                                }
                                break;
                            case Sides.BOTTOM:
                                if ((row + 1) < gridHeight && tileValid(column, row + 1, Sides.TOP))
                                {
                                    tiles[((row + 1) * gridWidth) + column].startFilling(Sides.TOP);
                                }
                                break;
                            case Sides.LEFT:
                                if ((column - 1) >= 0 && tileValid(column - 1, row, Sides.RIGHT))
                                {
                                    tiles[(row * gridWidth) + (column - 1)].startFilling(Sides.RIGHT);
                                }
                                break;
                            case Sides.RIGHT:
                                if ((column + 1) < gridWidth && tileValid(column + 1, row, Sides.LEFT))
                                {
                                    tiles[(row * gridWidth) + (column + 1)].startFilling(Sides.LEFT);
                                }
                                break;
                        }
                    }
                    // This block runs only while Filling is still set, and stopFilling clears it,
                    // so scoring, the power-up and the removal happen once per fill while the
                    // spreading above repeats every frame.
                    if(tiles[i].Filling)
                    {
                        tiles[i].stopFilling();

                        // The removal delay is 6 / Rate seconds, so it shrinks as flow speeds up;
                        // e.g. Rate 0.8 gives 7500 ms and Rate 1.2 gives 5000 ms.
                        IntTimer removeTimer = new IntTimer(new TimeSpan(0, 0, 0, 0, (int)((1/Rate) * 6 * 1000)), removeTile, i);
                        removeTimer.Start();
                        fieldTimers.Add(removeTimer);

                        // The stalled last tile scores nothing.
                        if(!tiles[i].LastTile)
                        {
                            // E.g. with baseScore 20 and multiplier 4: a plain tile scores 80, a
                            // lock 160, and another power-up (int)(25) * 4 = 100. With baseScore
                            // 10, the 12.5 is truncated to 12.
                            int points = 0;
                            if(tiles[i].Power == PowerUpType.LOCK)
                            {
                                points = (baseScore * 2) * multiplier;
                            }
                            else if(tiles[i].hasPowerUp())
                            {
                                points = (int)(baseScore * 1.25) * multiplier;
                            }
                            else
                            {
                                points = baseScore * multiplier;
                            }
                            score += points;
                            animatedText.Add(textID, newScoreText(tileScreenPos(i), String.Format("{0:d}", points)));
                            textID++;
                        }
                        // Locks are not fired here; only a key used in HandleInput clears them.
                        if(tiles[i].hasPowerUp() && tiles[i].Power != PowerUpType.LOCK)
                        {
                            doPowerUp(tiles[i].Power, i);
                            tiles[i].usePowerUp();
                        }
                    }
                }
            }
            //determine pressure
            for(int i = 0; i < gridSize; i++)
            {
                if(tiles[i].isFull)
                {
                    filledTiles++;
                    lastFilledTile = i;
                }
                if(tiles[i].Filling)
                {
                    fillingTiles++;
                }
            }
            // Exactly one full tile and nothing filling means the flow has stalled there. Pressure
            // then builds, and that tile is marked last, so removeTile skips it and it scores
            // nothing; its sides are restored. Once anything fills again the mark is lifted. With
            // no full and no filling tiles, pressure jumps to 1; any other mix drains it.
            if(fillingTiles == 0 && filledTiles == 1)
            {
                pressure += PressureFillRate;
                tiles[lastFilledTile].setLastTile();
                tiles[lastFilledTile].restoreSides();
            }
            else if(fillingTiles > 0 && filledTiles == 1)
            {
                tiles[lastFilledTile].unsetLastTile();
            }
            else if(fillingTiles == 0 && filledTiles == 0)
            {
                pressure = 1;
            }
            else
            {
                pressure -= PressureDrainRate;
            }
            pressure = MathHelper.Clamp(pressure, 0.0f, 1.0f);
            //check if enough points to move on to next level
            if(score > toNextLevel)
            {
                updateToNextLevel();
            }
        }
        /// <summary>
        /// Each timed effect starts its own timer, and that timer's callback undoes exactly its own
        /// change. Overlapping power-ups therefore stack and unwind one by one: e.g. two speed-ups
        /// give speedBonus 1.2 and multiplier +6 until each expires. Keys and swaps are permanent.
        /// </summary>
        private void doPowerUp(PowerUpType powerUpType, int index)
        {
            switch (powerUpType)
            {
                case PowerUpType.SPEED_UP:
                    ZalsaVik.support.Timer expireTimer = new ZalsaVik.support.Timer(new TimeSpan(0, 0, speedLength), originalFlow);
                    expireTimer.Start();
                    fieldTimers.Add(expireTimer);
                    speedBonus += 0.1f;
                    multiplier += 3;
                    expireTimer.Start();
                    sfx["speedUp"].Play(1f, 0, 0);
                    addPowerUpText("Flow Speed Up! Multiplier +3!", tileScreenPos(index));
                    break;
                case PowerUpType.SPEED_DOWN:
                    ZalsaVik.support.Timer slowTimer = new ZalsaVik.support.Timer(new TimeSpan(0, 0, speedLength), restoreSlowFlow);
                    speedBonus -= 0.1f;
                    slowTimer.Start();
                    fieldTimers.Add(slowTimer);
                    sfx["slowDown"].Play(1f, 0, 0);
                    addPowerUpText("Flow Speed Down!", tileScreenPos(index));
                    break;
                case PowerUpType.KEY:
                    keys++;
                    sfx["keyGet"].Play(1f, 0, 0);
                    addPowerUpText("Keys +1!", tileScreenPos(index));
                    break;
                case PowerUpType.MULT:
                    multiplier++;
                    ZalsaVik.support.Timer multTimer = new ZalsaVik.support.Timer(new TimeSpan(0, 0, multLength), multReset);
                    multTimer.Start();
                    fieldTimers.Add(multTimer);
                    sfx["multPower"].Play(1f, 0, 0);
                    addPowerUpText("Multiplier +1!", tileScreenPos(index));
                    break;
                case PowerUpType.SWAP:
                    switches++;
                    sfx["swap"].Play(1f, 0, 0);
                    addPowerUpText("Swaps +1! Hold Space To Use!", tileScreenPos(index));
                    break;
            }
        }
        private void addPowerUpText(String text, Vector2 position)
        {
            animatedText.Add(textID, newInfoText(position, text, new Color(0, 200, 0)));
            textID++;
        }
        /// <summary>
        /// Callers check bounds first, because getTile throws outside 0..7. A neighbour qualifies
        /// only if its matching side is open and it is visible, empty and not already filling, so
        /// flow never enters a tile twice.
        /// </summary>
        private bool tileValid(int x, int y, Sides side)
        {
            Tile tile = getTile(x, y);
            return (tile.OpenSides.Contains(side)) && !tile.Hidden && !tile.Filling && !tile.isFull;
        }
        //Make sure not to modify our dictionary while updating it
        private void updateTimers(GameTime t)
        {
            // Stopped timers are collected and removed after each loop, because removing from a
            // List during foreach throws.
            List<ZalsaVik.support.Timer> toRemove = new List<ZalsaVik.support.Timer>();
            List<ZalsaVik.support.Timer> toRemove2 = new List<ZalsaVik.support.Timer>();
            foreach (ZalsaVik.support.Timer timer in fieldTimers)
            {
                timer.update(t);
                if (timer.Stopped())
                    toRemove.Add(timer);
            }
            foreach (ZalsaVik.support.Timer timer in toRemove)
                fieldTimers.Remove(timer);

            foreach (ZalsaVik.support.Timer timer in spawnTimers)
            {
                timer.update(t);
                if (timer.Stopped())
                    toRemove2.Add(timer);
            }
            foreach (ZalsaVik.support.Timer timer in toRemove2)
                spawnTimers.Remove(timer);

        }
        /// <summary>
        /// Emitters are dropped once they report Inactive. stopEmitter only turns emission off, so
        /// an emitter stays here until then.
        /// </summary>
        private void updateParticles(GameTime t)
        {
            List<int> toRemove = new List<int>();
            foreach (KeyValuePair<int, Emitter> emitter in particleEmitters)
            {
                if (!emitter.Value.Inactive)
                {
                    emitter.Value.Update(t);
                }
                else
                {
                    toRemove.Add(emitter.Key);
                }
            }
            foreach(int key in toRemove)
            {
                particleEmitters.Remove(key);
            }
        }
        /// <summary>
        /// Text advances by the elapsed seconds and is removed once it is no longer Alive.
        /// </summary>
        private void updateText(GameTime t)
        {
            List<int> toRemove = new List<int>();
            foreach (KeyValuePair<int,AnimatedText> text in animatedText)
            {
                text.Value.Update((float)t.ElapsedGameTime.TotalSeconds);
                if (!text.Value.Alive)
                {
                    toRemove.Add(text.Key);
                }
            }
            foreach (int key in toRemove)
            {
                animatedText.Remove(key);
            }
        }
        /// <summary>
        /// Each threshold grows by Level² × 250: leaving level 1 takes 250 points, level 2 takes
        /// 1250 and level 3 takes 3500. Every level also adds 10 to baseScore and 0.2 to rate, so
        /// flow speed and points rise together.
        /// </summary>
        private void updateToNextLevel()
        {
            Level++;
            toNextLevel += (Level * Level * 250);
            baseScore += 10;
            rate += 0.2f;
            if(Level > 1)
            {
                animatedText.Add(textID, new AnimatedText("Level Up!", new Vector2(960, 540), new Vector2(960, 500), 
                    new Vector2(1.5f, 1.5f), new Vector2(0, 0), Color.Orange,
                    Color.Transparent, 4, font));
                textID++;
            }
        }
        /// <summary>
        /// Runs from the removal timer set when the tile filled. It does nothing if the tile has
        /// since become the last tile or is no longer full. The used sides are read before the slot
        /// is overwritten, because the new tile replaces the reference.
        /// </summary>
        private void removeTile(int tile)
        {
            if(tiles[tile].LastTile == false && tiles[tile].isFull == true)
            {
                List<Sides> preSides = tiles[tile].UsedSides;
                tiles[tile] = generator.randomTile();
                tiles[tile].hide();
                //after tileSpawnTime, call showTile to bring new tile back
                IntTimer spawnTimer = new IntTimer(tileSpawnTime, showTile, tile);
                spawnTimer.Start();
                spawnTimers.Add(spawnTimer);
                //Create Particle Systems for used sides
                foreach(Sides side in preSides)
                {
                    // Steam points out of each side the flow used; RIGHT keeps the default +X.
                    Vector2 direction = Vector2.UnitX;
                    if(side == Sides.BOTTOM)
                        direction = Vector2.UnitY;
                    else if (side == Sides.TOP)
                        direction = -Vector2.UnitY;
                    else if (side == Sides.LEFT)
                        direction = -Vector2.UnitX;

                    // Offset 25 right of the tile centre and 50 (tileCenter) up, which is level
                    // with the tile's top edge.
                    particleEmitters.Add(emitterId, newSteamSystem(direction, tileScreenPos(tile) + new Vector2(25, -tileCenter)));
                    //Stop after 0.2 seconds
                    IntTimer emitterTimer = new IntTimer(new TimeSpan(0, 0, 0, 0, 200), stopEmitter, emitterId);
                    emitterTimer.Start();
                    spawnTimers.Add(emitterTimer);
                    emitterId++;
                }
                sfx["pipeClear"].Play(0.2f, 0, 0);
            }
        }
        private void showTile(int tile)
        {
            tiles[tile].show();
        }
        //For the speed up power up
        private void originalFlow()
        {
            speedBonus -= 0.1f;
            multiplier -= 3;
        }
        //For the speed down power up
        private void restoreSlowFlow()
        {
            speedBonus += 0.1f;
        }
        /// <summary>
        /// Undoes one MULT power-up when its multLength-second timer ends.
        /// </summary>
        private void multReset()
        {
            multiplier--;
        }
        /// <summary>
        /// Turns emission off; updateParticles drops the emitter once it reports Inactive.
        /// </summary>
        private void stopEmitter(int id)
        {
            particleEmitters[id].emitting = false;
        }

		/// <summary>
		/// Hidden tiles are skipped, and particles and text are drawn after all the tiles.
		/// </summary>
		public void Draw(SpriteBatch sb)
		{
			for(int i = 0; i < gridSize; i++)
			{
                if (tiles[i].Hidden) continue;
                tiles[i].Draw(sb, tileScreenPos(i));
			}
            DrawParticles(sb);
            DrawText(sb);
		}
        public void DrawParticles(SpriteBatch sb)
        {
            foreach (KeyValuePair<int, Emitter> emitter in particleEmitters)
            {
                emitter.Value.Draw(sb);
            }
        }
        public void DrawText(SpriteBatch sb)
        {
            foreach (KeyValuePair<int,AnimatedText> text in animatedText)
            {
                text.Value.Draw(sb);
            }
        }
		//maps a tile number to a point on screen
		public Vector2 tileScreenPos(int i)
		{ 
			// E.g. i = 10 is row 1, column 2, so it maps to (900 + 250, 140 + 150) = (1150, 290),
			// the tile's centre.
			int row = i / gridWidth;
			int column = i % gridWidth;
			return screenPosition + new Vector2((column * tileWidth) + tileCenter, (row * tileWidth) + tileCenter);
		}
		//get tile from grid by x,y grid position
		public Tile getTile(int x, int y)
		{
		    if (x < 0 || x >= gridWidth || y < 0 || y >= gridHeight)
			{
				throw new ArgumentOutOfRangeException();
			}
			return tiles[y * gridWidth + x];
		}

        //called from game to stop pressure noise
        public void stopPressureSfx()
        {
            pressureNoise.Stop();
        }
        /// <summary>
        /// Each steam system gets its own Random instance; direction sets its starting velocity and
        /// position is where it is placed.
        /// </summary>
        private Emitter newSteamSystem(Vector2 direction, Vector2 position)
        {
            return new Emitter(
                particleSprite, //image
                50, //amount of particles
                new Random(), //random
                /*start*/
                new Vector2(0.001f, 0.001f), //sizeX
                direction, //velocity
                new Vector2((float)Math.PI / 10, -(float)(Math.PI / 10)), //angle
                new Vector2(1, 1.5f), //rotation speed
                new Vector2(1.5f, 1.7f), //scale x
                new Vector2(2, 2.4f), //scale y
                Color.White, //color 1
                /*end*/
                new Color(1f, 1f, 1f, 0.65f), //color 2
                Color.Transparent, //color 3
                Color.Transparent, //color 4
                new Vector2(300, 450), //alpha fade in/out time
                new Vector2(1, 2), //spawn interval
                new Vector2(0, 150), //spawn random
                Vector2.Zero, //pos randomX
                Vector2.Zero, //pos randomY
                -600, //gravity
                position, //position
                true);
        }
        /// <summary>
        /// Score text starts at the tile centre, has its second point 20 right and 40 above, and
        /// goes from orange to transparent.
        /// </summary>
        private AnimatedText newScoreText(Vector2 start, String text)
        {
            return new AnimatedText(text, start, start + new Vector2(20, -40), new Vector2(1, 1.25f), new Vector2(0, 0.5f), Color.Orange,
                                    Color.Transparent, 3, font);
        }
        /// <summary>
        /// Info text starts 20 below the tile centre, has its second point 80 below, and fades from
        /// the given colour to transparent.
        /// </summary>
        private AnimatedText newInfoText(Vector2 start, String text, Color startColor)
        {
            return new AnimatedText(text, start + new Vector2(0, 20), start + new Vector2(0, 80), new Vector2(0.65f, 0.65f), new Vector2(0, 0), startColor,
                                    Color.Transparent, 3, font);
        }
	}
}
