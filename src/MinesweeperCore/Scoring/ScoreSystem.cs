/*
 * Scores a finished game per category, and UserScore is the sum of all categories. CalculateScore
 * overwrites the three categories each time: correct flags times their value, wrong flags times a
 * penalty, and a bonus on a win. For example, a value of 10 with 3 correct flags gives 30, a
 * penalty of 5 with 2 wrong flags gives -10, and a won game with a bonus of 100 adds 100, for a
 * total of 120. Before any calculation or after Clear, UserScore is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.engine;
using MinesweeperCore.Statitstic;

namespace MinesweeperCore.Scoring
{
    /// <summary>
    /// Scores a finished game from the level data's SCORE_ values; a value the level lacks counts
    /// 0.
    /// </summary>
    public class ScoreSystem : IScoreSystem
    {
        private readonly Dictionary<string, int> scoreByCategory = new Dictionary<string, int>();

        public int UserScore
        {
            get { return scoreByCategory.Values.Sum(); }
        }

        public int GetScoreByCategory(String category)
        {
            // A category that has not been calculated gives 0.
            return scoreByCategory.ContainsKey(category) ? scoreByCategory[category] : 0;
        }

        public void CalculateScore(IEngine engine)
        {
            scoreByCategory[LevelDataParams.SCORE_CORRECT_MARK_MINE] = GetLevelValue(engine, LevelDataParams.SCORE_CORRECT_MARK_MINE) * (int)engine.Stats.GetValue(StatisticFields.CorrectlyFlaggedCount.ToString());
            // The penalty is negated, so the level stores it as a positive number that lowers the
            // sum.
            scoreByCategory[LevelDataParams.SCORE_INCORRECT_MARK_MINE_PENALTY] = -GetLevelValue(engine, LevelDataParams.SCORE_INCORRECT_MARK_MINE_PENALTY) * (int)engine.Stats.GetValue(StatisticFields.IncorrectFlaggedCount.ToString());
            scoreByCategory[LevelDataParams.SCORE_WIN_BONUS] = engine.IsUserWin ? GetLevelValue(engine, LevelDataParams.SCORE_WIN_BONUS) : 0;
        }

        private static int GetLevelValue(IEngine engine, string key)
        {
            return engine.LevelData.ContainsKey(key) ? engine.LevelData[key] : 0;
        }

        public void Clear()
        {
            scoreByCategory.Clear();
        }

        public void DeleteInstance()
        {
            Clear();
        }
    }
}
