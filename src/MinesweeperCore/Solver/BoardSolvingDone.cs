/*
 * Delegate signatures for solver callbacks: solving finished with a pass flag, a tile opened or
 * flagged, and number recalculation.
 */
using MinerCoreModul.engine.tile;
namespace MinesweeperCore.Solver
{
    public delegate void BoardSolvingDone(bool ifSolvingPassed);

    public delegate void OpenedTileEvent(ITile tile);

    public delegate void FlaggedTileEvent(ITile tile);

    public delegate void RecalculateMinesAroundNumbers();
}
