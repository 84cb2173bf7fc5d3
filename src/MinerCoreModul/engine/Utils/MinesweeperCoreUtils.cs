/*
 * Static board helpers: a relative offset template for a tutorial hint, and a count of mines that
 * are flagged or touch no uncovered safe tile. They also give the average time between player
 * actions, the tiles nearest a given tile, the first unflagged mine, and a state filter over all
 * tiles. The board methods read engine.Tiles as an array of columns, each holding that column's
 * rows.
 */
using System;
using Windows.Foundation;
using System.Collections.Generic;
using MinerCoreModul.engine.tile;
using MinerCoreModul.Builder;
using System.Linq;

namespace MinerCoreModul.engine.Utils
{
    public class MinesweeperCoreUtils
    {
        #region staff related to hints

        /// <summary>
        /// Builds a 4 by 4 block of offsets around the tile, spanning one cell left or up and two
        /// cells right or down. On any axis where the tile is within 3 cells of the far edge, the
        /// block is flipped. Every offset maps to 0 except one corner at the flag offsets, which
        /// maps to 1. Example: on a board 10 wide, IndexI 8 is not below 7, so x runs from -2 to +1
        /// and the flag sits at x -2.
        /// </summary>
        public static Dictionary<Point, byte> GetTutorialTemplate(ITile tile, int boardWidth, int boardHeight)
        {
            Dictionary<Point, byte> result = new Dictionary<Point, byte>();
            int fromX, fromY, toX, toY, flagX, flagY;
            if (tile.IndexI < boardWidth - 3 && tile.IndexJ < boardHeight - 3)
            {
                fromX = -1;
                fromY = -1;
                toX = +2;
                toY = +2;
                flagX = +2;
                flagY = +2;
            }
            else if (tile.IndexI < boardWidth - 3 && tile.IndexJ >= boardHeight - 3)
            {
                fromX = -1;
                fromY = -2;
                toX = +2;
                toY = +1;
                flagX = +2;
                flagY = -2;
            }
            else if (tile.IndexI >= boardWidth - 3 && tile.IndexJ < boardHeight - 3)
            {
                fromX = -2;
                fromY = -1;
                toX = +1;
                toY = +2;
                flagX = -2;
                flagY = +2;
            }
            else
            {
                fromX = -2;
                fromY = -2;
                toX = +1;
                toY = +1;
                flagX = -2;
                flagY = -2;
            }

            for (int xx = fromX; xx <= toX; xx++)
            {
                for (int yy = fromY; yy <= toY; yy++)
                {
                    byte _tile = 0;
                    if (xx == flagX && yy == flagY)
                    {
                        _tile = 1;
                    }
                    result[new Point(xx, yy)] = _tile;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Counts mines that are flagged or that touch no uncovered safe tile. An unflagged mine is
        /// set aside once any neighbour is either a discovered non-mine or a mine already set
        /// aside. Because the scan runs column by column, a mine only sees neighbours set aside
        /// earlier in that order. The result is all mines minus those set aside.
        /// </summary>
        public static int GetCountOfLockedOrFlaggedMines(IEngine engine)
        {
            List<ITile> minesList = new List<ITile>();
            List<ITile> buzzedTiles = new List<ITile>();
            for (short x = 0; x < engine.BoardWidth; x++)
            {
                for (short y = 0; y < engine.BoardHeight; y++)
                {
                    ITile _tile = engine.Tiles[x][y];
                    if (_tile.IsBobm)
                    {
                        minesList.Add(_tile);
                        if (_tile.State != TileStates.flagged && buzzedTiles.IndexOf(_tile) == -1)
                        {
                            var tilesAround = _tile.NeighborTiles;
                            foreach (var tilePoint in tilesAround)
                            {
                                // NeighborTiles supplies board coordinates, which are used here as
                                // column and row indices.
                                var tTile = engine.Tiles[(int)tilePoint.X][(int)tilePoint.Y];

                                bool isTileContain = buzzedTiles.IndexOf(tTile) != -1;
                                if ((tTile.State == TileStates.discovered && !tTile.IsBobm) ||
                                    isTileContain)
                                {
                                    buzzedTiles.Add(_tile);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            minesList = minesList.Except(buzzedTiles).ToList();
            return minesList.Count;
        }

        /// <summary>
        /// Averages, over every action whose type is not MT, the time since the action before it,
        /// whatever that action's type. MT actions add nothing but still move the reference point,
        /// and the first action is measured from 0. Example: stamps 100, 250 (MT) and 400 give (100
        /// + 150) / 2 = 125. An empty list, or a list of only MT actions, returns 0.
        /// </summary>
        public static float CalculateActionsSpeed(List<TileAction> Actions)
        {
            int previousActionsTimeInterval = 0;
            float resultActionSpeed = 0f;

            int actionCount = 0;
            foreach (var action in Actions)
            {
                int lastTimestamp = int.Parse(action.TimeStamp);

                if (action.ActionType != "MT")
                {
                    int currentActionSpeed = lastTimestamp - previousActionsTimeInterval;
                    resultActionSpeed = resultActionSpeed + currentActionSpeed;
                    actionCount++;
                }
                previousActionsTimeInterval = lastTimestamp;
            }
            if (actionCount != 0)
            {
                return resultActionSpeed / actionCount;
            }
            return 0;
        }

        /// <summary>
        /// Returns every tile tied for the smallest Manhattan distance to the given tile, in input
        /// order. Because the minimum starts at 1000, tiles more than 1000 steps away are never
        /// returned. An empty list gives an empty result.
        /// </summary>
        public static List<ITile> GetClosetsTilesToTheFirstOne(ITile tile, List<ITile> tiles)
        {
            int minDistance = 1000;
            List<ITile> result = new List<ITile>();
            List<int> distances = new List<int>();
            for (int i = 0; i < tiles.Count; i++)
            {
                int distI = Math.Abs(tile.IndexI - tiles[i].IndexI);
                int distJ = Math.Abs(tile.IndexJ - tiles[i].IndexJ);
                int resultDistance = distI + distJ;
                distances.Add(resultDistance);
                if (resultDistance < minDistance)
                {
                    minDistance = resultDistance;
                }
            }
            for (int i = 0; i < distances.Count; i++)
            {
                if (distances[i] == minDistance)
                {
                    result.Add(tiles[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Scans the columns in order and returns the first unflagged mine, or null when every mine
        /// is flagged.
        /// </summary>
        public static ITile GetFirstNotFlaggedBombTile(IEngine engine)
        {

            foreach (var tiles in engine.Tiles)
            {
                foreach (var tile in tiles)
                {
                    if (tile.IsBobm && tile.State != TileStates.flagged)
                    {
                        return tile;
                    }
                }
            }
            return null;
        }

        public static List<ITile> GetTilesList(IEngine engine, TileStates filterState, bool includeBombs)
        {
            var tilesList = new List<ITile>();
            foreach (var tiles in engine.Tiles)
            {
                foreach (var tile in tiles)
                {
                    // With includeBombs false, every tile in the given state is kept; with true,
                    // only mines in that state are kept.
                    if (tile.State == filterState &&
                       (tile.IsBobm && includeBombs != false || !includeBombs))
                    {
                        tilesList.Add(tile);
                    }
                }
            }
            return tilesList;
        }
    }
}
