using System;
using MinerCoreModul.engine;
using MinerCoreModul.utils;
using Windows.Foundation;
using MinerCoreModul.Builder;
using MinerCoreModul.engine.tile;
using MinerCoreModul.theme;

namespace MinesweeperCore.Builder
{
    /// <summary>
    /// Keys for the saved builder state sections.
    /// </summary>
    public enum BuilderConstants
    {
        GridState, // handles two packed number calcuated grid
        Time, // Time related data
        Actions, // Tile actions
        LevelData, // current level data
        Progress, // Game progress
        PartialOpeningSettings, // Animation settings
        GameGuid, // Game Id to check switched game progress
        AdventurePlayer // ArchiveBuilder for player in AdvTheme(supposed to be side component)
    }
}
