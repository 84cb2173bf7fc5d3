/*
 * Opens a queued set of tiles gradually. Tiles are added, StartOpening arms the animation, and
 * each Update call, given total elapsed milliseconds, marks the queued tiles closest to
 * ActivatorTile as discovered, at most once per 10 ms. When the queue empties, it clears the
 * animation flag and raises OpeningCompleted. A separate dictionary records automatically opened
 * tiles so callers can check them later.
 */
using System.Collections.Generic;
using MinerCoreModul.engine.tile;
using MinerCoreModul.engine.Utils;

namespace MinerCoreModul.engine
{
	public class AreaOpeningController
	{
		private OnOpeningCompleted openingCompleted;

		public event OnOpeningCompleted OpeningCompleted
		{
			add { openingCompleted += value; }
			remove { openingCompleted -= value; }
		}

		private const double MSToOpen = 10; //10ms
		/// <summary>
		/// Time the last group was opened. It starts at 0, so the first Update at 10 ms or later
		/// opens a group at once.
		/// </summary>
		private double CurrentMSToOpen;

		private List<ITile> TilesQueueToOpen;
		public ITile ActivatorTile { get; set; }

		protected bool AnimateOpeningTiles;
		public bool TurnOffAnimationBigArea { get; set; }

		public Dictionary<ITile, bool> _autoOpenedTiles; 

		public AreaOpeningController()
		{
			TilesQueueToOpen = new List<ITile>();
			_autoOpenedTiles = new Dictionary<ITile, bool>();
		}

		public void AddTile(ITile tile)
		{
			TilesQueueToOpen.Add(tile);
		}

		public bool IsTileInQuery(ITile tile)
		{
			return !(TilesQueueToOpen.IndexOf(tile) == -1);
		}
        
		/// <summary>
		/// On an empty queue the flag stays off, so Update returns early and no completion event
		/// fires.
		/// </summary>
		public void StartOpening()
		{
			if (TilesQueueToOpen.Count > 0)
			{
				AnimateOpeningTiles = true;
			}
		}

		/// <summary>
		/// Marks every queued tile discovered without waiting. The animation flag is left set, so
		/// the next Update finds the queue empty and raises OpeningCompleted.
		/// </summary>
		public void ForceFinishOpening()
		{
			foreach (var tile in TilesQueueToOpen)
			{
				tile.State = TileStates.discovered;
			}

			TilesQueueToOpen.Clear();
		}

		public void Update(double totalMilliseconds)
		{
			if (!AnimateOpeningTiles)
			{
				return;
			}

			if (TilesQueueToOpen != null && TilesQueueToOpen.Count > 0)
			{
				// For example, with the last group opened at 100 ms, an update at 105 does nothing
				// and one at 112 opens the next group.
				if (totalMilliseconds - CurrentMSToOpen >= MSToOpen)
				{
					var closestTiles = MinesweeperCoreUtils.GetClosetsTilesToTheFirstOne(ActivatorTile, TilesQueueToOpen);
					if (closestTiles != null && closestTiles.Count > 0)
					{
						for (var i = 0; i < closestTiles.Count; i++)
						{
							closestTiles[i].State = TileStates.discovered;
							TilesQueueToOpen.Remove(closestTiles[i]);
						}

						CurrentMSToOpen = totalMilliseconds;
					}
				}
			}

			if (TilesQueueToOpen.Count == 0)
			{
				CompletedOpening();
			}
		}

		private void CompletedOpening()
		{
			AnimateOpeningTiles = false;

			if (openingCompleted != null)
			{
				openingCompleted();
			} //if
		}
		
		public void CashOpenedTile (ITile tile)
		{
			if (!_autoOpenedTiles.ContainsKey(tile))
			{
				_autoOpenedTiles.Add(tile, true);	
			}
		}
		
		public bool IsCashedTile(ITile tile)
		{
			return _autoOpenedTiles.ContainsKey(tile);
		}

		public void ClearOpenedCash()
		{
			_autoOpenedTiles.Clear();
		}
		
		/// <summary>
		/// Resets the queue, the cache and the activator, but not the animation flag.
		/// </summary>
		public void Clear()
		{
			_autoOpenedTiles.Clear();
			TilesQueueToOpen.Clear();
			ActivatorTile = null;
		}

		public int QueueLength
		{
			get { return TilesQueueToOpen.Count; }
		}
	}
}
