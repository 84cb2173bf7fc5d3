/*
 * Keeps a static registry that maps short action codes to action classes; TileAction.Parse uses it
 * to create an instance for each saved action. The codes themselves are listed as constants.
 */
using System;
using System.Collections.Generic;

namespace MinerCoreModul.Builder
{
	public class ActionsFactory
	{
		/// <summary>
		/// A key that is already registered keeps its first type; later calls with that key are
		/// ignored.
		/// </summary>
		public static void Register(string key, Type type)
		{
			if (!ActionTypeDictionary.ContainsKey(key))
			{
				ActionTypeDictionary.Add(key, type);
			}
		}

		public static void UnRegister(string key)
		{
			if (ActionTypeDictionary.ContainsKey(key))
			{
				ActionTypeDictionary.Remove(key);
			}
		}

		public static TileAction CreateActionByType(string type)
		{
			if (ActionTypeDictionary.ContainsKey(type))
			{
				var action = ActionTypeDictionary[type];
				// Needs a public parameterless constructor. A registered type that is not a
				// TileAction makes the cast throw.
				var instance = Activator.CreateInstance(action);
				return (TileAction)instance;
			}

			// null tells the caller the code is unknown.
			return null;
		}

		private static Dictionary<string, Type> ActionTypeDictionary = new Dictionary<string, Type>();
	}

	public class ActionTypes
	{
		/// <summary>
		/// These codes are the first field of a serialized action and the keys passed to Register.
		/// </summary>
		public const string SELECT_TILE = "ST";

		public const string MARK_TILE = "MT";
		public const string CLEAR_AROUND_TILE = "CAT";

		//Adventure specific
		public const string ADVENTURE_KILL_MONSTER = "KM";

		public const string ADVENTURE_OPEN_DOOR = "OD";
		public const string ADVENTURE_MOVE_HERO = "MH";
		public const string ADVENTURE_USE_TOOL = "UT";
		public const string ADVENTURE_PICKUP_ITEM = "PI";
		public const string ADVENTURE_DISCOVER_TILE = "DT";
	}
}
