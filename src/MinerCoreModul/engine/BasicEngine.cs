/*
 * Runs the core minesweeper rules on a board stored as columns of tiles indexed [i][j]: marking,
 * chording, flood-fill discovery, mine placement, game over and statistics. It reports to
 * subscribers through a set of events. User actions enter through the *Internal methods, which
 * filter by tutorial-expected tiles and restriction checks and unpause the timer on the first
 * action; the first dig may also place the mines, keeping the dug tile and its neighbors
 * mine-free. Tiles to open are queued in an AreaOpeningController, which either animates them or
 * finishes them at once, and UpdateEngine advances it. GameWin and GameOver both end in
 * OnGameCompleted, which freezes the board, fills statistics and score and raises a two-stage
 * game-over event, the second stage coming from GameEndAnimationComplete. Score, statistics,
 * builder and Timer are not created here and must be assigned before Clear, StartLevel or
 * ResetLevel, which dereference them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.engine.tile;
using MinerCoreModul.Common;
using MinerCoreModul.timer;
using MinerCoreModul.Builder;
using MinesweeperCore.Scoring;
using MinesweeperCore.engine.Controllers;
using MinesweeperCore.Statitstic;
using MinesweeperCore.Statitstic.Helpers;
using MinesweeperCore.engine;
using MinerCoreModul.engine.Utils;
using Arkadium.GameEngine.Core;

namespace MinerCoreModul.engine
{
    /// <summary>
    /// An overridable base for IEngine: here SelectTile returns false and EngineType reports
    /// Classic, so a derived engine supplies the digging rules, while this class keeps marking,
    /// chording, mine placement, reset and game-over bookkeeping.
    /// </summary>
    public class BasicEngine : IEngine
    {
        #region EVENTS
        /// <summary>
        /// Each event below keeps its delegate in a protected field so derived engines can raise it
        /// directly; raisers in this class check for null first, since an event with no subscribers
        /// leaves its field null.
        /// </summary>
        protected OnUserFirstTileSelect onUserFirstTileSelect;
        public event OnUserFirstTileSelect OnUserFirstTileSelect
        {
            add { onUserFirstTileSelect += value; }
            remove { onUserFirstTileSelect -= value; }
        }

        protected OnChangeState onChangeState;
        public event OnChangeState OnChangeState
        {
            add { onChangeState += value; }
            remove { onChangeState -= value; }
        }

        protected OnResetLevel onResetLevel;
        public event OnResetLevel OnResetLevel
        {
            add { onResetLevel += value; }
            remove { onResetLevel -= value; }
        }

        protected OnUpdateInfo onOnUpdateInfoEvent;
        public event OnUpdateInfo OnUpdateInfoEvent
        {
            add { onOnUpdateInfoEvent += value; }
            remove { onOnUpdateInfoEvent -= value; }
        }

        protected OnGameOver onGameOverEvent;
        public event OnGameOver OnGameOverEvent
        {
            add { onGameOverEvent += value; }
            remove { onGameOverEvent -= value; }
        }

        protected OnCustomGameOver onCustomGameOverEvent;
        public event OnCustomGameOver OnCustomGameOverEvent
        {
            add { onCustomGameOverEvent += value; }
            remove { onCustomGameOverEvent -= value; }
        }

        protected OnClear onClearEvent;
        public event OnClear OnClearEvent
        {
            add { onClearEvent += value; }
            remove { onClearEvent -= value; }
        }

        protected OnStartLevel onStartLevelEvent;
        public event OnStartLevel OnStartLevelEvent
        {
            add { onStartLevelEvent += value; }

            remove
            {
                onStartLevelEvent -= value;
            }
        }

        protected OnStartLevel onPreStartLevelEvent;
        public event OnStartLevel OnPreStartLevelEvent
        {
            add { onPreStartLevelEvent += value; }

            remove
            {
                onPreStartLevelEvent -= value;
            }
        }

        protected OnTutorialEvent tutorialEvent;
        public event OnTutorialEvent TutorialEvent
        {
            add
            {
                // Skips a handler already in the invocation list, so subscribing the same delegate
                // twice still gives one call per tutorial event; delegates compare equal when
                // target and method match.
                if (tutorialEvent == null || (tutorialEvent != null && !tutorialEvent.GetInvocationList().Contains(value)))
                    tutorialEvent += value;
            }
            remove
            {
                tutorialEvent -= value;
            }
        }

        private OnPlaySoundEvent playSoundEvent;
        public event OnPlaySoundEvent SoundEvent
        {
            add
            {
                // Lock-free add: read the field, build the combined delegate and swap it in only
                // if the field still holds what was read; if another thread changed it meanwhile,
                // CompareExchange returns the newer value and the loop retries on it.
                OnPlaySoundEvent current;
                OnPlaySoundEvent comparand;
                OnPlaySoundEvent updated;
                current = playSoundEvent;
                do
                {
                    comparand = current;
                    updated = (OnPlaySoundEvent)Delegate.Combine(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<OnPlaySoundEvent>(ref playSoundEvent, updated, comparand);
                } while (current != comparand);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that is not
                // present leaves the delegate as it was and the loop ends on its first pass.
                OnPlaySoundEvent current;
                OnPlaySoundEvent comparand;
                OnPlaySoundEvent updated;
                current = playSoundEvent;
                do
                {
                    comparand = current;
                    updated = (OnPlaySoundEvent)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange<OnPlaySoundEvent>(ref playSoundEvent, updated, comparand);
                } while (current != comparand);

            }
        }
        #endregion

        /// <summary>
        /// When true, the next dig through UserSelectTileInternal first places the mines via
        /// UserFirstDiscoveryTile, which then clears the flag, so the layout is chosen only once
        /// the first dug tile is known.
        /// </summary>
        public bool NeedExecuteCalsBombsAroundTiles;
        /// <summary>
        /// True until the player's first mark, chord or dig; while true the timer stays paused, and
        /// the first action unpauses it and raises OnUserFirstTileSelect.
        /// </summary>
        public bool WaitFirstUserAction = true;
        /// <summary>
        /// Null until the first dig builds it; holds the first dug tile and its neighbors so
        /// SetupMines leaves them mine-free.
        /// </summary>
        protected List<ITile> TilesToExcludeFromMinesPlacement;
        public List<ITile> ListTilesToExcludeFromMinesPlacement
        {
            get
            {
                return TilesToExcludeFromMinesPlacement;
            }
        }

        /// <summary>
        /// Board as columns: the outer index i runs across BoardWidth and the inner j across
        /// BoardHeight, matching ITile.IndexI and IndexJ. Tiles in the empty state are holes in the
        /// level shape and are skipped by mine placement, neighbor lists and resets.
        /// </summary>
        protected List<List<ITile>> _tiles;
        protected Boolean _gameover;
        protected Boolean _isUserWin;
        protected Boolean _running;
        protected ITile firstDiscoveredTile;
        /// <summary>
        /// Level settings by key; this class reads BoardWidth, BoardHeight, LevelShape, LevelTime
        /// and the PartiallyOpening keys.
        /// </summary>
        protected Dictionary<string, int> _levelData;
        public virtual Dictionary<string, int> LevelData
        {
            get
            {
                return _levelData;
            }

            set
            {
                _levelData = value;
            }
        }

        public Timer Timer
        {
            get;set;

        }

        /// <summary>
        /// Queues tiles found by flood fill and chording and opens them over time; its
        /// TurnOffAnimationBigArea flag also mutes PlaySound.
        /// </summary>
        protected AreaOpeningController areaOpeningController;
        public int MaxAutoDiscoveryI { get; set; }
        public int MaxAutoDiscoveryJ { get; set; }
        protected ITile detonatorTile;
        public ITile DetonatorTile
        {
            get
            {
                return detonatorTile;
            }
        }

        protected LevelController levelController;
        public LevelController LevelController
        {
            get
            {
                return levelController;
            }
        }
        protected IStateBuilder builder;
        public IStateBuilder Builder
        {
            get
            {
                return builder;
            }
        }
        protected IScoreSystem score;
        public IScoreSystem Score
        {
            get
            {
                return score;
            }
        }

        protected IStatisticHelper stats;
        public IStatisticHelper Stats
        {
            get
            {
                return stats;
            }
        }

        protected RestrictActionController restrictController;
        public RestrictActionController RestrictController
        {
            get
            {
                return restrictController;
            }
        }

        protected LevelShapeBuilder shapeController;
        public LevelShapeBuilder ShapeController
        {
            get
            {
                return shapeController;
            }
        }

        protected PartiallyOpenBoardController partiallyOpeningController;
        public PartiallyOpenBoardController PartiallyOpeningController
        {
            get
            {
                return partiallyOpeningController;
            }
        }

        /// <summary>
        /// Moves from None to GameoverStart in OnGameCompleted and to GameoverEnd in
        /// GameEndAnimationComplete; Clear and ResetLevel put it back to None.
        /// </summary>
        private GameOverStages gameOverStage = GameOverStages.None;
        private bool resetedLevelSession;

        public GameOverReasons GameOverReason { get; set; }
        public TutorialParams TutorialParams { get; set; }


        /// <summary>
        /// Builds the controllers that live as long as the engine; the level, partial-opening and
        /// restriction controllers receive this engine to query. Score, statistics, builder and
        /// Timer are not set here.
        /// </summary>
        public BasicEngine()
        {
            levelController = new LevelController(this);
            partiallyOpeningController = new PartiallyOpenBoardController(this);
            restrictController = new RestrictActionController(this);
            areaOpeningController = new AreaOpeningController();
            // Unsubscribed in Destroy; until then each finished opening sends a SelectTileEvent to
            // tutorial listeners.
            areaOpeningController.OpeningCompleted += OnTilesOpeningAnimationCompleted;
            shapeController = new LevelShapeBuilder();
            _tiles = new List<List<ITile>>();
            TutorialParams = new TutorialParams();
            this.MaxAutoDiscoveryI = Int32.MaxValue;
            this.MaxAutoDiscoveryJ = Int32.MaxValue;
            this.BlockClicks = false;
        }

        protected void OnTilesOpeningAnimationCompleted()
        {
            NotifyTutorialEvent("SelectTileEvent");
        }

        /// <summary>
        /// Does nothing when no tiles are queued; otherwise it finishes the whole queue at once
        /// while big-area animation is off, as during RestoreLevel, or else starts the animated
        /// opening that UpdateEngine then advances.
        /// </summary>
        protected void AnimateOpeningTiles()
        {
            if (areaOpeningController.QueueLength > 0)
            {
                if (areaOpeningController.TurnOffAnimationBigArea)
                    areaOpeningController.ForceFinishOpening();
                else
                    areaOpeningController.StartOpening();
            }
        }
        #region GAME_ENGINE
        /// <summary>
        /// Must be called regularly with elapsed time for queued tile openings to progress.
        /// </summary>
        public virtual void UpdateEngine(double totalMilliseconds)
        {
            areaOpeningController.Update(totalMilliseconds);
        }
        public virtual void Suspend()
        {
            _running = false;
        }

        public virtual void Resume()
        {
            _running = true;
        }

        /// <summary>
        /// Clear wipes tiles, stats, score and timer, then a new level iteration begins and one
        /// life spent is recorded; the base version does not assign the argument to LevelData.
        /// </summary>
        public virtual void StartLevel(Dictionary<string, int> LevelData)
        {
            Clear();
            this.levelController.StartNewIteration();
            this.Stats.AddToValue(StatisticFields.LivesSpendCount.ToString(), 1);
            _running = true;
        }

        /// <summary>
        /// Restore level but not immediately start engine
        /// </summary>
        /// <param name="BoardData"></param>
        public virtual bool RestoreLevel(string BoardData)
        {
            // The board is rebuilt from the saved data, so the old tiles are destroyed first.
            Clear();
            // With big-area animation off, openings replayed during restore finish at once and
            // PlaySound stays silent; the flag is set back to false afterward so normal play
            // animates again.
            areaOpeningController.TurnOffAnimationBigArea = true;
            bool res = this.builder.RestoreEngineState(BoardData);
            areaOpeningController.TurnOffAnimationBigArea = false;
            return res;
        }

        /// <summary>
        /// Restore level and start engine
        /// </summary>
        public virtual bool RestoreLevelAndContinue(string BoardData)
        {
            // On a failed restore nothing is started and the engine is left not running.
            bool res = RestoreLevel(BoardData);

            // A saved game that had already ended is restored but left not running.
            _running = res && !IsGameOver;
            if (res)
            {
                // A missing LevelTime key starts the timer with 0.
                Timer.Start(LevelData.GetValueOrDefault("LevelTime"));
                // The timer waits for the first user action while WaitFirstUserAction is set; a
                // finished game is never paused here.
                Timer.Pause = WaitFirstUserAction && !IsGameOver;
                NotifyLevelStart();
                DispatchUpdate();
            }
            return res;
        }

        /// <summary>
        /// Replays the same level: unlike Clear, tiles keep their mines and counts and are only
        /// turned back to hidden, so the mine layout is reused.
        /// </summary>
        public virtual void ResetLevel()
        {
            resetedLevelSession = true;
            gameOverStage = GameOverStages.None;
            // Statistics are reset, then one more life spent is recorded.
            this.Stats.Dispose();
            this.Stats.AddToValue(StatisticFields.LivesSpendCount.ToString(), 1);

            this.levelController.Clear();
            this.levelController.StartNewIteration();
            
            // Without a LevelTime key the timer is left as it was.
            if (LevelData.ContainsKey("LevelTime"))
            {
                Timer.Reset();
                Timer.Start(LevelData["LevelTime"]);
                // Paused until the first action, in step with WaitFirstUserAction below.
                Timer.Pause = true;
            }

            WaitFirstUserAction = true;
            _running = true;
            _gameover = false;
            IsUserWin = false;
            builder.Clear();
            areaOpeningController.Clear();
            detonatorTile = null;
            score.Clear();
            // Tiles become hidden again; IsBobm and BombsAroundCount are untouched.
            ResetAllTiles();
            
            // Partial opening is applied again to the re-hidden board.
            if (partiallyOpeningController.Enabled)
                partiallyOpeningController.PartiallyOpenBoard();

            if (onOnUpdateInfoEvent != null)
                onOnUpdateInfoEvent(this);

            if (onResetLevel != null)
                onResetLevel();

            // Sent last, after the update and reset events, with Saveprogress set.
            this.DispatchChangeState(new EngineUpdateEventParams{ Action = EngineUpdateAction.ResetLevel, Saveprogress = true });
        }

        public virtual void ResetGame()
        {
            
        }

        /// <summary>
        /// Bounded by _tiles.Count and BoardHeight, so every column must hold at least BoardHeight
        /// tiles.
        /// </summary>
        protected void ResetAllTiles()
        {
            for (int i = 0, len = _tiles.Count; i < len; i++)
            {
                for (int j = 0, j_max = BoardHeight; j < j_max; j++)
                {
                    ITile t = _tiles[i][j];
                    if (t.State != TileStates.empty)
                    {
                        t.State = TileStates.hidden;
                        t.ForceRefreshState();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a mark request: newState none cycles hidden, flagged, questionable and back to
        /// hidden via MarkTile; flagged or questionable toggles that one mark via
        /// MarkTileOrRemoveMark. Returns whether the tile changed; discovered tiles are never
        /// changed.
        /// </summary>
        protected virtual bool UserMarkTileInternal(ITile tile, TileStates newState)
        {
            // While a tutorial lists expected tiles, any other tile is ignored and reported as
            // unchanged.
            if (this.TutorialParams.ExpectedActionTile.Count > 0 && !this.TutorialParams.ExpectedActionTile.Contains(tile))
                return false;

            // The first action counts even if the mark is then refused.
            if (WaitFirstUserAction)
                UserMadeFirstAction(tile);

            if (tile.State != TileStates.discovered)
            {
                bool isHiddenTile = tile.State == TileStates.hidden;
                // Putting a mark on a hidden tile needs a flag to be available under the level's
                // restrictions; a tile that already holds a mark can always be changed.
                bool isAvailableAction = isHiddenTile && restrictController.IsAvailableFlags() || !isHiddenTile;
                if (isAvailableAction)
                {
                    bool wasFlagged = tile.State == TileStates.flagged;
                    // A flagged tile is about to change its mark, so the on-board flag count drops
                    // by one before the change.
                    if (wasFlagged)
                        this.Stats.AddToValue(StatisticFields.FlagsOnBoardCount.ToString(), -1);

                    bool isModified = false;
                    if (newState != TileStates.none)
                        isModified = MarkTileOrRemoveMark(tile, newState);
                    else
                        isModified = MarkTile(tile);

                    if (isModified)
                    {
                        // Example: hidden to flagged adds one to FlagsOnBoardCount and to
                        // WholeFlagsCount; flagged to questionable takes one back from
                        // WholeFlagsCount after the earlier drop in FlagsOnBoardCount; flagged to
                        // hidden only lowers FlagsOnBoardCount.
                        if (tile.State == TileStates.flagged)
                        {
                            this.Stats.AddToValue(StatisticFields.FlagsOnBoardCount.ToString(), 1);
                            this.Stats.AddToValue(StatisticFields.WholeFlagsCount.ToString(), 1);
                        }
                        else if (tile.State == TileStates.questionable && wasFlagged)
                            this.Stats.AddToValue(StatisticFields.WholeFlagsCount.ToString(), -1);
                    }
                    // Subscribers get an info update after every allowed attempt, whether or not
                    // the tile changed.
                    DispatchUpdate();
                    return isModified;
                }
                else
                {
                    PlaySound("NOT_AVAILABLE_ACTION");
                    // Refreshes the tile's displayed state after the refused action.
                    tile.ForceRefreshState();
                }
            }
            return false;
        }

        /// <summary>
        /// Chord request: only a discovered tile can chord; the return value reports whether any
        /// neighbor was selected, and the two sounds tell the outcomes apart.
        /// </summary>
        protected virtual bool UserClearAroundTileInternal(ITile tile)
        {
            if (this.TutorialParams.ExpectedActionTile.Count > 0 && !this.TutorialParams.ExpectedActionTile.Contains(tile))
                return false;

            if (tile.State == TileStates.discovered)
            {
                if (WaitFirstUserAction)
                    UserMadeFirstAction(tile);

                bool hasOpenedTiles = OpenTilesAround(tile);
                if(hasOpenedTiles)
                    PlaySound("TILES_DISCOVERED_AROUND");
                else
                    PlaySound("TILES_DISCOVERED_AROUND_WRONG");

                return hasOpenedTiles;
            }
            return false;
        }

        /// <summary>
        /// Hook for selecting each chorded neighbor; by default the same as a plain dig.
        /// </summary>
        protected virtual bool SelectTileFromOpenTilesAround(ITile tile)
        {
            return SelectTile(tile);
        }

        /// <summary>
        /// Dig request, gated by the tutorial filter and the dig restriction; a refused dig plays
        /// NOT_AVAILABLE_ACTION and returns false.
        /// </summary>
        protected virtual bool UserSelectTileInternal(ITile tile)
        {
            // ignore click on tiles to manipulate when tutorial active
            if (this.TutorialParams.ExpectedActionTile.Count > 0 && !this.TutorialParams.ExpectedActionTile.Contains(tile))
                return false;

            bool isModified = false;
            if (restrictController.IsAvailableDigs())
            {
                if (WaitFirstUserAction)
                    UserMadeFirstAction(tile);

                // Mines are placed before the first SelectTile so the dug tile and its neighbors
                // hold none.
                if (NeedExecuteCalsBombsAroundTiles)
                    UserFirstDiscoveryTile(tile);

                isModified = SelectTile(tile);
                // Dig statistics count only digs that changed the board.
                if (isModified)
                {
                    this.Stats.AddToValue(StatisticFields.DigsByClickCount.ToString(), 1);
                    this.Stats.AddToValue(StatisticFields.DigsCount.ToString(), 1);
                }
            }
            else
                PlaySound("NOT_AVAILABLE_ACTION");
            return isModified;
        }

        /// <summary>
        /// Runs once per round, since it clears WaitFirstUserAction, which every caller checks
        /// first.
        /// </summary>
        protected void UserMadeFirstAction(ITile tile)
        {
            Timer.Pause = false;
            WaitFirstUserAction = false;
            if (onUserFirstTileSelect != null)
                onUserFirstTileSelect(this);
        }

        /// <summary>
        /// Order matters: the exclusion list must exist before SetupMines reads it, and counts are
        /// computed only after all mines are set. Example: an interior first tile on a full 9x9
        /// board excludes itself and 8 neighbors, so 10 mines are spread among the other 72 cells.
        /// </summary>
        protected virtual void UserFirstDiscoveryTile(ITile tile)
        {
            firstDiscoveredTile = tile;
            CreateExcludeMinesListNearTile();
            SetupMines(BombCount);
            CalsBombsCountForEachTile();
            NeedExecuteCalsBombsAroundTiles = false;
        }

        /// <summary>
        /// Builds the exclusion list afresh from the first tile's NeighborTiles, without
        /// duplicates, then adds the tile itself.
        /// </summary>
        protected virtual void CreateExcludeMinesListNearTile()
        {
            TilesToExcludeFromMinesPlacement = new List<ITile>();
            ITile neugborTile;
            foreach (Windows.Foundation.Point neugbor in firstDiscoveredTile.NeighborTiles)
            {
                neugborTile = _tiles[(int)neugbor.X][(int)neugbor.Y];
                if (!TilesToExcludeFromMinesPlacement.Contains(neugborTile))
                    TilesToExcludeFromMinesPlacement.Add(neugborTile);
            }

            if (!TilesToExcludeFromMinesPlacement.Contains(firstDiscoveredTile))
                TilesToExcludeFromMinesPlacement.Add(firstDiscoveredTile);
        }
        
        /// <summary>
        /// Draws min(bombsToPut, candidates) distinct cells without replacement; each pick removes
        /// its entry, so no cell gets two mines. Example: 10 mines with 6 candidates set 6; 0 mines
        /// set none. Only IsBobm is set here; counts come from CalsBombsCountForEachTile.
        /// </summary>
        protected virtual void SetupMines(int bombsToPut)
        {
            Random rnd = new Random();
            List<String> plx = GetAvailableTilesToPlaceMines(); //список пустых квадратов как "x;y"
            List<String> listoffmods = new List<String>(); //список выбранных координат для установки мин как "x;y"
            int listSize, i, indexInCurrentlist;
            listSize = Math.Min(bombsToPut, plx.Count);
            for (i = 0; i < listSize; i++)
            {
                indexInCurrentlist = rnd.Next(plx.Count);
                listoffmods.Add(plx[indexInCurrentlist]);
                plx.RemoveAt(indexInCurrentlist);
            }
            String[] coords;
            foreach (String l in listoffmods)
            {
                // Entries are "i;j" strings built by AddTileForMinePlacement, parsed back to
                // column and row.
                coords = l.Split(new[] { ';' });

                _tiles[int.Parse(coords[0])][int.Parse(coords[1])].IsBobm = true;
            }
        }

        /// <summary>
        /// Candidates are all non-empty tiles in column order, minus the exclusion list.
        /// </summary>
        private List<string> GetAvailableTilesToPlaceMines()
        {
            List<string> tilesToChooseForMines = new List<string>();

            for (short i = 0; i < _tiles.Count; i++)
                for (short j = 0; j < _tiles[i].Count; j++)
                {
                    if (_tiles[i][j].State != TileStates.empty)
                        tilesToChooseForMines = AddTileForMinePlacement(tilesToChooseForMines, _tiles[i][j]);
                }

            return tilesToChooseForMines;
        }

        /// <summary>
        /// Appends the tile as "i;j" unless it is in the exclusion list; with no exclusion list
        /// every tile passed in is added. Returns the same list it was given.
        /// </summary>
        protected virtual List<string> AddTileForMinePlacement(List<string> tilesToChooseForMines, ITile tile)
        {
            if (TilesToExcludeFromMinesPlacement != null && TilesToExcludeFromMinesPlacement.Count > 0)
            {
                // if this tile is near tile that user was clicked then skip it.
                if (TilesToExcludeFromMinesPlacement.IndexOf(tile) == -1)
                    tilesToChooseForMines.Add(tile.IndexI + ";" + tile.IndexJ);
            }
            else
                tilesToChooseForMines.Add(tile.IndexI + ";" + tile.IndexJ);

            return tilesToChooseForMines;
        }

        public virtual void TileOnSelectEvent(ITile tile)
        {
        }

        /// <summary>
        /// Default behaivour for select tile
        /// </summary>
        /// <param name="tile">Tile to check</param>
        protected virtual bool SelectTile(ITile tile)
        {
            // Base digging changes nothing and reports no change; the dig rules come from an
            // overriding engine.
            return false;
        }

        /// <summary>
        /// Cycles hidden to flagged, flagged to questionable, questionable to hidden; tiles in any
        /// other state are left as they are.
        /// </summary>
        protected virtual bool MarkTile(ITile tile)
        {
            if (tile.State == TileStates.hidden)
                return MarkTileByState(tile, TileStates.flagged);

            else if (tile.State == TileStates.flagged)
                return MarkTileByState(tile, TileStates.questionable);

            else if (tile.State == TileStates.questionable)
                return MarkTileByState(tile, TileStates.hidden);

            return false;
        }

        /// <summary>
        /// Toggles one mark: a flagged request on a flagged tile hides it, otherwise it flags it,
        /// and questionable works the same way. Any other requested state maps to none and changes
        /// nothing. Example: a questionable tile with a flagged request becomes flagged.
        /// </summary>
        protected virtual bool MarkTileOrRemoveMark(ITile tile, TileStates NewState)
        {
            TileStates? newTileState = TileStates.none;
            if (NewState == TileStates.flagged)
                newTileState = tile.State == TileStates.flagged ? TileStates.hidden : TileStates.flagged;
            else if (NewState == TileStates.questionable)
                newTileState = tile.State == TileStates.questionable ? TileStates.hidden : TileStates.questionable;


            if (newTileState != TileStates.none)
                return MarkTileByState(tile, (TileStates)newTileState);

            return false;
        }

        /// <summary>
        /// Returns false when the tile already has the state. Placing a flag or a sign plays its
        /// own sound; moving to any other state plays REMOVE_FLAG if the tile was flagged and
        /// REMOVE_SIGN otherwise.
        /// </summary>
        protected virtual bool MarkTileByState(ITile tile, TileStates newState)
        {
            if (tile.State != newState)
            {
                if (newState == TileStates.flagged)
                    PlaySound("PLACE_FLAG");
                else if (newState == TileStates.questionable)
                    PlaySound("PLACE_SIGN");
                else if (tile.State == TileStates.flagged)
                    PlaySound("REMOVE_FLAG");
                else
                    PlaySound("REMOVE_SIGN");

                    
                tile.State = newState;
                NotifyTutorialEvent("MarkTileEvent");

                // Set rather than added, so this only records that marks were used at all this
                // round.
                this.Stats.SetValue(StatisticFields.UsingFlags.ToString(), 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chording manipulation use for release all tiles around (if under mouse tile has enought discovered bombs around).
        /// </summary>
        /// <param name="tile"> Tile on which clicked </param>
        protected virtual bool OpenTilesAround(ITile tile)
        {
            // restrict digs when player do chording action.
            if (!restrictController.IsAvailableDigs())
            {
                PlaySound("NOT_AVAILABLE_ACTION");
                return false;
            }

            // Empty unless the tile's number equals its count of flagged and revealed-bomb
            // neighbors.
            List<ITile> tiles = GetTilesToOpenAroundTile(tile);
            int queryTilesSize = tiles.Count;
            int selectedTileOnAction = 0;
            // Stops as soon as a selection ends the game; tiles already waiting in the opening
            // queue are skipped so they are not selected twice.
            for (int i = 0; i < queryTilesSize && !_gameover; i++)
            {
                if (!areaOpeningController.IsTileInQuery(tiles[i]))
                {
                    bool isSelected = SelectTileFromOpenTilesAround(tiles[i]);
                    if(isSelected)
                        selectedTileOnAction++;

                }
            }

            // For TriggerBombs engines, chording adds no dig statistics and runs no restriction
            // checks.
            if (selectedTileOnAction > 0 && EngineType != EngineTypes.TriggerBombs)
            {
                this.Stats.AddToValue(StatisticFields.DigsCount.ToString(), selectedTileOnAction);

                // If the restrictions leave no action at all, the round ends as lost through
                // GameoverByOverAbilities.
                if (!_gameover && !restrictController.IsAnyActionAvailable())
                    GameoverByOverAbilities();

                restrictController.CheckNotification(tile, "RestrictDigs");
            }

            // The activator is set and the animation started even when nothing was selected;
            // AnimateOpeningTiles does nothing on an empty queue.
            areaOpeningController.ActivatorTile = tile;
            AnimateOpeningTiles();
            return selectedTileOnAction > 0;
        }

        /// <summary>
        /// Recursive flood fill: records the tile in the controller's cache, queues each hidden
        /// neighbor not yet cached or queued, and recurses into queued neighbors that are safe with
        /// zero bombs around. Returns how many tiles were queued. Example: three hidden neighbors,
        /// one a zero with two further new hidden neighbors, give 3 + 2 = 5.
        /// </summary>
        protected virtual int DiscoveryNeugboursTiles(ITile tile)
        {
            // A tile already cached contributes nothing, which keeps the recursion from revisiting
            // tiles.
            if (areaOpeningController.IsCashedTile(tile))
                return 0;

            areaOpeningController.CashOpenedTile(tile);
            int openedNeugbors = 0;
            ITile neugborTile;
            foreach (Windows.Foundation.Point neugbor in tile.NeighborTiles)
            {
                neugborTile = _tiles[(int)neugbor.X][(int)neugbor.Y];
                if (neugborTile.State == TileStates.hidden && !areaOpeningController.IsCashedTile(neugborTile) && !areaOpeningController.IsTileInQuery(neugborTile))
                {
                    areaOpeningController.AddTile(neugborTile);
                    // Counted when queued, not when the tile is actually opened.
                    this.Stats.AddToValue(StatisticFields.DiscoveredTilesCount.ToString(), 1);
                    openedNeugbors++;
                    if (!neugborTile.IsBobm && neugborTile.BombsAroundCount == 0)
                        openedNeugbors += DiscoveryNeugboursTiles(neugborTile);
                }
            }
            return openedNeugbors;
        }

        /// <summary>
        /// Lists the in-board, non-empty cells of the 3x3 block around the tile, excluding the tile
        /// itself. Example on a full board: a corner tile gets 3, an edge tile 5, an interior tile
        /// 8.
        /// </summary>
        protected List<Windows.Foundation.Point> GetNeugborsIndexsList(ITile tile)
        {
            List<Windows.Foundation.Point> neugborsList = new List<Windows.Foundation.Point>();
            for (double i = tile.IndexI - 1; i <= (tile.IndexI + 1); i++)
            {
                for (double j = tile.IndexJ - 1; j <= (tile.IndexJ + 1); j++)
                    if (i >= 0 && j >= 0 && i < BoardWidth && j < BoardHeight)
                        if (tile.IndexI != i || tile.IndexJ != j)
                        {
                            if (_tiles[(int)i][(int)j].State != TileStates.empty)
                                neugborsList.Add(new Windows.Foundation.Point(i, j));
                        }
            }
            return neugborsList;
        }

        /// <summary>
        /// Fills every tile's NeighborTiles; all tiles must already sit in _tiles, because neighbor
        /// states are checked while listing.
        /// </summary>
        protected void SetTilesNeugborsInternal()
        {
            foreach (List<ITile> rows in _tiles)
                foreach (ITile tile in rows)
                {
                    tile.NeighborTiles = GetNeugborsIndexsList(tile);
                }
        }

        /// <summary>
        /// external method for template
        /// </summary>
        /// <returns></returns>
        protected List<ITile> GetBombsList()
        {
            List<ITile> bombsinfo = new List<ITile>();
            foreach (List<ITile> rows in _tiles)
                bombsinfo.AddRange(rows.Where(t => t.IsBobm).ToList());
            return bombsinfo;
        }

        /// <summary>
        /// True if some discovered, safe, numbered tile could chord now: its flagged and
        /// revealed-bomb neighbors match its number and it still has hidden neighbors.
        /// </summary>
        public bool IsAnySuccessChordingAvailable()
        {
            foreach (List<ITile> rows in _tiles)
                foreach (ITile tile in rows)
                {
                    if (!tile.IsBobm && tile.State == TileStates.discovered && tile.BombsAroundCount > 0)
                    {
                        List<ITile> tiles = GetTilesToOpenAroundTile(tile);
                        if (tiles.Count > 0)
                            return true;
                    }
                }
            return false;
        }


        /// <summary>
        /// Chording rule: counts neighbors that are flagged or are discovered bombs, and returns
        /// the hidden neighbors only when that count equals the tile's number. Questionable
        /// neighbors are neither counted nor returned. Example: a 2 with one flag, one revealed
        /// bomb and three hidden neighbors returns those three; with only one flag it returns none.
        /// </summary>
        protected virtual List<ITile> GetTilesToOpenAroundTile(ITile tile)
        {
            List<ITile> tiles = new List<ITile>();
            int selectedTiles = 0;
            ITile neugbor;
            foreach (Windows.Foundation.Point neugborcoord in tile.NeighborTiles)
            {
                neugbor = _tiles[(int)neugborcoord.X][(int)neugborcoord.Y];
                if (neugbor.State == TileStates.hidden)
                {
                    tiles.Add(neugbor);
                }
                else if (neugbor.State == TileStates.flagged || (neugbor.State == TileStates.discovered && neugbor.IsBobm))
                {
                    selectedTiles += 1;
                }

            }
            if (tile.BombsAroundCount != selectedTiles)
                tiles = new List<ITile>();

            return tiles;
        }

        /// <summary>
        /// Counts mines in the 3x3 block around the tile, clipped to the board and skipping the
        /// tile itself, so the result is 0 to 8.
        /// </summary>
        protected virtual byte GetBombCountAroundTile(ITile tile)
        {
            byte bombCount = 0;
            for (int i = (tile.IndexI - 1); i < (tile.IndexI + 2); i++)
            {
                for (int j = (tile.IndexJ - 1); j < (tile.IndexJ + 2); j++)
                {
                    if (i >= 0 && j >= 0 && i < BoardWidth && j < BoardHeight)
                        if (tile.IndexI != i || tile.IndexJ != j)
                        {
                            if (_tiles[i][j].IsBobm)
                                bombCount++;
                        }
                }
            }
            return bombCount;
        }

        /// <summary>
        /// Recomputes every tile's count over BoardWidth by BoardHeight and refreshes only tiles
        /// whose count changed.
        /// </summary>
        public virtual void CalsBombsCountForEachTile()
        {
            int len1 = BoardWidth;
            for (short i = 0; i < len1; i++)
            {
                int len2 = BoardHeight;
                for (short j = 0; j < len2; j++)
                {
                    ITile t = _tiles[i][j];
                    short prev = t.BombsAroundCount;
                    t.BombsAroundCount = GetBombCountAroundTile(t);
                    if (prev != t.BombsAroundCount)
                        t.ForceRefreshState();
                }
            }
        }
        #endregion

        #region SOUND_MANAGER
        public void PlaySound(string soundID)
        {
            // Muted while big-area animation is off, as during RestoreLevel, so replaying a save
            // makes no sound.
            if (areaOpeningController.TurnOffAnimationBigArea)
                return;

            if (playSoundEvent == null)
                return;

            playSoundEvent(soundID);
        }

        /// <summary>
        /// Appends a random number below randomAppendix to the id, e.g. "DIG" with 3 gives DIG0,
        /// DIG1 or DIG2, and plays that sound through EngineManagers.Sounds with the given pan. It
        /// plays only when a SoundEvent subscriber exists; 0 or 1 always appends 0, and a negative
        /// value makes Random.Next throw.
        /// </summary>
        public void PlaySound(string soundID, int randomAppendix, float pan = 0)
        {
            if (areaOpeningController.TurnOffAnimationBigArea)
                return;

            if (playSoundEvent == null)
                return;

            string realSoundId = soundID + new Random().Next(randomAppendix);
            var sound = EngineManagers.Sounds.GetSound(realSoundId);
            sound.Pan = pan;

            sound.Play();
        }
        #endregion

        /// <summary>
        /// BoardWidth and BoardHeight are required keys, and a missing one throws
        /// KeyNotFoundException; LevelShape is optional.
        /// </summary>
        protected void SetBoardShape()
        {
            this.shapeController.SetBoardDimension(this.LevelData["BoardWidth"], this.LevelData["BoardHeight"]);
            if (this.LevelData.ContainsKey("LevelShape"))
                this.shapeController.SetShape(this.LevelData["LevelShape"]);
            else
                this.shapeController.SetDefaultShape();
        }

        /// <summary>
        /// Each key present switches partial opening on; later checks overwrite the mode, so either
        /// flag key leaves it in OpeningForPlaceFlags. This method never switches it off. The
        /// percent is capped at 100.
        /// </summary>
        protected void SetupPartiallyOpeningController()
        {
            if (this.LevelData.ContainsKey("PartiallyOpening"))
            {
                this.partiallyOpeningController.Enabled = true;
                this.partiallyOpeningController.Mode = PartiallyOpenBoardController.PartiallyOpeningModes.RandomTiles;
                this.partiallyOpeningController.OpeningPercent = Math.Min(100, this.LevelData["PartiallyOpening"]);
            }

            if (this.LevelData.ContainsKey("PartiallyOpeningForPlaceFlag"))
            {
                this.partiallyOpeningController.Enabled = true;
                this.partiallyOpeningController.Mode = PartiallyOpenBoardController.PartiallyOpeningModes.OpeningForPlaceFlags;
                this.partiallyOpeningController.FlagsCoundToPlace = this.LevelData["PartiallyOpeningForPlaceFlag"];
            }

            if (this.LevelData.ContainsKey("PartiallyOpeningForPlaceNontrivialFlag"))
            {
                this.partiallyOpeningController.Enabled = true;
                this.partiallyOpeningController.Mode = PartiallyOpenBoardController.PartiallyOpeningModes.OpeningForPlaceFlags;
                this.partiallyOpeningController.NontrivialFlagsCoundToPlace = LevelData["PartiallyOpeningForPlaceNontrivialFlag"];
            }
        }

        /// <summary>
        /// IsUserWin is set before OnGameCompleted so the game-over event reports a win.
        /// </summary>
        protected void GameWin()
        {
            PlaySound("WIN_OPEN_LAST_TILE");
            IsUserWin = true;
            OnGameCompleted();
        }

        /// <summary>
        /// Ends the round as a loss once; calls after game over do nothing.
        /// </summary>
        protected void GameoverManual()
        {
            if (!_gameover)
            {
                // If no mine has been placed yet, mines are laid out as if the first dig were
                // Tiles[0][0], so there is a bomb to reveal.
                if(NeedExecuteCalsBombsAroundTiles)
                    UserFirstDiscoveryTile(Tiles[0][0]);

                // The first bomb without a flag is revealed as the detonator; none is shown if
                // every bomb is flagged.
                detonatorTile =MinesweeperCoreUtils.GetFirstNotFlaggedBombTile(this);
                if (detonatorTile != null)
                    detonatorTile.State = TileStates.discovered;

                GameOver();
            }
        }

        protected void GameoverByOverAbilities()
        {
            GameoverManual();
        }

        protected virtual void GameOver()
        {
            OnGameCompleted();
        }

        /// <summary>
        /// Common end of a round. The opening queue is finished first so the board is final before
        /// statistics read it; statistics read Timer before it stops; the score is computed after
        /// the statistics, then the builder gets the iteration and listeners are told about stage
        /// GameoverStart.
        /// </summary>
        protected void OnGameCompleted()
        {
            areaOpeningController.ForceFinishOpening();

            _gameover = true;
            _running = false;
            CalculateStatisticInfo();
            if (Timer != null)
                Timer.Stop();

            score.CalculateScore(this);

            builder.UpdateBuilderForIteration(levelController.CurrentIteration);

            gameOverStage = GameOverStages.GameoverStart;
            NotifyGameoverEvent();
            NotifyTutorialEvent("gameOverStart");
            DispatchChangeState(new EngineUpdateEventParams{ Action = EngineUpdateAction.GameCompleted, Saveprogress = true });
        }

        /// <summary>
        /// Second stage of game over, raised at most once per round; only Clear or ResetLevel let
        /// it fire again.
        /// </summary>
        public void GameEndAnimationComplete()
        {
            if (gameOverStage != GameOverStages.GameoverEnd)
            {
                gameOverStage = GameOverStages.GameoverEnd;
                NotifyGameoverEvent();
                NotifyTutorialEvent("gameOverEnd");
            }
        }

        #region STATE
        public Boolean IsGameInProgress
        {
            get
            {
                // True once the builder has recorded any action.
                return builder.Actions.Count > 0;
            }
        }
        /// <summary>
        /// Returns an empty string when there is no builder.
        /// </summary>
        public virtual String GetGameState()
        {
            if (builder != null)
            {
                string res = builder.GetEngineState();
                return res;
            }
            return "";
        }

        /// <summary>
        /// Full teardown before a new or restored level; unlike ResetLevel, it destroys all tiles.
        /// OnClearEvent fires before the tiles are destroyed, so handlers still see the old board.
        /// </summary>
        public virtual void Clear()
        {
            resetedLevelSession = false;
            gameOverStage = GameOverStages.None;
            this.levelController.Clear();
            this.Stats.Dispose();
            this.Timer.Reset();
            _gameover = false;
            IsUserWin = false;
            _running = false;

            score.Clear();
            builder.Clear();
            detonatorTile = null;
            areaOpeningController.Clear();

            if (onClearEvent != null)
                onClearEvent(this);

            ClearTiles();
        }

        /// <summary>
        /// Destroys each tile, then empties each column and finally the outer list.
        /// </summary>
        private void ClearTiles()
        {
            int len1 = _tiles.Count;
            for (short i = 0; i < len1; i++)
            {
                int len2 = _tiles[i].Count;
                for (short j = 0; j < len2; j++)
                {
                    ITile t = _tiles[i][j];
                    t.destroy();
                }

                _tiles[i].Clear();
            }

            _tiles.Clear();
        }

        /// <summary>
        /// Stops the opening controller from calling back into this engine, releases the builder,
        /// then clears everything.
        /// </summary>
        public virtual void Destroy()
        {
            levelController.Destroy();
            partiallyOpeningController.Destoy();
            areaOpeningController.OpeningCompleted -= OnTilesOpeningAnimationCompleted;
            if (builder != null)
                builder.DeleteInstance();
            Clear();
        }
        #endregion

        public void NotifyTutorialEvent(string eventType)
        {
            if (tutorialEvent != null)
                tutorialEvent(eventType);
        }

        protected void DispatchUpdate()
        {
            if (onOnUpdateInfoEvent != null)
                onOnUpdateInfoEvent(this);
        }

        public void DispatchChangeState(EngineUpdateEventParams eventPrm)
        {
            if (onChangeState != null)
                onChangeState(this, eventPrm);
        }

        /// <summary>
        /// Like the other overload, sends nothing when OnChangeState has no subscribers.
        /// </summary>
        public void DispatchChangeState(EngineUpdateAction action, List<string> prms = null)
        {
            if (onChangeState != null)
                onChangeState(this, new EngineUpdateEventParams { Action = action, Params = prms });
        }

        private void NotifyGameoverEvent()
        {
            if (onGameOverEvent != null)
                onGameOverEvent(this, IsUserWin, gameOverStage);
        }

        /// <summary>
        /// Pre-start listeners always run before start listeners.
        /// </summary>
        protected void NotifyLevelStart()
        {
            if (onPreStartLevelEvent != null)
                onPreStartLevelEvent(); 
            
            if (onStartLevelEvent != null)
                onStartLevelEvent();
        }

        /// <summary>
        /// Walks all tiles once. Example: three flags, two on mines and one on a safe tile, give
        /// CorrectlyFlaggedCount 2 and IncorrectFlaggedCount 1; UncoveredTiles counts every
        /// discovered tile, bombs included.
        /// </summary>
        protected virtual void CalculateStatisticInfo()
        {
            int correctlyFlagged = 0;
            int incorrectlyFlagged = 0;
            int uncoveredTiles = 0;
            ITile tile;
            for (short i = 0; i < _tiles.Count; i++)
                for (short j = 0; j < _tiles[i].Count; j++)
                {
                    tile = _tiles[i][j];
                    if (tile.State == TileStates.discovered)
                        uncoveredTiles++;

                    if (tile.IsBobm)
                    {
                        if (tile.State == TileStates.flagged)
                            correctlyFlagged++;
                    }
                    else if (tile.State == TileStates.flagged)
                        incorrectlyFlagged++;
                }

            int lockedMines = MinesweeperCoreUtils.GetCountOfLockedOrFlaggedMines(this);
            this.Stats.SetValue(StatisticFields.LockMinesCount.ToString(), lockedMines);
            this.Stats.SetValue(StatisticFields.CorrectlyFlaggedCount.ToString(), correctlyFlagged);
            this.Stats.SetValue(StatisticFields.IncorrectFlaggedCount.ToString(), incorrectlyFlagged);
            this.Stats.SetValue(StatisticFields.UncoveredTiles.ToString(), uncoveredTiles);
            // MinesRemained is set to the total BombCount, not reduced by flags.
            this.Stats.SetValue(StatisticFields.MinesRemained.ToString(), BombCount);
            // Timer.TimeSpend is divided by 1000 for the Time field.
            this.Stats.SetValue(StatisticFields.Time.ToString(), Timer.TimeSpend / 1000);
            this.Stats.SetValue(StatisticFields.ActionsSpeed.ToString(), MinesweeperCoreUtils.CalculateActionsSpeed(builder.Actions));
        }


        #region BOARD_SIZE
        public List<List<ITile>> Tiles
        {
            get
            {
                return _tiles;
            }

            set
            {
                _tiles = value;
            }
        }
        /// <summary>
        /// BoardWidth bounds the outer index i and BoardHeight the inner j.
        /// </summary>
        public int BoardWidth
        {
            get;set;
        }

        public int BoardHeight
        {
            get; set;
        }

        public int BombCount
        {
            get;set;
        }
        #endregion

        #region MACHINE_STATES
        public Boolean IsUserWin
        {
            get
            {
                return _isUserWin;
            }
            set
            {
                _isUserWin = value;
            }
        }

        public Boolean IsGameOver
        {
            get
            {
                return _gameover;
            }
        }
        public Boolean IsRunning
        {
            get
            {
                return _running;
            }

        }

        public Boolean BlockClicks
        {
            get;
            set;
        }

        /// <summary>
        /// Input is accepted only while the round is running and not over, with BlockClicks off and
        /// no tutorial lock.
        /// </summary>
        public Boolean IsManipulationEnable
        {
            get
            {
                return !_gameover && _running && !BlockClicks && !TutorialParams.LockedByTutorial;
            }
        }

        /// <summary>
        /// Returns the controller's TurnOffAnimationBigArea flag as it is, so it is true while
        /// big-area animation is off.
        /// </summary>
        public Boolean IsOpeningAnimationEnabled
        {
            get
            {
                return this.areaOpeningController.TurnOffAnimationBigArea;
            }
        }

        /// <summary>
        /// Derived engines override this; OpenTilesAround treats TriggerBombs differently.
        /// </summary>
        public virtual EngineTypes EngineType
        {
            get
            {
                return EngineTypes.Classic;
            }
        }
        #endregion

        /// <summary>
        /// Null until the first dig places the mines.
        /// </summary>
        public ITile FirstDiscoveredTile
        {
            get
            {
                return this.firstDiscoveredTile;
            }
        }

        public GameOverStages GameOverStage
        {
            get
            {
                return gameOverStage;
            }
        }
    }
}
