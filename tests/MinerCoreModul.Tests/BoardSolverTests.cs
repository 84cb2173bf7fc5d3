/*
 * Tests BoardSolver on small boards built by Boards.Make from row strings, where '*' marks a mine
 * and board[i][j] is column i, row j. A fixed Random(1) seed keeps each run repeatable. The tests
 * cover removing a mine when logic is stuck on a 50/50, returning removed mines, solving by
 * single-tile logic alone, and counting the flags that can be deduced up to a limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.engine.tile;
using MinesweeperCore.Solver;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class BoardSolverTests
    {
        // A 50/50 in the bottom row: logic alone can't reach the safe corner (1,3).
        private static readonly string[] FiftyFifty = { "..", "..", "..", "*." };

        /// <summary>
        /// Builds the 2x4 board with its mine at board[0][3] and collects each OnBoardDone result.
        /// Whenever the solver asks, it recounts the numbers through Boards.Count, and it targets
        /// the corner board[1][3] starting from board[0][0].
        /// </summary>
        private static (BoardSolver solver, List<List<ITile>> board, List<bool> done) Solve(int minesToReturn)
        {
            var board = Boards.Make(FiftyFifty);
            var solver = new BoardSolver(new Random(1));
            var done = new List<bool>();
            solver.OnBoardDone += done.Add;
            solver.OnRecalculateMinesAroundNumbers += () => Boards.Count(board);
            var target = (BasicTile)board[1][3];
            solver.TilesToFindWaySurely = new List<BasicTile> { target };
            solver.SolveBoard(board, board[0][0], new List<BasicTile> { target }, minesToReturn);
            return (solver, board, done);
        }

        [Fact]
        public void SolveBoard_RemovesAMineOnTheWhiteWayWhenLogicIsStuck()
        {
            var (solver, board, done) = Solve(0);

            Assert.Equal(new[] { true }, done);
            Assert.DoesNotContain(board.SelectMany(c => c), t => t.IsBobm);
            // board[0][2] touched only the removed mine, so its count falls to 0.
            Assert.Equal(0, board[0][2].BombsAroundCount);
            // Without animation the board's own states are left alone.
            Assert.All(board.SelectMany(c => c), t => Assert.Equal(TileStates.hidden, t.State));

            // The same solver solves a second board from the start.
            var again = Boards.Make(FiftyFifty);
            // A fresh board is needed here; the earlier board's recount handler is still attached
            // alongside the new one.
            var target = (BasicTile)again[1][3];
            solver.OnRecalculateMinesAroundNumbers += () => Boards.Count(again);
            solver.TilesToFindWaySurely = new List<BasicTile> { target };
            solver.SolveBoard(again, again[0][0], new List<BasicTile> { target });
            Assert.Equal(new[] { true, true }, done);
            Assert.DoesNotContain(again.SelectMany(c => c), t => t.IsBobm);
        }

        [Fact]
        public void SolveBoard_ReturnsTheRemovedMinesOnceTheTargetIsReached()
        {
            var (_, board, done) = Solve(1);

            Assert.Equal(new[] { true }, done);
            // With one mine to return, the mine goes back to board[0][3] and board[0][2] counts 1
            // again.
            Assert.True(board[0][3].IsBobm);
            Assert.Equal(1, board[0][2].BombsAroundCount);
        }

        [Fact]
        public void SolveBoard_OpensBySingleTileLogicWithoutRemovingMines()
        {
            var board = Boards.Make("......", "......", "..**..", "......", "*.....", ".*....");
            var solver = new BoardSolver(new Random(1), true);
            var target = (BasicTile)board[0][5];
            solver.TilesToFindWaySurely = new List<BasicTile> { target };

            solver.SolveBoard(board, board[5][0], new List<BasicTile>(), 0);

            // All 4 mines remain, so the target was reached without removing any.
            Assert.Equal(4, board.SelectMany(c => c).Count(t => t.IsBobm));
            Assert.Equal(TileStates.discovered, target.State);
        }

        [Fact]
        public async System.Threading.Tasks.Task SolveBoardToDefinitelyPlaceFlags_CountsDeducedFlagsUpToTheLimit()
        {
            var board = Boards.Make("......", "......", "......", "*....*");

            var all = await new BoardSolver(new Random(1)).SolveBoardToDefinitelyPlaceFlags(board, 100, board[2][0]);
            var solver = new BoardSolver(new Random(1));
            var capped = await solver.SolveBoardToDefinitelyPlaceFlags(board, 1, board[2][0]);

            // Two mines can be deduced in total, but the limit of 1 stops the capped run after
            // one.
            Assert.Equal(2, all);
            Assert.Equal(1, capped);
            Assert.Single(solver.FlaggedTiles);
            Assert.True(solver.FlaggedTiles[0].IsBobm);
            // Deduced flags are kept only in FlaggedTiles; the tiles' own states are not changed.
            Assert.DoesNotContain(board.SelectMany(c => c), t => t.State == TileStates.flagged);
        }
    }
}
