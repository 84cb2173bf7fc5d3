/*
 * Carries one tile change: previous state or additional state, effect, mark parameter, auto-update
 * flag.
 */
namespace MinerCoreModul.engine.tile
{
    public class ChangeStateEventArgs
    {
        public TileStates PrevTileState = TileStates.none;
        public ChangeStateEffectParams EffectParam;

        public ITile Tile;
        public TileStatesAdditional PreviousStateAdditional;

        public MarkTileParam AnimationParam;

        public bool IsAutoUpdate;
    }
}
