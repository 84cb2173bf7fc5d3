/*
 * Defines the contract of a game engine: the delegates for its notifications, the reasons a game
 * can end, and the interface through which callers start, reset, restore, update, suspend and
 * query a level. Listeners subscribe to events to learn of state changes, game over, level resets
 * and starts, tutorial steps and sounds. The engine also exposes its board, tile grid, timer,
 * state builder, score and statistics. Saved state leaves as a string from GetGameState and comes
 * back through RestoreLevel or RestoreLevelAndContinue, both of which report success as a bool.
 */
using System.Collections.Generic;
using Windows.Foundation;
using MinesweeperCore.Scoring;
using MinesweeperCore.Statitstic.Helpers;
using MinerCoreModul.engine.tile;
using MinesweeperCore.engine;
using MinesweeperCore.engine.Controllers;
using MinesweeperCore;

namespace MinerCoreModul.engine
{
    public delegate void OnChangeState(IEngine engine, EngineUpdateEventParams prm);
    public delegate void OnGameOver(IEngine engine, bool win, GameOverStages stage);
    public delegate void OnCustomGameOver();
    public delegate void OnUpdateInfo(IEngine engine);
    public delegate void OnClear(IEngine engine);
    public delegate void OnUserFirstTileSelect(IEngine engine);
    public delegate void OnTutorialEvent(string actionName);
    public delegate void OnPlaySoundEvent(string soundId);
    public delegate void OnNotifyAboutRestriction(MinerCoreModul.engine.tile.ITile tile, string textId, int count);
    public delegate void OnOpeningCompleted();
    public delegate void OnResetLevel();
    public delegate void OnStartLevel();

    /// <summary>
    /// Each reason carries an explicit integer value, so the numbers stay fixed if members are
    /// reordered or added.
    /// </summary>
    public enum GameOverReasons
    {
        Default = 0,
        Timeout = 1,
        NoDigs = 2,
        NoFlags = 3,
        NoLives = 4,
    }
    
    public interface IEngine
    {
        /// <summary>
        /// The event has the same name as its delegate type from this namespace. The tile namespace
        /// declares another OnChangeState delegate that takes only a ChangeStateEventArgs.
        /// </summary>
        event OnChangeState OnChangeState;
        event OnGameOver OnGameOverEvent;
        event OnCustomGameOver OnCustomGameOverEvent;
        event OnClear OnClearEvent;
        event OnResetLevel OnResetLevel;
        /// <summary>
        /// OnPreStartLevelEvent and OnStartLevelEvent share the OnStartLevel delegate, so one
        /// parameterless handler signature fits both.
        /// </summary>
        event OnStartLevel OnPreStartLevelEvent;
        event OnStartLevel OnStartLevelEvent;
        event OnUpdateInfo OnUpdateInfoEvent;
        event OnUserFirstTileSelect OnUserFirstTileSelect;
        event OnTutorialEvent TutorialEvent;
        event OnPlaySoundEvent SoundEvent;

        bool IsUserWin { get; }
        int BoardWidth { get; set; }
        int BoardHeight { get; set; }
        int BombCount { get; set; }
        bool IsGameOver { get; }
        bool IsRunning { get; }
        TutorialParams TutorialParams { get; set; }
        bool IsOpeningAnimationEnabled { get; }
        bool BlockClicks { get; set; }
        bool IsManipulationEnable { get; }
        bool IsGameInProgress { get; }
        MinerCoreModul.Common.EngineTypes EngineType { get; }
        List<List<ITile>> Tiles { get; }
        MinerCoreModul.timer.Timer Timer { get; set; }
        MinerCoreModul.Builder.IStateBuilder Builder { get; }
        LevelShapeBuilder ShapeController { get; }
        RestrictActionController RestrictController { get; }
        Dictionary<string, int> LevelData { get; set; }
        IScoreSystem Score { get; }
        ITile DetonatorTile { get; }
        IStatisticHelper Stats { get; }
        LevelController LevelController { get; }
        GameOverReasons GameOverReason { get; set; }
        GameOverStages GameOverStage { get; }

        void Clear();
        void StartLevel(Dictionary<string, int> LevelData);
        void ResetLevel();
        bool RestoreLevel(string BoardData);
        bool RestoreLevelAndContinue(string BoardData);
        void ResetGame();
        void Destroy();
        void UpdateEngine(double totalMilliseconds);
        /// <summary>
        /// prms is optional and defaults to null, so callers that have no extra parameters for the
        /// action can omit it.
        /// </summary>
        void DispatchChangeState(MinerCoreModul.Common.EngineUpdateAction action, List<string> prms = null);
        void Suspend();
        void Resume();
        string GetGameState();
        void GameEndAnimationComplete();
        void NotifyTutorialEvent(string eventType);
    }
}
