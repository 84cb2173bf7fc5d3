using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;
using Xunit;

// The engine sends its messages through one shared messenger.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MinerCoreModul.Tests
{
    /// <summary>
    /// Starts classic games on a known board: rows of text, '*' a mine, Tiles[i][j] column i, row j.
    /// </summary>
    internal static class Games
    {
        /// <summary>
        /// Counts "*1000|11000|00122|002**|002*3": the corner (4,4) is walled in by mines.
        /// </summary>
        public static readonly string[] Board5 = { "*....", ".....", ".....", "...**", "...*." };

        public static Dictionary<string, int> Level(int width, int height, int mines, int time = 0)
        {
            return new Dictionary<string, int>
            {
                { LevelDataParams.BOARD_WIDTH, width },
                { LevelDataParams.BOARD_HEIGHT, height },
                { LevelDataParams.BOMB_COUNT, mines },
                { LevelDataParams.LEVEL_TIME, time },
            };
        }

        public static ClassicEngine Start(string[] rows, params (string key, int value)[] extra)
        {
            var data = Level(rows[0].Length, rows.Length, rows.Sum(r => r.Count(c => c == '*')));
            foreach (var (key, value) in extra)
                data[key] = value;
            var engine = new ClassicEngine();
            engine.StartLevel(data);
            foreach (var tile in engine.Tiles.SelectMany(c => c))
                tile.IsBobm = rows[tile.IndexJ][tile.IndexI] == '*';
            engine.NeedExecuteCalsBombsAroundTiles = false;
            engine.CalsBombsCountForEachTile();
            return engine;
        }

        /// <summary>
        /// Steps the engine two seconds on, a frame of 10 ms at a time, from the given time.
        /// </summary>
        public static double Run(IEngine engine, double from = 0)
        {
            for (int frame = 1; frame <= 200; frame++)
                engine.UpdateEngine(from + frame * 10);
            return from + 2000;
        }

        public static string Board(IEngine engine)
        {
            return string.Join("|", Enumerable.Range(0, engine.BoardHeight).Select(j => string.Concat(
                Enumerable.Range(0, engine.BoardWidth).Select(i => Symbol(engine.Tiles[i][j])))));
        }

        private static char Symbol(ITile tile)
        {
            switch (tile.State)
            {
                case TileStates.discovered: return tile.IsBobm ? '*' : (char)('0' + tile.BombsAroundCount);
                case TileStates.flagged: return 'F';
                case TileStates.questionable: return '?';
                case TileStates.empty: return ' ';
                default: return '#';
            }
        }

        public static void Flag(ITile tile)
        {
            tile.MakeMarkByState(TileStates.flagged, MarkTileParam.Default);
        }
    }
}
