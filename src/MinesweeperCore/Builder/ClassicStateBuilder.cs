using MinerCoreModul.Builder;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;

namespace MinesweeperCore.Builder
{
	/// <summary>
	/// Saves and restores a ClassicEngine's game: the board's tiles, then the replayed actions.
	/// </summary>
	public class ClassicStateBuilder : BaseStateBuilder
	{
		static ClassicStateBuilder()
		{
			ActionsFactory.Register(ActionTypes.SELECT_TILE, typeof(SelectTileAction));
			ActionsFactory.Register(ActionTypes.MARK_TILE, typeof(MarkTileAction));
			ActionsFactory.Register(ActionTypes.CLEAR_AROUND_TILE, typeof(ClearAroundTileAction));
		}

		public ClassicStateBuilder(ClassicEngine eng) : base(eng)
		{
		}

		/// <summary>
		/// Reads the tiles in the order GetGridState writes them. A finished game saves an empty
		/// grid, which can't be restored.
		/// </summary>
		protected override bool RestoreBoardState(string[] tilesData)
		{
			if (tilesData[0] == "")
			{
				return false;
			}

			((ClassicEngine)engine).CreateTiles();
			var hasMines = false;
			for (var k = 0; k < tilesData.Length; k++)
			{
				ITile tile = engine.Tiles[k / engine.BoardHeight][k % engine.BoardHeight];
				tile.Deserialize(tilesData[k]);
				hasMines |= tile.IsBobm;
			}

			// A game saved before its first dig has no mines yet.
			engine.NeedExecuteCalsBombsAroundTiles = !hasMines;
			if (engine.PartiallyOpeningController.Enabled)
			{
				engine.PartiallyOpeningController.PartiallyOpenBoard();
			}
			return true;
		}
	}
}
