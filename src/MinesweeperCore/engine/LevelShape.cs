using System;
using System.Linq;
using MinerCoreModul.engine.tile;

namespace MinesweeperCore.engine
{   
    public class LevelShape : ILevelShape
    {
        private int id;
        public int ShapeId
        {
            get { return id; }
        }

        public int ShapeWidth { get; set; }
        public int ShapeHeight { get; set; }
        public bool Elastic { get; set; }

        private int emptyTileCount;
        public int EmptyTileCount
        {
            get { return emptyTileCount; }
        }


        /// <summary>
        /// Characters run in the order given by the index, i plus j times ShapeWidth; '0' marks a
        /// cut-out tile.
        /// </summary>
        private readonly char[] codedData = new char[0];

        /// <summary>
        /// Creates a shape from coded data, where '0' marks an empty tile.
        /// </summary>
        /// <param name="elastic">flag: if true, the scalable shape works in parallel with the level scaling</param>
        public LevelShape(int shapeId, string data, int width, int height, bool elastic)
        {
            id = shapeId;
            ShapeWidth = width;
            ShapeHeight = height;
            Elastic = elastic;
            codedData = data.ToCharArray();
            // Counted once here; the data is not changed afterwards.
            emptyTileCount = codedData.Where(cc => cc == '0').Count();
        }

        #region methods

        public bool IsTileEmpty(int index)
        {
            // Indexes past the data count as non-empty, so short data leaves the rest of the board
            // playable.
            if (index < codedData.Length)
            {
                return (codedData[index] == '0');
            }
            return false;
        }

        public bool IsTileEmpty(ITile tile)
        {
            // The row stride is ShapeWidth, the same layout IsTileEmpty uses with a plain index.
            int index = tile.IndexI + tile.IndexJ * ShapeWidth;
            if (index < codedData.Length)
            {
                return (codedData[index] == '0');
            }
            return false;

        }
        #endregion
    }
}
