/*
 * Names tutorial events as string constants, so senders and listeners use the same values.
 */
using MinerCoreModul.engine;

namespace MinerCoreModul.Common
{
	public class TutorialEvents
	{
		public const string ZoomOrPanEvent = "ZoomOrPanEvent";
		public const string SelectTileEvent = "SelectTileEvent";
		public const string MarkTileEvent = "MarkTileEvent";

		public const string PointAnyWhereEvent = "PointAnyWhereEvent";
		/// <summary>
		/// These two values start in lowercase, unlike their neighbours, so any code matching on
		/// the raw text must use this casing.
		/// </summary>
		public const string GameOverStart = "gameOverStart";
		public const string GameOverEnd = "gameOverEnd";

		//Adventure score tutorial engine events
		public const string ForceCompleteStep = "ForceCompleteStep";
		/// <summary>
		/// From here the constants name steps of the adventure score tutorial, from hero movement
		/// and item pickups to reaching the exit.
		/// </summary>
		public const string HeroMovementComplete = "HeroMovementComplete";
		public const string PickupItemGold = "PickupItemGold";
		public const string HighlightItemPickaxe = "HighlightItemPickaxe";
		public const string PickupItemPickaxe = "PickupItemPickaxe";
		public const string KillMonster = "KillMonster";
		public const string PickupItemArrow = "PickupItemArrow";
		public const string PickupItemKey = "PickupItemKey";
		public const string ShowActionAreaPickaxe = "ShowActionAreaPickaxe";
		public const string UseItemPickaxe = "UseItemPickaxe";
		public const string ReachExit = "ReachExit";
	}
}
