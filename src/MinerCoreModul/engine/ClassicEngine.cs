/*
 * Plays classic minesweeper on top of BasicEngine. StartLevel applies the level data through the
 * LevelData setter, rebuilds the tile grid, and starts the timer in a paused state. Mines are
 * placed up front only when partial opening is enabled; otherwise the mine-count calculation is
 * left pending. Each tile's select, mark and open-around events come back to a handler here. The
 * handler ignores input after game over, runs BasicEngine's internal step, logs a replayable
 * action unless the builder is restoring, and then checks for a win or for no actions left.
 * UpdateEngine advances Timer.Time by the host's frame gaps while the level runs.
 */
using System.Collections.Generic;
using System.Globalization;
using MinerCoreModul.Builder;
using MinerCoreModul.Common;
using MinerCoreModul.engine.tile;
using MinerCoreModul.theme;
using MinerCoreModul.timer;
using MinesweeperCore.Builder;
using MinesweeperCore.Scoring;
using MinesweeperCore.Statitstic.Helpers;

namespace MinerCoreModul.engine
{
    /// <summary>
    /// The classic rules: dig, mark and chord on a board whose mines are placed at the first dig.
    /// </summary>
    public class ClassicEngine : BasicEngine
    {
        /// <summary>
        /// UpdateEngine's previous time while the level runs; -1 when there is none.
        /// </summary>
        private double previousUpdateTime = -1;

        public ClassicEngine()
        {
            stats = new MinerStatisticHelper();
            score = new ScoreSystem();
            builder = new ClassicStateBuilder(this);
            Timer = new Timer();
            Timer.OnTimerComplete += OnTimerComplete;
        }

        /// <summary>
        /// The reason is set before GameoverManual so the end is recorded as a timeout.
        /// </summary>
        private void OnTimerComplete(Timer sender)
        {
            GameOverReason = GameOverReasons.Timeout;
            GameoverManual();
        }

        /// <summary>
        /// Also reads the board from the level data: its size, mines, shape and partial opening.
        /// </summary>
        public override Dictionary<string, int> LevelData
        {
            get { return base.LevelData; }
            set
            {
                base.LevelData = value;
                BoardWidth = value[LevelDataParams.BOARD_WIDTH];
                BoardHeight = value[LevelDataParams.BOARD_HEIGHT];
                // Integer division applies: a 9x9 board with BOMB_DENSITY 12 gives 81*12/100 = 9
                // mines. BOARD_WIDTH and BOARD_HEIGHT must be present, or the indexer throws.
                BombCount = value.ContainsKey(LevelDataParams.BOMB_COUNT)
                    ? value[LevelDataParams.BOMB_COUNT]
                    : BoardWidth * BoardHeight * value[LevelDataParams.BOMB_DENSITY] / 100;
                // The shape must be set before CreateTiles, which asks ShapeController which tiles
                // are empty.
                SetBoardShape();
                // Enabled is reset before setup, so a previous level's partial opening carries
                // over only if the setup turns it on again.
                partiallyOpeningController.Enabled = false;
                SetupPartiallyOpeningController();
            }
        }

        /// <summary>
        /// Makes the board's tiles anew, Tiles[i][j] with i over the width, and hands their input
        /// to the engine.
        /// </summary>
        public void CreateTiles()
        {
            _tiles = new List<List<ITile>>();
            for (int i = 0; i < BoardWidth; i++)
            {
                List<ITile> column = new List<ITile>();
                for (int j = 0; j < BoardHeight; j++)
                {
                    ITile tile = new BasicTile(i, j);
                    // Tiles outside the shape are never hidden, so SelectTile refuses them and
                    // CheckWin counts them as done.
                    if (ShapeController.IsTileEmpty(tile))
                        tile.State = TileStates.empty;
                    tile.OnSelectEvent += TileOnSelectEvent;
                    tile.OnMarkTileEvent += TileOnMarkEvent;
                    tile.OnOpenTilesAround += TileOnOpenTilesAround;
                    column.Add(tile);
                }
                _tiles.Add(column);
            }
            // Neighbours are linked only after every tile of the grid exists.
            SetTilesNeugborsInternal();
        }

        public override void StartLevel(Dictionary<string, int> levelData)
        {
            // LevelData is assigned first so the size and shape are set before base.StartLevel and
            // CreateTiles use them.
            LevelData = levelData;
            base.StartLevel(levelData);
            CreateTiles();
            WaitFirstUserAction = true;
            // GetValueOrDefault gives 0 when LEVEL_TIME is missing.
            Timer.Start(LevelData.GetValueOrDefault(LevelDataParams.LEVEL_TIME));
            Timer.Pause = true;
            NeedExecuteCalsBombsAroundTiles = true;
            if (partiallyOpeningController.Enabled)
            {
                // With partial opening, mines are placed now and counted so the board can be
                // partly revealed. The pending flag is cleared so they are not counted a second
                // time.
                partiallyOpeningController.SetRandomSeed();
                NeedExecuteCalsBombsAroundTiles = false;
                SetupMines(BombCount);
                CalsBombsCountForEachTile();
                partiallyOpeningController.PartiallyOpenBoard();
            }
            NotifyLevelStart();
            DispatchChangeState(EngineUpdateAction.StartLevel);
        }

