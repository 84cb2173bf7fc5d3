/*
 * Runs a deduction-only minesweeper solve from the first clicked tile. Where deduction stalls, it
 * removes mines until the target tiles are reached; in a second mode it instead counts how many
 * flags deduction alone can place. The ITile grid is mirrored into TileSolver objects, and opening
 * the first tile flood-fills zero tiles and queues numbered ones in tilesToSolve.
 * SolveTilesInQueue applies single-tile rules until stuck, then TryToOpenPairTiles compares
 * overlapping neighbours; when that also stalls, TryToRemoveMine clears a mine near the whiteWay
 * tiles, rewinds the board and starts again from the first tile. Reaching the last target tile, or
 * emptying the queue, raises OnBoardDone(true); the target case first puts back some removed mines
 * at random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using MinerCoreModul.engine.tile;
using System.Threading.Tasks;

namespace MinesweeperCore.Solver
{
    public class BoardSolver
    {
        private const int ANIMATION_DELAY = 0;

        /// <summary>
        /// Counts distinct tiles flagged in this run; only a tile found in neither flag list
        /// increments it, so a tile moved between flaggedTiles and flaggedNontrivialTiles is
        /// counted once.
        /// </summary>
        private int flagsPlaced;
        /// <summary>
        /// Tiles flagged by the single-tile and all-hidden rules. SolveBoardToDefinitelyPlaceFlags
        /// keeps this list via Clear(false), so tiles already listed are not counted again there.
        /// </summary>
        private List<ITile> flaggedTiles;
        /// <summary>
        /// Tiles flagged by the pair rule in TryToOpenPairTiles. Adding a tile to either flag list
        /// removes it from the other, so it sits in at most one.
        /// </summary>
        private List<ITile> flaggedNontrivialTiles;
        /// <summary>
        /// Solver grid built in the board's list order and indexed [IndexI][IndexJ]; neighbour
        /// Points are read with X as the first index and Y as the second.
        /// </summary>
        private List<List<TileSolver>> tiles;
        /// <summary>
        /// Used as a set of tiles the zero-tile flood has already expanded, which keeps
        /// DiscoveryNeugboursTile from revisiting them.
        /// </summary>
        private Dictionary<TileSolver, bool> autoOpenedTiles;
        /// <summary>
        /// Settled tiles; GetListOpenedTiles reports from this list.
        /// </summary>
        private List<TileSolver> tilesDone;
        /// <summary>
        /// Work queue of discovered numbered tiles whose neighbours are not all resolved. Entries
        /// are appended while the queue is being scanned and removed when moved to tilesDone.
        /// </summary>
        private List<TileSolver> tilesToSolve;
        /// <summary>
        /// Holds the caller's whiteWay list itself, so Clear empties the list the caller passed;
        /// TryToRemoveMine measures distances to these tiles.
        /// </summary>
        private List<BasicTile> whiteWayTiles;
        /// <summary>
        /// Each tile's state when the grid was built; RestoreInitialState rewinds the board to it
        /// after a mine is removed.
        /// </summary>
        private List<List<TileStates>> initialTileStates;

        /// <summary>
        /// Copy taken by the setter, used to refill tilesToFindWaySurely when a restart rewinds the
        /// board.
        /// </summary>
        private List<BasicTile> tilesToFindWaySurelyInitial;
        /// <summary>
        /// The setter keeps the caller's list, which checkSolverDone shrinks as targets open, plus
        /// a separate copy. SolveBoard never assigns it, yet checkSolverDone reads it whenever an
        /// opened tile is a BasicTile.
        /// </summary>
        public List<BasicTile> TilesToFindWaySurely
        {
            get
            {
                return tilesToFindWaySurely;
            }
            set
            {
                tilesToFindWaySurely = value;
                tilesToFindWaySurelyInitial = new List<BasicTile>();
                foreach (var tile in tilesToFindWaySurely)
                {
                    tilesToFindWaySurelyInitial.Add(tile);
                }
            }
        }

        public List<ITile> FlaggedTiles
        {
            get
            {
                return flaggedTiles;
            }
        }

        public List<ITile> FlaggedNontrivialTiles
        {
            get
            {
                return flaggedNontrivialTiles;
            }
        }

        private List<BasicTile> tilesToFindWaySurely;

        /// <summary>
        /// Tiles whose mine TryToRemoveMine cleared; ReturnRemovedMinesBack draws from here.
        /// </summary>
        private List<TileSolver> removedTiles;
        private int minesToReturn;

        /// <summary>
        /// Once flagsPlaced reaches this, TryToOpenTile and TryToOpenPairTiles return without work.
        /// Only SolveBoardToDefinitelyPlaceFlags sets it below Int32.MaxValue.
        /// </summary>
        private int maxFlagsToPlace = Int32.MaxValue;
        /// <summary>
        /// False in flag-counting mode; ANDed with animateSolve to form SetState's second argument
        /// whenever a tile is flagged.
        /// </summary>
        private bool allowPlaceFlags = true;

        /// <summary>
        /// Set when the last target opens or the queue empties; every solving step checks it first,
        /// so nested recursion unwinds quickly.
        /// </summary>
        private bool solverIsDone = false;

        private bool animateSolve = true;

        /// <summary>
        /// Used only to choose which removed mines go back.
        /// </summary>
        private readonly Random randomSupplier;

        /// <summary>
        /// Restart point: each rewind after a mine removal reopens this tile.
        /// </summary>
        private ITile firstTile;

        /// <summary>
        /// Raised with true when the last target opens or the queue empties.
        /// </summary>
        public event BoardSolvingDone OnBoardDone;
        /// <summary>
        /// Raised after mines are removed or returned.
        /// </summary>
        public event RecalculateMinesAroundNumbers OnRecalculateMinesAroundNumbers;
        /// <summary>
        /// Raised each time the solver shows a tile as discovered, from OpenTile and OpenTileUI.
        /// </summary>
        public event OpenedTileEvent OnOpenTileEvent;
        /// <summary>
        /// Raised only for tiles newly added to flaggedTiles, never for pair-rule flags.
        /// </summary>
        public event FlaggedTileEvent OnFlaggedTileEvent;

        /// <summary>
        /// The flag lists are created here, so Contains and Clear calls find them non-null before
        /// the first run.
        /// </summary>
        public BoardSolver(Random randomSupplier, bool animate = false)
        {
            animateSolve = animate;
            ResetFlaggedTiles();
            this.randomSupplier = randomSupplier;
        }

        /// <summary>
        /// Resets run state, builds the grid, opens the first clicked tile and drains the queue.
        /// The task from SolveTilesInQueue is not awaited; every await in this class targets its
        /// own methods, which hold no other awaits, so the work completes before SolveBoard
        /// returns.
        /// </summary>
        public void SolveBoard(List<List<ITile>> boardTiles, ITile firstClickedTile, List<BasicTile> whiteWay, int guessingMinesToReturn = 0)
        {
            flaggedTiles = new List<ITile>();
            flaggedNontrivialTiles = new List<ITile>();
            firstTile = firstClickedTile;
            tilesDone = new List<TileSolver>();
            tilesToSolve = new List<TileSolver>();
            autoOpenedTiles = new Dictionary<TileSolver, bool>();
            whiteWayTiles = whiteWay;
            removedTiles = new List<TileSolver>();
            minesToReturn = guessingMinesToReturn;
            // Cap and flag mode are reset because an earlier SolveBoardToDefinitelyPlaceFlags call
            // may have changed them.
            flagsPlaced = 0;
            maxFlagsToPlace = Int32.MaxValue;
            allowPlaceFlags = true;
            solverIsDone = false;
            ConvertTilesToTilesSolver(boardTiles);

            // A zero floods, a number is queued; a mine just stops, leaving the queue empty so the
            // run ends at once.
            OpenTile(tiles[firstTile.IndexI][firstTile.IndexJ]);

            SolveTilesInQueue();
        }

        /// <summary>
        /// Calls Destroy on solver tiles held in the queue, done list, flood set and removed list,
        /// empties them and drops the grid. With shouldResetFlaggedTiles false the two flag lists
        /// survive.
        /// </summary>
        public void Clear(bool shouldResetFlaggedTiles = true)
        {
            solverIsDone = false;

            if (shouldResetFlaggedTiles)
            {
                if (flaggedTiles != null)
                {
                    flaggedTiles.Clear();
                }

                if (flaggedNontrivialTiles != null)
                {
                    flaggedNontrivialTiles.Clear();
                }
            }

            if (tilesDone != null)
            {
                foreach (var tile in tilesDone)
                {
                    tile.Destroy();
                }
                tilesDone.Clear();
            }

            if (tilesToSolve != null)
            {
                foreach (var tile in tilesToSolve)
                {
                    tile.Destroy();
                }
                tilesToSolve.Clear();
            }

            if (autoOpenedTiles != null)
            {
                foreach (var tile in autoOpenedTiles.Keys)
                {
                    tile.Destroy();
                }
                autoOpenedTiles.Clear();
            }

            if (whiteWayTiles != null)
            {
                whiteWayTiles.Clear();
            }

            if (removedTiles != null)
            {
                foreach (var tile in removedTiles)
                {
                    tile.Destroy();
                }
                removedTiles.Clear();
            }

            if (tiles != null)
            {
                tiles.Clear();
                // With tiles null, UpdateTileState ignores updates and
                // SolveBoardToDefinitelyPlaceFlags rebuilds the grid.
                tiles = null;
            }
        }

        /// <summary>
        /// Empties both flag lists, creating them when missing, so later Contains calls never meet
        /// null.
        /// </summary>
        public void ResetFlaggedTiles()
        {
            if (flaggedTiles != null)
            {
                flaggedTiles.Clear();
            }
            else
            {
                flaggedTiles = new List<ITile>();
            }

            if (flaggedNontrivialTiles != null)
            {
                flaggedNontrivialTiles.Clear();
            }
            else
            {
                flaggedNontrivialTiles = new List<ITile>();
            }
        }

        /// <summary>
        /// Counts flags deduction alone can place, up to flagsCount, and returns flagsPlaced. The
        /// target and whiteWay lists are fresh and empty, so checkSolverDone never ends the run and
        /// TryToRemoveMine finds no tile; the run stops when the queue empties, the cap is hit or
        /// deduction stalls.
        /// </summary>
        public async Task<int> SolveBoardToDefinitelyPlaceFlags(List<List<ITile>> boardTiles, int flagsCount, ITile firstClickedTile)
        {
            Clear(false);
            flagsPlaced = 0;
            solverIsDone = false;
            tilesDone = new List<TileSolver>();
            tilesToSolve = new List<TileSolver>();
            tilesToFindWaySurely = new List<BasicTile>();
            autoOpenedTiles = new Dictionary<TileSolver, bool>();
            whiteWayTiles = new List<BasicTile>();
            allowPlaceFlags = false;
            maxFlagsToPlace = flagsCount;
            firstTile = firstClickedTile;

            // Clear(false) has just set tiles to null, so the grid and initial states are rebuilt
            // from boardTiles.
            if (tiles == null)
            {
                ConvertTilesToTilesSolver(boardTiles);
            }
            OpenTile(tiles[firstTile.IndexI][firstTile.IndexJ]);

            await SolveTilesInQueue();

            return flagsPlaced;
        }

        /// <summary>
        /// Mirrors a state change made outside the solver into its grid, passing false as
        /// SetState's second argument; it does nothing when no grid exists.
        /// </summary>
        public void UpdateTileState(int indexI, int indexJ, TileStates newState)
        {
            if (tiles != null)
            {
                tiles[indexI][indexJ].SetState(newState, false);
            }
        }

        /// <summary>
        /// Applies the single-tile rule until a full pass makes no progress, then hands over to the
        /// pair rule if tiles remain. An empty queue ends the run with OnBoardDone(true).
        /// </summary>
        private async Task<bool> SolveTilesInQueue()
        {
            if (solverIsDone)
            {
                return true;
            }

            for (int i = 0; i < tilesToSolve.Count; ++i)
            {
                var tile = tilesToSolve[i];
                var openStatus = await TryToOpenTile(tile);
                if (openStatus)
                {
                    // Progress may have added or removed queue entries, so the scan restarts at
                    // index 0; the loop ends only after a pass where no tile progressed.
                    i = -1;
                }
            }

            if (tilesToSolve.Count > 0)
            {
                await TryToOpenPairTiles();
            }
            else
            {
                solverIsDone = true;
                if (OnBoardDone != null)
                {
                    OnBoardDone(true);
                }
            }

            return true;
        }

        /// <summary>
        /// Pair rule. For each queued tile1 whose still-needed mines equal its hidden neighbours,
        /// all of those are flagged and solving restarts. Otherwise each queued neighbour tile2 is
        /// compared with tile1 through their shared hidden cells to open or flag tile2's other
        /// hidden cells.
        /// </summary>
        private async Task<bool> TryToOpenPairTiles()
        {
            if (solverIsDone)
            {
                return true;
            }

            if (flagsPlaced >= maxFlagsToPlace)
            {
                return true;
            }

            var isChanged = false;
            for (int i = 0; i < tilesToSolve.Count; ++i)
            {
                var tile1 = tilesToSolve[i];
                var bombsAround1 = tile1.BombsAroundCount;
                var flaggedTilesAround1 = GetFlaggedTilesAround(tile1);
                // The number of mines tile1 still needs: its number minus the flags around it. At
                // zero there is nothing to deduce.
                var minesNeededAround1 = bombsAround1 - flaggedTilesAround1.Count;
                if (minesNeededAround1 == 0)
                {
                    continue;
                }
                // Only hidden, non-special neighbours are returned; flagged cells are not in the
                // hidden state.
                var untouchableTilesAround1 = GetHiddenTilesAround(tile1, true);

                // Each hidden neighbour gets the same share: 1 mine needed among 2 cells gives
                // 0.5, and 2 among 2 gives 1, meaning every cell is a mine.
                var probaility1 = (double)minesNeededAround1 / (double)untouchableTilesAround1.Count;

                Dictionary<TileSolver, double> probByUnTouchableTiles1 = new Dictionary<TileSolver, double>();
                foreach (var tileAround1 in untouchableTilesAround1)
                {
                    if (probaility1 == 1)
                    {
                        tileAround1.SetState(TileStates.flagged, allowPlaceFlags && animateSolve);
                        if (!flaggedTiles.Contains(tileAround1.Tile))
                        {
                            flaggedTiles.Add(tileAround1.Tile);
                            AddFlaggedTile(tileAround1);
                            if (flaggedNontrivialTiles.Contains(tileAround1.Tile))
                            {
                                flaggedNontrivialTiles.Remove(tileAround1.Tile);
                            }
                            else
                            {
                                ++flagsPlaced;
                            }
                        }

                        // The cap only ends this inner loop; the checks at the top of the rule
                        // methods stop further work.
                        if (flagsPlaced >= maxFlagsToPlace)
                        {
                            break;
                        }
                    }
                    else
                    {
                        probByUnTouchableTiles1.Add(tileAround1, probaility1);
                    }
                }

                // tile1 is settled, so it leaves the queue and the scan restarts through
                // SolveTilesInQueue instead of continuing this loop.
                if (probaility1 == 1)
                {
                    tilesToSolve.Remove(tile1);
                    AddTileToDone(tile1);
                    await SolveTilesInQueue();
                    return true;
                }

                var tilesAround1 = GetTilesToSolveAround(tile1);

                foreach (var tileAround1 in tilesAround1)
                {
                    var bombsAround2 = tileAround1.BombsAroundCount;
                    var flaggedTilesAround2 = GetFlaggedTilesAround(tileAround1);
                    var minesNeededAround2 = bombsAround2 - flaggedTilesAround2.Count;
                    var hiddenTilesAround2 = GetHiddenTilesAround(tileAround1, true);
                    // Ends as the sum of tile1's shares over the shared cells, i.e. markedCnt
                    // times probaility1.
                    var probabilityByIntersectedUntouchable = 0.0;
                    var markedCnt = 0;
                    // Cells shared with tile1 are taken out of hiddenTilesAround2, which leaves
                    // only the cells unique to the neighbour. The list shrinks while it is walked,
                    // so k = -1 rescans it from the start.
                    for (var k = 0; k < hiddenTilesAround2.Count; ++k)
                    {
                        var hiddenTileAround2 = hiddenTilesAround2[k];
                        if (probByUnTouchableTiles1.ContainsKey(hiddenTileAround2))
                        {
                            probabilityByIntersectedUntouchable += probByUnTouchableTiles1[hiddenTileAround2];
                            hiddenTilesAround2.Remove(hiddenTileAround2);
                            k = -1;
                            ++markedCnt;
                        }
                    }

                    // Cells of tile1 outside the shared area; minMinesInIntersec1 is how many of
                    // tile1's needed mines must fall in the shared cells even if every outside
                    // cell held one.
                    var mineCntIndependentOffIntersec1 = probByUnTouchableTiles1.Count - markedCnt;
                    var minMinesInIntersec1 = minesNeededAround1 - mineCntIndependentOffIntersec1;
                    // Gate for applying the comparison. Example: tile1 needs 1 mine in A,B (0.5
                    // each) and tile2 needs 1 in A,B,C. Sharing A,B gives markedCnt 2, sum 1.0,
                    // outside count 0 and minimum 1; the tests pass as 1>=1, 0<1 and 1<2.
                    if ((minesNeededAround2 >= markedCnt || minMinesInIntersec1 >= minesNeededAround2)
                        && mineCntIndependentOffIntersec1 < minesNeededAround1
                        && (minesNeededAround2 < markedCnt || markedCnt >= probByUnTouchableTiles1.Count))
                    {
                        // Mines tile2 still needs outside the shared cells: its need minus the
                        // shared sum truncated to int. In the example, 1 - 1 = 0 over [C] gives 0,
                        // so C is opened; had tile2 needed 2, 2 - 1 = 1 over [C] gives 1, so C is
                        // flagged.
                        var bombsAroundIndependentOffIntersec2 = minesNeededAround2 - (int)probabilityByIntersectedUntouchable;
                        var percentByUntouchable = (double)bombsAroundIndependentOffIntersec2 / (double)hiddenTilesAround2.Count;

                        if (percentByUntouchable == 0)
                        {
                            foreach (var unopenTile in hiddenTilesAround2)
                            {
                                OpenTile(unopenTile);
                            }
                            isChanged = true;
                        }
                        else if (percentByUntouchable >= 1)
                        {
                            // Flags from this rule go to flaggedNontrivialTiles and raise no
                            // OnFlaggedTileEvent.
                            foreach (var unopenTile in hiddenTilesAround2)
                            {
                                unopenTile.SetState(TileStates.flagged, allowPlaceFlags && animateSolve);
                                if (!flaggedNontrivialTiles.Contains(unopenTile.Tile))
                                {
                                    flaggedNontrivialTiles.Add(unopenTile.Tile);
                                    if (flaggedTiles.Contains(unopenTile.Tile))
                                    {
                                        flaggedTiles.Remove(unopenTile.Tile);
                                    }
                                    else
                                    {
                                        ++flagsPlaced;
                                    }
                                }

                                if (flagsPlaced >= maxFlagsToPlace)
                                {
                                    break;
                                }
                            }
                            isChanged = true;
                        }

                        // After opening or flagging, a tile2 with no hidden neighbours left is
                        // settled.
                        var hiddenTilesLeftAround2 = GetHiddenTilesAround(tileAround1, true);
                        if (hiddenTilesLeftAround2.Count == 0)
                        {
                            tilesToSolve.Remove(tileAround1);
                            AddTileToDone(tileAround1);
                        }
                    }
                }
            }

            // Any change restarts from the single-tile rules; with none, deduction is stuck and a
            // mine is removed.
            if (isChanged)
            {
                await SolveTilesInQueue();
            }
            else
            {
                TryToRemoveMine();
            }

            return true;
        }

        /// <summary>
        /// Finds the queued tile nearest any whiteWay tile and clears the first mine among its
        /// neighbours in NeighborTiles order, then rewinds and solves again from the first tile. If
        /// there is no nearest tile or no neighbour is a mine, nothing happens and the run ends
        /// without OnBoardDone.
        /// </summary>
        private void TryToRemoveMine()
        {
            var closestTile = FindNearestTileToWhiteWay();
            if (closestTile == null)
            {
                return;
            }

            foreach (var indexTile in closestTile.NeighborTiles)
            {
                var tileSolver = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (tileSolver.IsBobm)
                {
                    // Both the board tile and its solver copy change, since the solver reads
                    // IsBobm from its own copy.
                    tileSolver.Tile.IsBobm = false;
                    tileSolver.IsBobm = false;
                    removedTiles.Add(tileSolver);

                    if (OnRecalculateMinesAroundNumbers != null)
                    {
                        OnRecalculateMinesAroundNumbers();
                    }

                    RestoreInitialState();
                    OpenTile(tiles[firstTile.IndexI][firstTile.IndexJ]);
                    // The returned task is not awaited; the chain has no other awaits, so it runs
                    // to completion here.
                    SolveTilesInQueue();
                    break;
                }
            }
        }

        /// <summary>
        /// Restores every solver tile to its snapshotted state, empties the queue, done list and
        /// flood set, and refills the targets from the saved copy. removedTiles and the flag lists
        /// are untouched, so removed mines stay removed across restarts.
        /// </summary>
        private void RestoreInitialState()
        {
            foreach (var verticalLine in tiles)
            {
                foreach (var tile in verticalLine)
                {
                    tile.SetState(initialTileStates[tile.IndexI][tile.IndexJ], animateSolve);
                }
            }

            tilesToSolve.Clear();
            tilesDone.Clear();
            autoOpenedTiles.Clear();
            tilesToFindWaySurely.Clear();
            foreach(var tile in tilesToFindWaySurelyInitial)
            {
                tilesToFindWaySurely.Add(tile);
            }
        }

        /// <summary>
        /// Queues each discovered, non-special neighbour of tile that is not already queued.
        /// </summary>
        private void AddNeighborsOfRemovedMineTileToSolveQueue(TileSolver tile)
        {
            foreach (var indexTile in tile.NeighborTiles)
            {
                var neighborTile = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (CheckIfWallOrStone(neighborTile.Tile))
                {
                    continue;
                }

                if (neighborTile.State == TileStates.discovered
                    && !tilesToSolve.Contains(neighborTile))
                {
                    tilesToSolve.Add(neighborTile);
                }
            }
        }

        /// <summary>
        /// Wall and stone tiles are whatever IsSpecialTile reports; the rule and flood scans skip
        /// them as neighbours.
        /// </summary>
        private bool CheckIfWallOrStone(ITile tile)
        {
            return tile.IsSpecialTile();
        }

        /// <summary>
        /// Checks every whiteWay and queued pair by squared Euclidean distance, which ranks like
        /// true distance without a square root; offsets (2,1) give 5. Strict &lt; keeps the first
        /// of equal pairs, and either list being empty returns null.
        /// </summary>
        private ITile FindNearestTileToWhiteWay()
        {
            int minDist = Int32.MaxValue;
            ITile closestTile = null;
            foreach (var whiteTile in whiteWayTiles)
            {
                var whiteIndI = whiteTile.IndexI;
                var whiteIndJ = whiteTile.IndexJ;
                foreach (var tileSolver in tilesToSolve)
                {
                    var tileSolverIndI = tileSolver.IndexI;
                    var tileSolverIndJ = tileSolver.IndexJ;
                    var iDist = tileSolverIndI - whiteIndI;
                    var jDist = tileSolverIndJ - whiteIndJ;
                    var currentDist = iDist * iDist + jDist * jDist;
                    if (currentDist < minDist)
                    {
                        minDist = currentDist;
                        closestTile = tileSolver.Tile;
                    }
                }
            }
            return closestTile;
        }

        /// <summary>
        /// Single-tile rule. Returns true when the tile was settled by opening or flagging its
        /// hidden neighbours, which makes SolveTilesInQueue rescan.
        /// </summary>
        private async Task<bool> TryToOpenTile(TileSolver tile)
        {
            if (solverIsDone)
            {
                return false;
            }

            if (flagsPlaced >= maxFlagsToPlace)
            {
                return false;
            }

            bool openingIsActive = false;
            var bombAround = tile.BombsAroundCount;
            // This local shadows the flaggedTiles field, which is reached through this below.
            List<TileSolver> flaggedTiles = new List<TileSolver>();
            List<TileSolver> unOpenTiles = new List<TileSolver>();
            foreach (var indexTile in tile.NeighborTiles)
            {
                var tileSolver = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (CheckIfWallOrStone(tileSolver.Tile))
                {
                    continue;
                }

                if (tileSolver.State == TileStates.flagged)
                {
                    flaggedTiles.Add(tileSolver);
                }
                else if (tileSolver.State == TileStates.hidden)
                {
                    unOpenTiles.Add(tileSolver);
                }
                else if (tileSolver.State == TileStates.discovered
                    && !tileSolver.IsBobm
                    && !tilesToSolve.Contains(tileSolver)
                    && !tilesDone.Contains(tileSolver))
                {
                    // Discovered non-mine neighbours met here join the queue, so the queue grows
                    // as opened areas are scanned.
                    tilesToSolve.Add(tileSolver);
                }
            }
            // All mines accounted for: number 2 with 2 flags and 3 hidden tiles opens those 3.
            if (flaggedTiles.Count == bombAround && unOpenTiles.Count > 0)
            {
                foreach (var unopenTile in unOpenTiles)
                {
                    OpenTile(unopenTile);
                }

                tilesToSolve.Remove(tile);
                AddTileToDone(tile);
                openingIsActive = true;
            }
            else
            {
                var flagsNeed = bombAround - flaggedTiles.Count;
                // Every hidden neighbour must be a mine: number 3, 1 flag and 2 hidden gives
                // flagsNeed 2, so both are flagged. With no hidden neighbours left the tile is
                // simply settled.
                if (unOpenTiles.Count == flagsNeed || unOpenTiles.Count == 0)
                {
                    foreach (var unopenTile in unOpenTiles)
                    {
                        unopenTile.SetState(TileStates.flagged, allowPlaceFlags && animateSolve);
                        if (!this.flaggedTiles.Contains(unopenTile.Tile))
                        {
                            this.flaggedTiles.Add(unopenTile.Tile);
                            AddFlaggedTile(unopenTile);
                            if (flaggedNontrivialTiles.Contains(unopenTile.Tile))
                            {
                                flaggedNontrivialTiles.Remove(unopenTile.Tile);
                            }
                            else
                            {
                                ++flagsPlaced;
                            }
                        }

                        if (flagsPlaced >= maxFlagsToPlace)
                        {
                            break;
                        }
                    }
                    tilesToSolve.Remove(tile);
                    AddTileToDone(tile);
                    openingIsActive = true;
                }
            }

            return openingIsActive;
        }

        private void AddFlaggedTile(TileSolver tile)
        {
            if (OnFlaggedTileEvent != null)
            {
                OnFlaggedTileEvent(tile.Tile);
            }
        }

        /// <summary>
        /// Shows the tile and notifies listeners, then stops if it was the last target or is a
        /// mine. A zero floods its neighbours; any other number joins the queue once.
        /// </summary>
        private void OpenTile(TileSolver tile)
        {
            tile.SetState(TileStates.discovered, animateSolve);
            if (OnOpenTileEvent != null)
            {
                OnOpenTileEvent(tile.Tile);
            }

            if (checkSolverDone(tile))
            {
                return;
            }

            if (tile.IsBobm)
            {
                return;
            }

            if (tile.BombsAroundCount == 0)
            {
                DiscoveryNeugboursTile(tile);
            }
            else if (!tilesToSolve.Contains(tile))
            {
                tilesToSolve.Add(tile);
            }
        }

        /// <summary>
        /// Returns true when the tile was the last remaining target; then removed mines are partly
        /// returned, the run is marked done and OnBoardDone(true) is raised. Only BasicTile tiles
        /// can be targets.
        /// </summary>
        private bool checkSolverDone(TileSolver tile)
        {
            if (tile.Tile is BasicTile && tilesToFindWaySurely.Contains(tile.Tile as BasicTile))
            {
                tilesToFindWaySurely.Remove(tile.Tile as BasicTile);
                if (tilesToFindWaySurely.Count == 0)
                {
                    ReturnRemovedMinesBack();
                    solverIsDone = true;
                    if (OnBoardDone != null)
                    {
                        OnBoardDone(true);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Re-mines min(removedTiles.Count, minesToReturn) tiles picked at random without
        /// repetition: 5 removed and 2 to return re-mines 2 and leaves 3 in removedTiles. With
        /// nothing removed or nothing to return, it exits without raising the recalculation event.
        /// </summary>
        private void ReturnRemovedMinesBack()
        {
            if (removedTiles.Count == 0 || minesToReturn == 0)
            {
                return;
            }

            var countToReturn = Math.Min(removedTiles.Count, minesToReturn);
            for(var i = 0; i < countToReturn; ++i)
            {
                var tileIndex = randomSupplier.Next(removedTiles.Count);
                var tileToReturn = removedTiles[tileIndex];
                removedTiles.RemoveAt(tileIndex);

                tileToReturn.Tile.IsBobm = true;
                tileToReturn.IsBobm = true;
            }

            if (OnRecalculateMinesAroundNumbers != null)
            {
                OnRecalculateMinesAroundNumbers();
            }
        }

        /// <summary>
        /// Recursive flood from a zero tile: zero non-mine neighbours are settled and expanded in
        /// turn, others are queued and shown. Recursion depth grows with the size of the zero
        /// region.
        /// </summary>
        private void DiscoveryNeugboursTile(TileSolver tile)
        {
            if (!autoOpenedTiles.ContainsKey(tile))
            {
                autoOpenedTiles.Add(tile, true);
            }

            if (CheckIfWallOrStone(tile.Tile))
            {
                return;
            }

            foreach (var indexTile in tile.NeighborTiles)
            {
                // A target reached deeper in the flood ends every level of it.
                if (solverIsDone)
                {
                    return;
                }

                var tileSolver = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (CheckIfWallOrStone(tileSolver.Tile))
                {
                    continue;
                }

                if (!autoOpenedTiles.ContainsKey(tileSolver))
                {
                    // Skips an entry equal to the tile's own index.
                    if (tile.IndexI != (int)indexTile.X || tile.IndexJ != (int)indexTile.Y)
                    {
                        if (!tileSolver.IsBobm && tileSolver.BombsAroundCount == 0)
                        {
                            AddTileToDone(tileSolver);
                            DiscoveryNeugboursTile(tileSolver);
                        }
                        else if (!tilesToSolve.Contains(tileSolver))
                        {
                            tilesToSolve.Add(tileSolver);
                            // A queued tile can be the last target; the flood then stops before
                            // showing it.
                            var isCyclAbort = checkSolverDone(tileSolver);
                            if (isCyclAbort)
                            {
                                return;
                            }
                            // OpenTileUI only shows the tile, so it is not queued again or
                            // flood-expanded here.
                            OpenTileUI(tileSolver);
                        }
                    }
                }
            }
        }

        private List<TileSolver> GetHiddenTilesAround(TileSolver tile, bool excludeFlagged = false)
        {
            List<TileSolver> result = new List<TileSolver>();
            foreach (var indexTile in tile.NeighborTiles)
            {
                var tileSolver = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (tileSolver.State == TileStates.hidden)
                {
                    if (excludeFlagged && tileSolver.State == TileStates.flagged)
                    {
                        continue;
                    }

                    if (CheckIfWallOrStone(tileSolver.Tile))
                    {
                        continue;
                    }

                    result.Add(tileSolver);
                }
            }
            return result;
        }

        /// <summary>
        /// Neighbours currently in tilesToSolve; each Contains call scans the whole queue.
        /// </summary>
        private List<TileSolver> GetTilesToSolveAround(TileSolver tile)
        {
            List<TileSolver> result = new List<TileSolver>();
            foreach (var indexTile in tile.NeighborTiles)
            {
                var tileSolver = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (tilesToSolve.Contains(tileSolver))
                {
                    result.Add(tileSolver);
                }
            }
            return result;
        }

        /// <summary>
        /// Flagged neighbours; special tiles are not skipped here.
        /// </summary>
        private List<TileSolver> GetFlaggedTilesAround(TileSolver tile)
        {
            List<TileSolver> result = new List<TileSolver>();
            foreach (var indexTile in tile.NeighborTiles)
            {
                var tileSolver = tiles[(int)indexTile.X][(int)indexTile.Y];
                if (tileSolver.State == TileStates.flagged)
                {
                    result.Add(tileSolver);
                }
            }
            return result;
        }

        /// <summary>
        /// Settles a tile: unless it was the last target, records it in tilesDone once and shows it
        /// as discovered. When it was the last target, it returns before recording or showing.
        /// </summary>
        private void AddTileToDone(TileSolver tile)
        {
            if (checkSolverDone(tile))
            {
                return;
            }

            if (!tilesDone.Contains(tile))
            {
                tilesDone.Add(tile);
            }

            OpenTileUI(tile);
        }

        /// <summary>
        /// Shows a tile and raises OnOpenTileEvent without OpenTile's target check, queueing or
        /// flooding.
        /// </summary>
        private void OpenTileUI(TileSolver tile)
        {
            tile.SetState(TileStates.discovered, animateSolve);
            if (OnOpenTileEvent != null)
            {
                OnOpenTileEvent(tile.Tile);
            }
        }

        /// <summary>
        /// Wraps each board tile in a TileSolver, keeping the board's row layout, and records each
        /// starting state for RestoreInitialState.
        /// </summary>
        private void ConvertTilesToTilesSolver(List<List<ITile>> boardTiles)
        {
            initialTileStates = new List<List<TileStates>>();
            tiles = new List<List<TileSolver>>();
            foreach (var line in boardTiles)
            {
                initialTileStates.Add(new List<TileStates>());
                tiles.Add(new List<TileSolver>());
                foreach (var tile in line)
                {
                    var tileSolver = new TileSolver(tile, animateSolve);
                    tiles[tiles.Count - 1].Add(tileSolver);
                    initialTileStates[initialTileStates.Count - 1].Add(tileSolver.State);
                }
            }
        }

        /// <summary>
        /// Settled tiles that are not mines, that the solver shows as discovered and that the board
        /// itself still shows as hidden.
        /// </summary>
        public List<ITile> GetListOpenedTiles()
        {
            return tilesDone
                .Where(tileSolver => !tileSolver.Tile.IsBobm
                && tileSolver.State == TileStates.discovered
                && tileSolver.Tile.State == TileStates.hidden)
                .Select(tileSolver => tileSolver.Tile).ToList();
        }
    }
}
