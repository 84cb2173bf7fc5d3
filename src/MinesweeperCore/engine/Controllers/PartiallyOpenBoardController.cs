/*
 * Opens part of the board in one of two modes picked by Mode. RandomTiles opens a seeded share of
 * non-bomb tiles; OpeningForPlaceFlags keeps discovering random hidden tiles and asking
 * BoardSolver which flags become certain, until the configured obvious and nontrivial counts are
 * met or few candidates remain. Each PartiallyOpenBoard call builds a fresh Random from the seed,
 * a fresh solver and an empty probe list, and Serialize/Deserialize carry the seed and percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;
using MinesweeperCore.Solver;

namespace MinesweeperCore.engine.Controllers
{
    public class PartiallyOpenBoardController
    {
        public enum PartiallyOpeningModes
        {
            RandomTiles = 0,
            OpeningForPlaceFlags = 1
        }
        public PartiallyOpeningModes Mode;
        /// <summary>
        /// SetRandomSeed replaces this with a value from 0 to 499; Serialize keeps it so the same
        /// random sequence can be rebuilt.
        /// </summary>
        private int seed = 555;
        private int openingPercent = 30;

        private IEngine engine;
        private Random randomSupplier;
        BoardSolver solver;
        /// <summary>
        /// Tiles discovered in the current flag-placing run; every recursion level re-solves from
        /// all of them.
        /// </summary>
        List<ITile> probTiles;

        public PartiallyOpenBoardController(IEngine eng)
        {
            engine = eng;
        }

        public void SetRandomSeed()
        {
            Random r = new Random();
            seed = r.Next(500);
        }

        public int OpeningPercent
        {
            get { return openingPercent; }
            set { openingPercent = value; }
        }

        private int openedTilesCount;
        public int OpenedTilesCount
        {
            get { return openedTilesCount; }
        }

        public bool Enabled { get; set; }

        public int FlagsCoundToPlace { get; set; }

        public int NontrivialFlagsCoundToPlace { get; set; }
        
        public void PartiallyOpenBoard()
        {
            randomSupplier = new Random(seed);
            solver = new BoardSolver(randomSupplier, true);
            probTiles = new List<ITile>();

            switch (Mode)
            {
                case PartiallyOpeningModes.RandomTiles:
                    OpenRandomTilesOnBoard();
                    break;

                case PartiallyOpeningModes.OpeningForPlaceFlags:
                    solver.ResetFlaggedTiles();
                    // The async recursion is waited on synchronously, so this returns only after
                    // all openings and solves finish.
                    PartiallyOpenBoardForDefinitelyPlaceFlags(FlagsCoundToPlace, NontrivialFlagsCoundToPlace).GetAwaiter().GetResult();
                    // Surplus found over the targets: 5 obvious plus 2 nontrivial against 3 plus 1
                    // requested gives 3; capped at the obvious list size, that many random
                    // obvious-flag tiles are set to flagged and dropped from the list.
                    int count = solver.FlaggedTiles.Count + solver.FlaggedNontrivialTiles.Count - FlagsCoundToPlace - NontrivialFlagsCoundToPlace;
                    if (count > 0)
                    {
                        if (count > solver.FlaggedTiles.Count)
                        {
                            count = solver.FlaggedTiles.Count;
                        }
                        List<ITile> temptiles = solver.FlaggedTiles;
                        for (int i = 0; i < count; i++)
                        {
                            ITile t = temptiles[randomSupplier.Next(temptiles.Count)];
                            t.State = TileStates.flagged;
                            temptiles.Remove(t);
                        }
                    }
                 
                    break;
            }
        }

        public async Task PartiallyOpenBoardForDefinitelyPlaceFlags(int obviousFlagsCount, int nonTrivialFlagsCount)
        {
            // Candidates are hidden non-bomb tiles not next to any tile the solver holds as a
            // nontrivial flag.
            List<ITile> hiddenTiles = GetAllHiddenTiles();

            if (hiddenTiles.Count == 0)
            {
                return;
            }

            ITile newTile = hiddenTiles[randomSupplier.Next(hiddenTiles.Count)];
            newTile.State = TileStates.discovered;
            solver.UpdateTileState(newTile.IndexI, newTile.IndexJ, newTile.State);
            probTiles.Add(newTile);

            // Re-solves from every tile probed so far, not only the new one.
            foreach (var tile in probTiles)
            {
                await solver.SolveBoardToDefinitelyPlaceFlags(engine.Tiles , 100, tile);
            }
            Arkadium.GameEngine.Core.Console.Trace("+++Flags opened after last solve: obvious:" + solver.FlaggedTiles.Count + " nonTrivial: " + solver.FlaggedNontrivialTiles.Count);

            // The arguments are replaced by what remains of the configured targets:
            // FlagsCoundToPlace 4 with 1 obvious flag found leaves 3; negative remainders become
            // 0.
            obviousFlagsCount = (FlagsCoundToPlace - solver.FlaggedTiles.Count);
            nonTrivialFlagsCount = (NontrivialFlagsCoundToPlace - solver.FlaggedNontrivialTiles.Count);

            if (obviousFlagsCount < 0)
            {
                obviousFlagsCount = 0;
            }

            if (nonTrivialFlagsCount < 0)
            {
                nonTrivialFlagsCount = 0;
            }

            int flagsOnBoard = obviousFlagsCount + nonTrivialFlagsCount;

            // Stops when both targets are met or the candidate list, counted before this opening,
            // held 20 tiles or fewer.
            if (flagsOnBoard > 0 && hiddenTiles.Count > 20)
            {
                // recursively
                await PartiallyOpenBoardForDefinitelyPlaceFlags(obviousFlagsCount, nonTrivialFlagsCount);
            }
        }

        private void OpenRandomTilesOnBoard()
        {
            // Uses its own Random from the same seed rather than randomSupplier.
            Random rnd = new Random(seed);
            // Integer tenths: 30 gives 3, so a tile opens when Next(10) returns 0, 1 or 2; 35 also
            // gives 3.
            int openedPercent = openingPercent / 10;
            openedTilesCount = 0;

            // Cap on openings: board area minus the shape's cut-out tiles, e.g. 10 by 10 with 4
            // empty gives 96.
            int minTilesCount = engine.BoardHeight * engine.BoardWidth - engine.ShapeController.CurrentLevelShape.EmptyTileCount;

            foreach (var tileRow in engine.Tiles)
            {
                foreach (var tile in tileRow)
                {
                    // Next(10) is drawn before the other checks, so empty and bomb tiles also
                    // consume a draw and the sequence follows tile order.
                    if (rnd.Next(10) < openedPercent && tile.State != TileStates.empty && !tile.IsBobm)
                    {
                        tile.State = TileStates.discovered;
                        openedTilesCount++;
                        
                        if (openedTilesCount >= minTilesCount)
                        {
                            return;
                        }
                    }
                }
            }
        }

        private List<ITile> GetAllHiddenTiles()
        {
           return engine.Tiles.SelectMany(tileRow => tileRow)
                .Where(tile => tile.State == TileStates.hidden && !tile.IsBobm && !isNontrivialNeighbour(tile))
                .ToList();
        }

        /// <summary>
        /// Check if tile has nontrivial neighbours. 
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        private bool isNontrivialNeighbour(ITile tile)
        {
            foreach (ITile fl in solver.FlaggedNontrivialTiles)
            {
                foreach (var p in tile.NeighborTiles)
                {
                    if (fl.IndexI == (int)p.X && fl.IndexJ == (int)p.Y)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Deserialize(string data)
        {
            // Expects the Serialize layout, seed then percent; missing or non-numeric tokens
            // throw.
            string[] dataTokens = data.Split(' ');
            seed = int.Parse(dataTokens[0]);
            openingPercent = int.Parse(dataTokens[1]);
        }

        public string Serialize()
        {
            return seed + " " + openingPercent;
        }


        public void Destoy()
        {
            // With engine cleared, a later PartiallyOpenBoard call fails, so this ends the
            // controller's use.
            engine = null;
            randomSupplier = null;
            solver = null;
            probTiles = null;
        }
    }
}
