using MinerCoreModul.engine.tile;
using MinerCoreModul.engine;
namespace MinerCoreModul.Common
{
    /// <summary>
    /// Enumeration of Minesweeper cameras .
    /// </summary>
    public enum MinesweeperCameras
    {
        /// <summary>
        /// Camera 3D for Classic theme.
        /// </summary>
        MinesweeperMainCamera3D,
        /// <summary>
        /// Camera 2D for Adventure theme.
        /// </summary>
        MinesweeperMainCamera2D,
        /// <summary>
        /// Camera 2D contained only Tiles.
        /// </summary>
        MinesweeperTilesCamera
    }

    /// <summary>
    /// Enumeration of available engine event names
    /// </summary>
    public enum EngineUpdateAction
    {
        /// <summary>
        /// Indicate that timer was updated (tick event for timer)
        /// </summary>
        TimeTick,
        /// <summary>
        /// Indicate that some tile which marked as a Flag was changed (this information can be found in ChangeStateEventArgs of EngineUpdateEventParams
        /// which listed in OnChangeState event parameters
        /// </summary>
        PlaceFlag,
        /// <summary>
        /// Not used
        /// </summary>
        CreateGamePlay,
        /// <summary>
        /// Indicate that level was restarted (need to be processed via OnResetLevel event).
        /// </summary>
        ResetLevel,
        /// <summary>
        /// Indicate that level completed ant the game is over (need to be processed via OnGameOver event).
        /// </summary>
        GameCompleted,
        /// <summary>
        /// Indicate that level have started (need to be processed via OnStartLevel event).
        /// </summary>
        StartLevel,
        /// <summary>
        /// Indicate that some tiles was selected by player (click or tap).
        /// From this call nothing to get more.
        /// </summary>
        TileOpenAround,
        /// <summary>
        /// Indicate that some tile was marked by player (placed or removed mark).
        /// </summary>
        TileMark,
        /// <summary>
        /// Indicate that some tile was selected by player (click or tap).
        /// This event raised even no any action needed with tile.
        /// </summary>
        TileSelect,
        /// <summary>
        /// Not used
        /// </summary>
        None,
        /// <summary>
        /// Indicate that achievements time limit was changed which related on all game.
        /// Do not related on time of particular level
        /// </summary>
        AchievementsTime,
        /// <summary>
        /// Indicate that adventure tool was switched (only for Adventure themed game).
        /// </summary>
        AdventureTools,
        /// <summary>
        /// Indicate that Monster or some Enemy was killed (only for Adventure themed game).
        /// </summary>
        AdvKillMonster,
        /// <summary>
        /// Indicate that one of Adventure Tool was used (only for Adventure themed game).
        /// </summary>
        AdvUsedTool,
        /// <summary>
        /// Indicate that player pick up some item (only for Adventure themed game).
        /// </summary>
        AdvPickUpItem,
        /// <summary>
        /// Indicate that player pick up all gold near to trap (only for Adventure themed game).
        /// </summary>
        PickUpGoldSurroundedTraps
    }
}
