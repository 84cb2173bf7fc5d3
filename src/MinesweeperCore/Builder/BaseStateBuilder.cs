/*
 * Saves and restores a game as JSON. The top-level dictionary maps an iteration number to that
 * iteration's JSON state: grid, time, action log, level data, progress, game id and optional
 * partial-opening settings. Restoring parses this format, or converts an older flat string-keyed
 * format into iteration 1. It then replays each iteration by loading level data, starting a new
 * iteration, setting the timer, rebuilding the board and rerunning the logged actions. Saving
 * rewrites the current iteration's entry before serializing the whole dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.Builder;
using MinerCoreModul.engine;
using MinerCoreModul.utils;
using MinesweeperCore.Statitstic;
using System.Globalization;

namespace MinesweeperCore.Builder

{
	public class BaseStateBuilder : IStateBuilder
	{
		public bool InProgress { get; set; }
		public List<TileAction> Actions { get; set; }
		protected BasicEngine engine;

		protected Dictionary<int, string> buildersState;

		public Dictionary<int, string> BuildersState
		{
			get { return buildersState; }
		}

		protected BaseStateBuilder(BasicEngine eng)
		{
			engine = eng;
			Actions = new List<TileAction>();
			buildersState = new Dictionary<int, string>();
		}

		protected uint gameGuid;

		/// <summary>
		/// Takes the first four bytes of a fresh GUID as a 32-bit game id.
		/// </summary>
		protected void GenerateGameGuid()
		{
			var bytes = System.Guid.NewGuid().ToByteArray();
			gameGuid = System.BitConverter.ToUInt32(bytes, 0);
		}

		public bool RestoreEngineState(string engineStateData)
		{
			var result = DeserializeSaveedData(engineStateData);

			if (!result)
			{
				return false;
			}

			var resultIteration = false;

			// Stops at the first iteration that fails; the result is that of the last iteration
			// replayed.
			foreach (var key in buildersState.Keys)
			{
				resultIteration = RestoreLevelIteration(buildersState[key]);
				if (!resultIteration)
				{
					return false;
				}
			}

			return resultIteration;
		}

		public virtual bool DeserializeSaveedData(string engineStateData)
		{
			// A fresh dictionary is read into, so a parse that yields nothing leaves it empty and
			// the old-format path is tried.
			buildersState = new Dictionary<int, string>();
			DataSerializationUtils.ObjectFromJson(engineStateData, ref buildersState);

			if (buildersState.Any())
			{
				return true;
			}

			return TransformOemFormatToNew(engineStateData);
		}

		private bool TransformOemFormatToNew(string engineStateData)
		{
			try
			{
				// This local shadows the field; the converted entry is written to the field
				// through this.
				var buildersState = new Dictionary<string, string>();
				DataSerializationUtils.ObjectFromJson(engineStateData, ref buildersState);
				if (buildersState.Any())
				{
					var newFormatDict = new Dictionary<int, string>();
					// Old grids stored booleans as words; they become 0 and 1.
					newFormatDict.Add(0, buildersState["GridState"].Replace("False", "0").Replace("True", "1"));
					newFormatDict.Add(1, buildersState["Time"]);
					newFormatDict.Add(2, buildersState["Actions"]);
					// fallback to support old format without RestrictLives parameter
					var index = buildersState["LevelData"].IndexOf("},{", System.StringComparison.Ordinal);
					// Inserts a RestrictLives entry with value 1 right after the first "},". If no
					// "},{" exists, IndexOf gives -1 and the text goes in at position 1.
					buildersState["LevelData"] = buildersState["LevelData"].Insert(index + 2, "{\"Key\":\"RestrictLives\",\"Value\":1},");
					newFormatDict.Add(3, buildersState["LevelData"]);
					newFormatDict.Add(4, buildersState["Progress"]);
					// The converted state becomes iteration 1. A missing old key throws
					// KeyNotFoundException, which the empty catch turns into false.
					this.buildersState.Add(1, DataSerializationUtils.ObjectToJson(newFormatDict));
					return true;
				}
			}
			catch
			{
			}

			return false;
		}

		protected virtual bool RestoreLevelIteration(string engineStateData)
		{
			// Stays true while state is rebuilt and is reset at the end; an exception along the
			// way leaves it true.
			InProgress = true;
			Dictionary<BuilderConstants, string> levelState = new Dictionary<BuilderConstants, string>();
			DataSerializationUtils.ObjectFromJson(engineStateData, ref levelState);

			var levelData = new Dictionary<string, int>();
			DataSerializationUtils.ObjectFromJson(levelState[BuilderConstants.LevelData], ref levelData);
			engine.LevelData = levelData;

			engine.LevelController.StartNewIteration();
			// Each replayed iteration counts as one more life spent.
			engine.Stats.AddToValue(StatisticFields.LivesSpendCount.ToString(), 1);
			// A finished game saves no time, and its grid can't be restored below.
			int time;
			int.TryParse(levelState[BuilderConstants.Time], out time);
			engine.Timer.SetStartTime(time);

			if (engine.PartiallyOpeningController.Enabled && levelState.ContainsKey(BuilderConstants.PartialOpeningSettings))
			{
				engine.PartiallyOpeningController.Deserialize(levelState[BuilderConstants.PartialOpeningSettings]);
			}

			// Actions are replayed only on a board that restored successfully.
			var result = RestoreBoardState(levelState[BuilderConstants.GridState].Split(','));

			if (result)
			{
				result = ParseAndRunActions(levelState[BuilderConstants.Actions]);
			}
			// A missing or unparsable id leaves gameGuid at 0.
			gameGuid = 0;
			if (levelState.ContainsKey(BuilderConstants.GameGuid))
			{
				uint.TryParse(levelState[BuilderConstants.GameGuid], out gameGuid);
			}

			InProgress = false;
			return result;
		}

		/// <summary>
		/// The base version accepts any grid; subclasses can rebuild tiles here.
		/// </summary>
		protected virtual bool RestoreBoardState(string[] tilesData)
		{
			return true;
		}

        public bool ParseAndRunActions(string data)
        {
            try
            {

                // data is parsed only when no actions are held yet. Otherwise the existing list is
                // replayed and data is ignored.
                if (Actions == null || Actions.Count == 0)
                {
                    Actions = (data != "")
                        ? TileAction.Parse(data.Split(TileAction.ACTIONS_DELIMITER).ToList())
                        : new List<TileAction>();
                    // An unknown action code makes Parse return null; the list is reset to empty
                    // and the restore fails.
                    if (Actions == null)
                    {
                        Actions = new List<TileAction>();
                        return false;
                    }
                }

                // With nothing to replay, the engine waits for the player's first move.
                engine.WaitFirstUserAction = Actions.Count == 0;

                var len = Actions.Count;
                for (var i = 0; i < len; i++)
                {
                    var a = Actions[i];
                    var result = a.Run(engine);
                    if (!result)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                // Any exception during parsing or replay ends with false.
                OnError();
            }

            return false;
        }

		protected void OnError()
		{
		}

		public string GetEngineState()
		{
			// Refreshes the current iteration's entry first, so the saved JSON includes the latest
			// grid and actions.
			UpdateBuilderForIteration(engine.LevelController.CurrentIteration);
			return DataSerializationUtils.ObjectToJson(buildersState);
		}

		public void UpdateBuilderForIteration(int iter)
		{
			if (!buildersState.ContainsKey(iter))
			{
				buildersState.Add(iter, GetIterationState());
			}
			else
			{
				buildersState[iter] = GetIterationState();
			}
		}

		protected virtual string GetIterationState()
		{
			Dictionary<BuilderConstants, string> levelState = new Dictionary<BuilderConstants, string>();
			// A finished game stores empty grid, time and actions, with progress "GameOver", which
			// IsGameInProgress recognizes.
			levelState.Add(BuilderConstants.GridState, engine.IsGameOver ? "" : StateBuilderUtils.GetGridState(engine));
			levelState.Add(BuilderConstants.Time, engine.IsGameOver ? "" : engine.Timer.Time.ToString(CultureInfo.InvariantCulture));
			levelState.Add(BuilderConstants.Actions, engine.IsGameOver ? "" : StateBuilderUtils.ActionListToString(Actions));
			levelState.Add(BuilderConstants.LevelData, DataSerializationUtils.ObjectToJson(engine.LevelData));
			levelState.Add(BuilderConstants.Progress, engine.IsGameOver ? "GameOver" : "Inprogress");
			levelState.Add(BuilderConstants.GameGuid, gameGuid.ToString(CultureInfo.InvariantCulture));
			if (engine.PartiallyOpeningController.Enabled)
			{
				levelState.Add(BuilderConstants.PartialOpeningSettings, engine.PartiallyOpeningController.Serialize());
			}
			return DataSerializationUtils.ObjectToJson(levelState);
		}

		public void LogAction(TileAction action)
		{
			Actions.Add(action);
		}

		public void ClearActions()
		{
			Actions.Clear();
		}

		public void Clear()
		{
			ClearActions();
			buildersState.Clear();
			// A new game id is drawn whenever state is cleared.
			GenerateGameGuid();
		}

		/// <summary>
		/// After this, calls that use the engine, such as GetEngineState, throw
		/// NullReferenceException.
		/// </summary>
		public void DeleteInstance()
		{
			engine = null;
		}

		public uint GameGuid
		{
			get { return gameGuid; }
		}
	}
}
