/*
 * Declares the game-over stage values and a level shape contract with an id, a width and height,
 * emptiness checks by index or tile, an Elastic flag and an empty-tile count.
 */
using MinerCoreModul.engine.tile;

namespace MinesweeperCore.engine
{
    public enum GameOverStages
    {
        GameoverStart,
        GameoverEnd,
        None
    }

    public interface ILevelShape {

        int ShapeId { get; }

        int ShapeWidth  { get; }

        int ShapeHeight { get; }

        bool IsTileEmpty(int index);

        bool IsTileEmpty(ITile tile);

        bool Elastic { get; set; }

        int EmptyTileCount { get; }

    }
}
