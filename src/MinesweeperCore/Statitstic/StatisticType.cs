/*
 * Three statistic scopes: detailed, global per board, and overall global.
 */
namespace MinesweeperCore.Statitstic
{
    public enum StatisticType
    {
          DetailedStatistic
        , GlobalStatisticByBoard
        , Global
    }
}
