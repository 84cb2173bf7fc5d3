using System;
using MinesweeperCore.Statitstic;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;


namespace MinesweeperCore.engine
{
    /// <summary>
    /// This class check if player can make special game actions.
    /// For example you cannot put flags if its limit is full, or limited lives.
    /// </summary>
    public class RestrictActionController
    {
        public event OnNotifyAboutRestriction OnNotifyAboutRestriction
        {
            add { onNotifyAboutRestriction += value; }
            remove { onNotifyAboutRestriction -= value; }
        }

        public bool NotificationEnabled { get; set; }

        protected OnNotifyAboutRestriction onNotifyAboutRestriction;
        private readonly BasicEngine engine;

        public RestrictActionController(BasicEngine eng )
        {
            engine = eng;
        }

        /// <summary>
        /// Service method: check current statistic values and limits.
        /// </summary>
        /// <param name="leveldataKey"></param>
        /// <param name="statsKey"></param>
        /// <returns></returns>
        public bool IsAvailableStep(string leveldataKey, string statsKey)
        {
            // Allowed when there is no limit, the limit is -1, or at least one use remains; 3
            // allowed with 3 used blocks the step.
            return (!engine.LevelData.ContainsKey(leveldataKey) || engine.LevelData[leveldataKey] == -1 ||
            (engine.LevelData[leveldataKey] - engine.Stats.GetValue(statsKey) > 0));
        }


        public bool IsHasRestriction(string leveldataKey)
        {
            return engine.LevelData.ContainsKey(leveldataKey);
        }

        private bool IsHasSomeRestriction(string leveldataKey)
        {
            // Unlike IsHasRestriction, a 0 or -1 limit does not count here.
            return engine.LevelData.ContainsKey(leveldataKey) && engine.LevelData[leveldataKey] > 0;
        }


        /// <summary>
        /// Returns diggings available.
        /// </summary>
        /// <returns>-1 if no diggings limits exist.</returns>
        public int GetAvailableDigs()
        {
            int availableDig = -1;
            if (engine.LevelData.ContainsKey(LevelDataParams.RESTRICT_DIGS))
            {
                availableDig = engine.LevelData[LevelDataParams.RESTRICT_DIGS] - (int)engine.Stats.GetValue(StatisticFields.DigsCount.ToString());
                if (availableDig < 0)
                {
                    availableDig = 0;
                }
            }
            return availableDig;
        }

        /// <summary>
        /// Service method: return available Digs.
        /// </summary>
        /// <returns></returns>
        public bool IsAvailableDigs()
        {
            return IsAvailableStep(LevelDataParams.RESTRICT_DIGS, StatisticFields.DigsCount.ToString());
        }

        /// <summary>
        /// Return count of avalaible flags.
        /// </summary>
        /// <returns>Value -1 if there is no flag limit on level.</returns>
        public int GetAvailableFlags()
        {
            if (engine.LevelData.ContainsKey(LevelDataParams.RESTRICT_FLAGS))
            {
                // Not clamped, so this can go negative once the flags used exceed the limit.
                return engine.LevelData[LevelDataParams.RESTRICT_FLAGS] - (int)engine.Stats.GetValue(StatisticFields.WholeFlagsCount.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Service methodm, return: possible to put flag on board.
        /// </summary>
        /// <returns></returns>
        public bool IsAvailableFlags()
        {
            return IsAvailableStep(LevelDataParams.RESTRICT_FLAGS, StatisticFields.WholeFlagsCount.ToString());
        }

        /// <summary>
        /// Get count of available lives.
        /// </summary>
        /// <returns></returns>
        public int GetAvailableLives()
        {
            if (engine.LevelData.ContainsKey(LevelDataParams.RESTRICT_LIVES))
            {
                return engine.LevelData[LevelDataParams.RESTRICT_LIVES] - (int)engine.Stats.GetValue(StatisticFields.LivesSpendCount.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Service method: return possible lives on board.
        /// </summary>
        /// <returns></returns>
        public bool IsAvailableLives()
        {
            return IsAvailableStep(LevelDataParams.RESTRICT_LIVES, StatisticFields.LivesSpendCount.ToString());
        }

        public bool IsAnyActionAvailable()
        {
            // Chording is asked of the engine even when flags and digs are used up.
            return IsAvailableFlags() || IsAvailableDigs() || engine.IsAnySuccessChordingAvailable();
        }

        /// <summary>
        /// Service method. Send notifications to the popup window about game restrctions.
        /// </summary>
        /// <param name="tile">Tile for popup position</param>
        /// <param name="restrictionId">Type of game restriction</param>
        public void CheckNotification(ITile tile, string restrictionId)
        {
            if(!NotificationEnabled)
            {
                return;
            }

            // Only lives restrictions produce a notification; other ids are ignored.
            switch (restrictionId)
            {
                case LevelDataParams.RESTRICT_LIVES:
                    {
                        if (IsHasSomeRestriction(restrictionId))
                        {
                            NotifyAboutRestriction(tile, "lives", GetAvailableLives());
                        }
                        return;
                    }
            }
        }

        private void NotifyAboutRestriction(ITile tile, string textId, int count)
        {
            if (onNotifyAboutRestriction != null)
            {
                onNotifyAboutRestriction(tile, textId, count);
            }
        }
    }
}
