/*
 * Builds test boards of BasicTiles from text rows and keeps each tile's mine count in step with
 * the mines around it. Make creates the columns, gives each tile its in-bounds neighbours and then
 * calls Count. Count can be called again after a test moves mines. It touches only the tiles whose
 * count changed.
 */
using System.Collections.Generic;
using MinerCoreModul.engine.tile;
using Windows.Foundation;

namespace MinerCoreModul.Tests
{
    /// <summary>
    /// Makes a board of BasicTiles from rows of text, '*' a mine: Tiles[i][j] is column i, row j.
    /// </summary>
    internal static class Boards
    {
        public static List<List<ITile>> Make(params string[] rows)
        {
            // The width comes from the first row, so every row is expected to be as long as the
            // first.
            int width = rows[0].Length, height = rows.Length;
            var tiles = new List<List<ITile>>();
            for (int i = 0; i < width; i++)
            {
                tiles.Add(new List<ITile>());
                for (int j = 0; j < height; j++)
                    tiles[i].Add(new BasicTile(i, j) { IsBobm = rows[j][i] == '*', NeighborTiles = new List<Point>() });
            }
            // A tile gets up to eight neighbours: a corner gets 3, an edge tile 5, and the tile
            // itself is skipped.
            foreach (var column in tiles)
                foreach (var tile in column)
                    for (int i = tile.IndexI - 1; i <= tile.IndexI + 1; i++)
                        for (int j = tile.IndexJ - 1; j <= tile.IndexJ + 1; j++)
                            if (i >= 0 && j >= 0 && i < width && j < height && (i != tile.IndexI || j != tile.IndexJ))
                                tile.NeighborTiles.Add(new Point(i, j));
            // Counting needs the finished neighbour lists, so it runs only after every tile is
            // linked.
            Count(tiles);
            return tiles;
        }

        /// <summary>
        /// Sets each tile's mine count again, and refreshes the tiles whose count changed.
        /// </summary>
        public static void Count(List<List<ITile>> tiles)
        {
            foreach (var column in tiles)
                foreach (var tile in column)
                {
                    // For example, the corner (4,4) of Games.Board5 has its neighbours (3,3),
                    // (4,3) and (3,4) all mined, so it counts 3.
                    short count = 0;
                    foreach (var p in tile.NeighborTiles)
                        if (tiles[(int)p.X][(int)p.Y].IsBobm)
                            count++;
                    // Comparing first means ForceRefreshState runs only for tiles whose count
                    // really changed.
                    if (count != tile.BombsAroundCount)
                    {
                        tile.BombsAroundCount = count;
                        tile.ForceRefreshState();
                    }
                }
        }
    }
}
