/*
 * Drives a ClassicEngine through a short scripted game on a 9x9 board with 10 mines. It digs the
 * centre, then looks for an opened number that still has a hidden safe neighbour, flags every mine
 * around that number and chords on it. After each step it runs 125 host frames of 16 ms so that
 * queued openings can progress. It then prints the board, saves its state string, restores that
 * into a fresh engine and prints again. Tiles are indexed Tiles[column][row], and the time passed
 * to UpdateEngine is a running total, so the second Run continues the first one's clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;

namespace Example
{
    /// <summary>
    /// Plays a little of a classic 9x9 game with 10 mines, saves it and restores it into a new
    /// engine.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var engine = new ClassicEngine();
            // BOMB_COUNT is supplied, so ClassicEngine's LevelData setter uses it as given;
            // without it the setter would read BOMB_DENSITY, which this dictionary lacks, and the
            // indexer would throw KeyNotFoundException.
            engine.StartLevel(new Dictionary<string, int>
            {
                { LevelDataParams.BOARD_WIDTH, 9 },
                { LevelDataParams.BOARD_HEIGHT, 9 },
                { LevelDataParams.BOMB_COUNT, 10 },
                { LevelDataParams.LEVEL_TIME, 0 },
            });

            // Dig the middle: the first dig is always safe, and its area opens frame by frame.
            engine.Tiles[4][4].Select();
            // The returned total is fed to the next Run, because UpdateEngine adds only the gap
            // between consecutive totals to the engine timer.
            double time = Run(engine, 0);

            // Flag the mines around an opened number, then chord on it.
            var number = engine.Tiles.SelectMany(column => column)
                .FirstOrDefault(t => t.State == TileStates.discovered && t.BombsAroundCount > 0 && Neighbours(engine, t).Any(n => n.State == TileStates.hidden && !n.IsBobm));
            // Null when no opened number has a hidden safe neighbour, for instance if the first
            // dig opened only one tile; the flag-and-chord step is then skipped.
            if (number != null)
            {
                foreach (var mine in Neighbours(engine, number).Where(n => n.IsBobm))
                {
                    // Flags each neighbouring mine so that the flags match the number before the
                    // chord.
                    mine.MakeMarkByState(TileStates.flagged, MarkTileParam.Default);
                }
                number.ClearTilesAround();
            }
            Run(engine, time);
            Console.WriteLine("Played for " + engine.Timer.Time + " ms:");
            Print(engine);

            string saved = engine.GetGameState();
            var restored = new ClassicEngine();
            restored.RestoreLevelAndContinue(saved);
            Console.WriteLine("Restored into a new engine at " + restored.Timer.Time + " ms:");
            Print(restored);
        }

        private static IEnumerable<ITile> Neighbours(IEngine engine, ITile tile)
        {
            return tile.NeighborTiles.Select(p => engine.Tiles[(int)p.X][(int)p.Y]);
        }

        /// <summary>
        /// Two seconds of the host's frames, 16 ms each.
        /// </summary>
        private static double Run(IEngine engine, double time)
        {
            for (int frame = 0; frame < 125; frame++)
            {
                engine.UpdateEngine(time += 16);
            }
            return time;
        }

        private static void Print(IEngine engine)
        {
            for (int j = 0; j < engine.BoardHeight; j++)
            {
                // Each printed line is one row j, walking i across the columns.
                Console.WriteLine(string.Concat(Enumerable.Range(0, engine.BoardWidth).Select(i => Symbol(engine.Tiles[i][j]))));
            }
            Console.WriteLine();
        }

        private static char Symbol(ITile tile)
        {
            switch (tile.State)
            {
                case TileStates.discovered:
                    // The digit comes from '0' plus the count, so counts 1 to 8 print '1' to '8'.
                    return tile.IsBobm ? '*' : tile.BombsAroundCount == 0 ? '.' : (char)('0' + tile.BombsAroundCount);
                case TileStates.flagged:
                    return 'F';
                case TileStates.questionable:
                    return '?';
                default:
                    // Hidden tiles, and tiles in the empty state outside the board shape, print
                    // '#'.
                    return '#';
            }
        }
    }
}