        public override void ResetGame()
        {
            StartLevel(LevelData);
        }

        public override void UpdateEngine(double totalMilliseconds)
        {
            // For example, while running with a previous time of 1000 and a new time of 1016,
            // Timer.Time grows by 16. Fractions of a millisecond are cut off on each frame.
            if (_running && previousUpdateTime >= 0)
                Timer.Time += (int)(totalMilliseconds - previousUpdateTime);
            // Storing -1 while not running makes the first frame after a start or a pause add
            // nothing, so time spent idle is not counted.
            previousUpdateTime = _running ? totalMilliseconds : -1;
            base.UpdateEngine(totalMilliseconds);
        }

        public override void Resume()
        {
            // Clears the previous time so the paused gap is not added on the next update.
            previousUpdateTime = -1;
            base.Resume();
        }

        #region TILE_INPUT
        public override void TileOnSelectEvent(ITile tile)
        {
            if (IsGameOver)
                return;

            // The change is dispatched even when the internal step then refuses the tile. Only a
            // dig that succeeds is logged and checked.
            DispatchChangeState(EngineUpdateAction.TileSelect);
            if (UserSelectTileInternal(tile))
            {
                LogAction(ActionTypes.SELECT_TILE, tile);
                CheckWin();
                CheckActionsLeft(GameOverReasons.NoDigs);
            }
        }

        private void TileOnMarkEvent(ITile tile, TileStates newState)
        {
            if (IsGameOver)
                return;

            DispatchChangeState(EngineUpdateAction.TileMark);
            // A mark opens nothing, so only the flag budget is checked, not a win.
            if (UserMarkTileInternal(tile, newState))
            {
                LogAction(ActionTypes.MARK_TILE, tile, ((int)newState).ToString(CultureInfo.InvariantCulture));
                CheckActionsLeft(GameOverReasons.NoFlags);
            }
        }

        private void TileOnOpenTilesAround(ITile tile)
        {
            if (IsGameOver)
                return;

            DispatchChangeState(EngineUpdateAction.TileOpenAround);
            if (UserClearAroundTileInternal(tile))
            {
                LogAction(ActionTypes.CLEAR_AROUND_TILE, tile);
                CheckWin();
            }
        }

        /// <summary>
        /// Opens a hidden tile: a mine loses the game, a tile with no mine around opens its area.
        /// </summary>
        protected override bool SelectTile(ITile tile)
        {
            // Refuses any tile that is not hidden (flagged, questionable, discovered or empty) or
            // that is already queued for the opening animation, so no tile is opened twice.
            if (tile.State != TileStates.hidden || areaOpeningController.IsTileInQuery(tile))
                return false;

            // The state is set before the mine test, so a detonated mine shows as discovered.
            tile.State = TileStates.discovered;
            if (tile.IsBobm)
            {
                detonatorTile = tile;
                GameOverReason = GameOverReasons.Default;
                PlaySound(MinerThemes.SOUND_LOSE_TAP_MINE);
                GameOver();
            }
            else if (tile.BombsAroundCount == 0)
            {
                // A tile with zero mines around it queues its neighbours and starts the animated
                // opening from this activator tile.
                DiscoveryNeugboursTiles(tile);
                areaOpeningController.ActivatorTile = tile;
                AnimateOpeningTiles();
                PlaySound(MinerThemes.SOUND_MANY_TILES_DISCOVERED);
            }
            else
                PlaySound(MinerThemes.SOUND_TILE_DISCOVERED);
            return true;
        }
        #endregion

        /// <summary>
        /// The game is won once every safe tile is open or waiting in the opening queue.
        /// </summary>
        private void CheckWin()
        {
            if (IsGameOver)
                return;

            // Any safe tile that is not open, not empty and not queued stops the check. Mines may
            // remain hidden or flagged at a win.
            foreach (List<ITile> column in _tiles)
                foreach (ITile tile in column)
                    if (!tile.IsBobm && tile.State != TileStates.discovered && tile.State != TileStates.empty && !areaOpeningController.IsTileInQuery(tile))
                        return;

            GameWin();
        }

        /// <summary>
        /// Ends the game, as the chord path does, when the last dig or mark left no action.
        /// </summary>
        private void CheckActionsLeft(GameOverReasons reason)
        {
            if (IsGameOver || restrictController.IsAnyActionAvailable())
                return;

            GameOverReason = reason;
            GameoverByOverAbilities();
        }

        private void LogAction(string actionType, ITile tile, params string[] prms)
        {
            // While the builder replays a saved game, replayed actions are not logged again.
            if (builder.InProgress)
                return;

            TileAction action = ActionsFactory.CreateActionByType(actionType);
            action.ActionType = actionType;
            action.TimeStamp = Timer.Time.ToString(CultureInfo.InvariantCulture);
            // Params start with i and j. For MARK_TILE, the requested state follows as an
            // invariant integer, which MarkTileAction reads back as Params[2].
            action.Params = new List<string> { tile.IndexI.ToString(CultureInfo.InvariantCulture), tile.IndexJ.ToString(CultureInfo.InvariantCulture) };
            action.Params.AddRange(prms);
            builder.LogAction(action);
        }
    }
}
