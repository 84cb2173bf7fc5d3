/*
 * Declares a score contract: a total user score, lookups by category string, recalculation from an
 * engine, and clearing.
 */
using System;
using MinerCoreModul.engine;

namespace MinesweeperCore.Scoring
{
    public interface IScoreSystem
    {
        int UserScore { get; }

        int GetScoreByCategory(String category);
        
        void CalculateScore(IEngine engine);

        void Clear();

        void DeleteInstance();
    }
}
