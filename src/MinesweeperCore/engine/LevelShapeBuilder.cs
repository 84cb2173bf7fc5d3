using System;
using System.Collections.Generic;
using MinerCoreModul.engine.tile;

namespace MinesweeperCore.engine
{
    /// <summary>
    /// class LevelShapeBuilder is main class to contain current shape and its properties
    /// </summary>
    public class LevelShapeBuilder
    {
        public Dictionary<int, ILevelShape> ShapesData { get; set; }

        private int boardWidth;
        private int boardHeight;

        /// <summary>
        /// distortion multiplier, shows how distorted current shape:it is grater 1 for narrowed shape, less 1 for widened shape
        /// </summary>
        private float modififerIndexI;
        /// <summary>
        /// Ratio of shape size to board size; 10 shape columns on a 20-wide board gives 0.5.
        /// </summary>
        private float modififerIndexJ;

        /// <summary>
        /// current shape
        /// </summary>
        private ILevelShape currentLevelShape;
        public ILevelShape CurrentLevelShape
        {
            get { return currentLevelShape; }
        }

        /// <summary>
        /// constructor: create new shape builder
        /// </summary>
        public LevelShapeBuilder()
        {
            ShapesData = new Dictionary<int, ILevelShape>();
        }

        /// <summary>
        /// set some actual values for the board necessery for drawing shape
        /// </summary>
        /// <param name="width">board width</param>
        /// <param name="height">board height</param>
        public void SetBoardDimension(int width, int height)
        {
            boardWidth = width;
            boardHeight = height;
        }

        /// <summary>
        /// if the shape corresponding to the default shape 
        /// </summary>
        public void SetDefaultShape()
        {
            currentLevelShape = new DefaultLevelShape();
        }

        /// <summary>
        /// Sets the type of the current shape
        /// </summary>
        /// <param name="shapeId">Shape type number</param>
        public void SetShape(int shapeId)
        {
            // if the shape type is in a dictonary turn it the current shape
            if (ShapesData.ContainsKey(shapeId))
            {
                currentLevelShape = ShapesData[shapeId];
                // Board dimensions must be set first; with zero dimensions the ratios become
                // infinity.
                modififerIndexI = currentLevelShape.ShapeWidth / (float)boardWidth;
                modififerIndexJ = currentLevelShape.ShapeHeight / (float)boardHeight;
            }
            else
            {
                throw new Exception("LevelShapeBuilder: dont exist shape info with id=" + shapeId);
            }

        }

        /// <summary>
        /// Checks whether a given tile tile in shape
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        public bool IsTileEmpty(ITile tile)
        {
            if (currentLevelShape.Elastic)
            {
                return IsTileEmptyElastic(tile);
            }
            return IsTileEmptyStatic(tile);
        }

        private bool IsTileEmptyElastic(ITile tile)
        {
            float iModification = modififerIndexI * tile.IndexI;
            float jModification = modififerIndexJ * tile.IndexJ;

            // Scaled board coordinates are truncated before indexing, so with a ratio of 0.5
            // columns 4 and 5 both map to shape column 2.
            int index = ((int)iModification + (int)jModification * currentLevelShape.ShapeWidth);
            return currentLevelShape.IsTileEmpty(index);
        }

        private bool IsTileEmptyStatic(ITile tile)
        {
            // Centers the shape; a 10-wide shape on a 16-wide board leaves an offset of 3 on each
            // side.
            int offset_x = (boardWidth - currentLevelShape.ShapeWidth) / 2;
            int offset_y = (boardHeight - currentLevelShape.ShapeHeight) / 2;

            // indexes not out of the board
            if (offset_x <= tile.IndexI && offset_y <= tile.IndexJ && (boardWidth - offset_x > tile.IndexI) && (boardHeight - offset_y > tile.IndexJ))
            {
                int index_i = tile.IndexI - offset_x;
                int index_j = tile.IndexJ - offset_y;
                int index = index_i + index_j * currentLevelShape.ShapeWidth;
                return currentLevelShape.IsTileEmpty(index);
            }
            return false;
        }
    }
}
