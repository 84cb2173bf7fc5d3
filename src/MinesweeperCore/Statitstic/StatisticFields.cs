/*
 * Names the statistics that are tracked: global best records, each paired with a date entry, win
 * and lose streaks, per-game counts and timings, and a group of Adv-prefixed entries.
 */
namespace MinesweeperCore.Statitstic
{
    /// <summary>
    /// Members take implicit values counting up from zero in declaration order, so inserting or
    /// reordering an entry shifts the numeric value of every entry after it.
    /// </summary>
    public enum StatisticFields{
        GlobalBestTimeList,
        GlobalBestTime,
        GlobalBestTimeDate,
        GlobalBestTimeNonflagged,
        GlobalBestTimeNonflaggedDate,
        GlobalBestSpeed,
        GlobalBestSpeedDate,
        GlobalBestOneClickArea,
        GlobalBestOneClickAreaDate,
        GlobalWinWinnerStreak,
        GlobalLoseWinnerStreak,
        GlobalCurrentStreak,
        GlobalLastGameWin,
        WinOnlyWithChordAndOneTapCount,
        Time,
        UsingFlags,
        Score,
        LockMinesCount,
        LockMinesGardenCount,
        CorrectlyFlaggedCount,
        IncorrectFlaggedCount,
        UncoveredTiles,
        MinesRemained,
        ActionsSpeed,
        OneClickArea,
        UserSetNewBestTime,
        DigsBombsCount,
        DiscoveredTilesCount,
        WholeFlagsCount,
        DigsCount,
        LivesSpendCount,
        FlagsOnBoardCount,
        BombsTriggerCount,
        Adv_KilledMonsters,
        Adv_Golds,
        Adv_OpenedDoors,
        DigsByClickCount,
        AdvLivesSpendCount,
        AdvUseTool_ ,
        Adv_KilledMonstersType_,
        Adv_HateSnakes,
        Adv_DestroiedTrips,
        Adv_PickupItemByType_,
        Adv_LevelMoneyFarmed,
        /// <summary>
        /// Appending new members after this one leaves all earlier numeric values unchanged.
        /// </summary>
        Adv_TotalMoneyFarmed
    }
}
