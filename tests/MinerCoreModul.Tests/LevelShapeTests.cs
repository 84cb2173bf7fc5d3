/*
 * Checks how LevelShapeBuilder cuts a shape out of a board. Cut turns the builder's answer for
 * each tile into rows of '0' for a cut tile and '1' for a kept tile. A static shape keeps its size
 * and is centred, and an elastic shape is stretched over the whole board.
 */
using System;
using System.Linq;
using MinerCoreModul.engine.tile;
using MinesweeperCore.engine;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class LevelShapeTests
    {
        private static string Cut(LevelShapeBuilder builder, int width, int height)
        {
            return string.Join("|", Enumerable.Range(0, height).Select(j =>
                string.Concat(Enumerable.Range(0, width).Select(i => builder.IsTileEmpty(new BasicTile(i, j)) ? "0" : "1"))));
        }

        [Fact]
        public void StaticShape_IsCentredOnTheBoard()
        {
            var builder = new LevelShapeBuilder();
            builder.ShapesData.Add(3, new LevelShape(3, "0110", 2, 2, false));
            builder.SetBoardDimension(4, 4);
            builder.SetShape(3);

            // The 2 by 2 shape "0110" has '0' at (0,0) and (1,1). Centred with an offset of 1, it
            // cuts (1,1) and (2,2).
            Assert.Equal("1111|1011|1101|1111", Cut(builder, 4, 4));

            // A shape wider than high keeps its rows of ShapeWidth tiles.
            builder.ShapesData.Add(4, new LevelShape(4, "011110", 3, 2, false));
            builder.SetBoardDimension(5, 4);
            builder.SetShape(4);
            // The 3 by 2 shape sits at offset (1,1) on 5 by 4, so its '0' cells at (0,0) and (2,1)
            // cut (1,1) and (3,2).
            Assert.Equal("11111|10111|11101|11111", Cut(builder, 5, 4));
        }

        [Fact]
        public void ElasticShape_ScalesWithTheBoard()
        {
            var builder = new LevelShapeBuilder();
            builder.ShapesData.Add(5, new LevelShape(5, "0110", 2, 2, true));
            builder.SetBoardDimension(4, 4);
            builder.SetShape(5);

            // On 4 by 4, each cell of the 2 by 2 shape becomes a 2 by 2 block.
            Assert.Equal("0011|0011|1100|1100", Cut(builder, 4, 4));
            // EmptyTileCount counts the shape's own cells (2), not the 8 board tiles they cover.
            Assert.Equal(2, builder.CurrentLevelShape.EmptyTileCount);

            builder.ShapesData.Add(6, new LevelShape(6, "010101", 3, 2, true));
            builder.SetBoardDimension(6, 4);
            builder.SetShape(6);
            Assert.Equal("001100|001100|110011|110011", Cut(builder, 6, 4));
        }

        [Fact]
        public void DefaultShape_KeepsEveryTile_AndAnUnknownShapeThrows()
        {
            var builder = new LevelShapeBuilder();
            builder.SetBoardDimension(3, 3);
            builder.SetDefaultShape();

            Assert.Equal("111|111|111", Cut(builder, 3, 3));
            // An id missing from ShapesData throws.
            Assert.Throws<Exception>(() => builder.SetShape(9));
        }
    }
}
