/*
 * Declares the contract for a builder that keeps keyed state strings and a log of tile actions. It
 * exports the engine state as one string, and it restores or replays that state from such strings,
 * reporting success as a bool.
 */
using System.Collections.Generic;

namespace MinerCoreModul.Builder
{
    public interface IStateBuilder
    {
        Dictionary<int, string> BuildersState
        {
            get;
        }

        List<TileAction> Actions
        {
            get;
        }

        string GetEngineState();

        bool RestoreEngineState(string engineStateData);
        void DeleteInstance();
        bool InProgress { get; set; }
        uint GameGuid { get; }
        void LogAction(TileAction action);
        void ClearActions();
        void Clear();
        void UpdateBuilderForIteration(int iter);
        bool ParseAndRunActions(string data);
        bool DeserializeSaveedData(string engineStateData);
    }
}
