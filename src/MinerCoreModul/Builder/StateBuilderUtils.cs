/*
 * Turns engine state to and from text. The grid becomes a comma-separated list of tile
 * serializations, and logged tile actions become '#'-separated records with ','-separated fields,
 * which TileAction.Parse turns back into action objects through ActionsFactory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;

namespace MinerCoreModul.Builder
{
	public class StateBuilderUtils
	{
		/// <summary>
		/// False for an empty string or for any text containing "GameOver", the progress marker a
		/// finished game writes.
		/// </summary>
		public static bool IsGameInProgress(string data)
		{
			return data != "" && (data.IndexOf("GameOver") == -1);
		}

		public static string GetGridState(IEngine Engine)
		{
			var sb = new StringBuilder();
			var gwidth = Engine.BoardWidth;
			// The outer loop runs over columns and the inner one over rows, so a 2x2 board yields
			// Tiles[0][0],Tiles[0][1],Tiles[1][0],Tiles[1][1]; a reader must restore in this
			// order.
			for (short i = 0; i < gwidth; i++)
			{
				var gheight = Engine.BoardHeight;
				for (short j = 0; j < gheight; j++)
				{
					ITile t = Engine.Tiles[i][j];
					sb.Append(t.Serialize() + ",");
				}
			}

			// Drops the trailing comma. On a board with zero width or height the builder is empty
			// and Remove throws.
			sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}

		public static string ActionListToString(List<TileAction> Actions)
		{
			var sbActions = new StringBuilder();
			// An empty list gives "" rather than a lone delimiter.
			if (Actions.Count > 0)
			{
				foreach (var a in Actions)
				{
					sbActions.Append(a + TileAction.ACTIONS_DELIMITER.ToString());
				} //for

				sbActions.Remove(sbActions.Length - 1, 1);
			} //if

			return sbActions.ToString();
		}
	}

	public class TileAction
	{
		public const char ACTIONS_DELIMITER = '#';
		public const char PARAMS_DELIMITER = ',';

		public string ActionType { get; set; }

		public string TimeStamp { get; set; }

		public List<string> Params;

		public TileAction()
		{
		}

		/// <summary>
		/// The base action does nothing and reports success; replay stops at the first action whose
		/// Run returns false.
		/// </summary>
		public virtual bool Run(IEngine Engine)
		{
			return true;
		}

		public override string ToString()
		{
			// For example, type "ST", timestamp "1234" and params 3 and 5 give "ST,1234,3,5". A
			// param containing ',' or '#' would split differently when parsed back.
			return ActionType + PARAMS_DELIMITER + TimeStamp + PARAMS_DELIMITER + string.Join(PARAMS_DELIMITER.ToString(), Params);
		}

		public static List<TileAction> Parse(List<string> data)
		{
			var actions = new List<TileAction>();
			if (data.Count > 0)
			{
				var len = data.Count;
				for (var i = 0; i < len; i++)
				{
					var ada = data[i];
					// Field 0 is the type code, field 1 the timestamp, and the rest are
					// parameters. An entry with fewer than two fields throws on d[1].
					var d = ada.Split(PARAMS_DELIMITER).ToList();
					var action = ActionsFactory.CreateActionByType(d[0]);

					// A type with no registered class makes the whole call return null, discarding
					// the actions already parsed.
					if (action != null)
					{
						action.ActionType = d[0];
						action.TimeStamp = d[1];
						d.RemoveRange(0, 2);

						action.Params = d;
						actions.Add(action);
					}
					else
					{
						//Reset wrong state
						return null;
					}
				}
			}

			return actions;
		}
	}
} //end namespace
