/*
 * Lists the game engine variants that an engine reports through its EngineType property.
 */
namespace MinerCoreModul.Common
{
    public enum EngineTypes
    {
        Classic,
        Adventure,
        Treasure,
        Uncover,
        Flagged,
        TriggerBombs
    }
}
