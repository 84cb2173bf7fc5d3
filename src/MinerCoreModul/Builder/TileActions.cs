using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;

namespace MinerCoreModul.Builder
{
	/// <summary>
	/// Replays a saved dig (ActionTypes.SELECT_TILE) through the tile's own call.
	/// </summary>
	public class SelectTileAction : TileAction
	{
		public override bool Run(IEngine Engine)
		{
			Engine.Tiles[int.Parse(Params[0])][int.Parse(Params[1])].Select();
			return true;
		}
	}

	/// <summary>
	/// Replays a saved mark (ActionTypes.MARK_TILE); the third param is the state asked for.
	/// </summary>
	public class MarkTileAction : TileAction
	{
		public override bool Run(IEngine Engine)
		{
			Engine.Tiles[int.Parse(Params[0])][int.Parse(Params[1])].MakeMarkByState((TileStates)int.Parse(Params[2]), MarkTileParam.Default);
			return true;
		}
	}

	/// <summary>
	/// Replays a saved chord (ActionTypes.CLEAR_AROUND_TILE).
	/// </summary>
	public class ClearAroundTileAction : TileAction
	{
		public override bool Run(IEngine Engine)
		{
			Engine.Tiles[int.Parse(Params[0])][int.Parse(Params[1])].ClearTilesAround();
			return true;
		}
	}
}
