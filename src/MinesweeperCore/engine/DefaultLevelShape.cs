/*
 * Shape with no cut-out tiles: both IsTileEmpty overloads return false, EmptyTileCount is zero,
 * and ShapeId stays 0 because id is never assigned.
 */
using MinerCoreModul.engine.tile;

namespace MinesweeperCore.engine
{
    /// <summary>
    /// shape that covers the whole board
    /// </summary>
    public class DefaultLevelShape : ILevelShape
    {
        private int id;
        public int ShapeId
        {
            get { return id; }
        }

        public bool Elastic { get; set; }
        public int ShapeWidth { get; set; }
        public int ShapeHeight { get; set; }

        public int EmptyTileCount
        {
            get { return 0; }
        }

        public bool IsTileEmpty(int index)
        {
            return false;
        }

        public bool IsTileEmpty(ITile tile)
        {
            return false;
        }
    }
}
