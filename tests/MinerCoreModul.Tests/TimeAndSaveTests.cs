/*
 * Covers the classic engine's game timer and its save and restore path. Engines are built through
 * the Games test helper. Timer ticks are observed through the process-wide MvvmLight default
 * Messenger, so each test that registers a recipient unregisters it in finally. Saved state is the
 * string from GetGameState, which a new ClassicEngine reads back with RestoreLevel or
 * RestoreLevelAndContinue. Cases include a mid-game chord, mines still pending before the first
 * dig, a finished game, an older key layout and an unknown action code.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using MinerCoreModul.Builder;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;
using MinerCoreModul.timer;
using MinerCoreModul.utils;
using MinesweeperCore.Builder;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class TimeAndSaveTests
    {
        [Fact]
        public void Timer_RunsFromTheFirstActionWhileTheLevelRuns_AndTicks()
        {
            var engine = Games.Start(Games.Board5);
            var ticks = new List<TimerTickEvent>();
            var recipient = new object();
            Messenger.Default.Register<TimerTickEvent>(recipient, ticks.Add);
            try
            {
                // Before any tile action, engine updates do not advance the timer.
                engine.UpdateEngine(0);
                engine.UpdateEngine(500);
                Assert.Equal(0, engine.Timer.Time);

                engine.Tiles[1][1].Select();
                // After the first action, time accumulates between consecutive update timestamps:
                // 500→1000 adds 500 and 1000→1600 adds 600, giving 1100. One tick is published
                // over that span.
                engine.UpdateEngine(1000);
                engine.UpdateEngine(1600);
                Assert.Equal(1100, engine.Timer.Time);
                Assert.Single(ticks);

                engine.Suspend();
                // While suspended, updates add nothing.
                engine.UpdateEngine(5000);
                Assert.Equal(1100, engine.Timer.Time);
                engine.Resume();
                engine.UpdateEngine(5100);
                engine.Suspend();
                engine.Resume();
                // Only 100 more is counted across the resumes. The long gap between 5100 and 90000
                // spans a suspend and resume and is not added, so the total ends at 1200.
                engine.UpdateEngine(90000);
                engine.UpdateEngine(90100);
                Assert.Equal(1200, engine.Timer.Time);

                // Cutting more than the elapsed time leaves 0 rather than a negative value, and it
                // publishes a second tick.
                engine.Timer.CutTime(2000);
                Assert.Equal(0, engine.Timer.Time);
                Assert.Equal(2, ticks.Count);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
        }

        [Fact]
        public void LevelTime_EndsTheGameAsATimeout()
        {
            // A level time of 1 is expected to stop the timer at exactly 1000.
            var engine = Games.Start(Games.Board5, (LevelDataParams.LEVEL_TIME, 1));
            var ticks = new List<bool>();
            var recipient = new object();
            Messenger.Default.Register<TimerTickEvent>(recipient, t => ticks.Add(t.Warring));
            try
            {
                // A flag placed before any dig is enough for the timer to run until the limit.
                Games.Flag(engine.Tiles[2][2]);
                Games.Run(engine);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }

            Assert.True(engine.IsGameOver);
            Assert.False(engine.IsUserWin);
            Assert.Equal(GameOverReasons.Timeout, engine.GameOverReason);
            Assert.Same(engine.Tiles[0][0], engine.DetonatorTile);
            Assert.Equal(1000, engine.Timer.Time);
            // Exactly one tick arrives, and it carries the warning flag.
            Assert.Equal(new[] { true }, ticks);
        }

        [Fact]
        public void LevelTime_WithEveryMineFlagged_EndsWithNoDetonator()
        {
            var engine = Games.Start(Games.Board5, (LevelDataParams.LEVEL_TIME, 1));
            var overs = new List<bool>();
            // Even with every mine flagged, the timeout is reported through the event as a loss.
            engine.OnGameOverEvent += (e, win, stage) => overs.Add(win);
            engine.Tiles[1][1].Select();
            foreach (var mine in engine.Tiles.SelectMany(c => c).Where(t => t.IsBobm))
                Games.Flag(mine);

            Games.Run(engine);

            Assert.True(engine.IsGameOver);
            Assert.Equal(GameOverReasons.Timeout, engine.GameOverReason);
            Assert.Null(engine.DetonatorTile);
            Assert.Equal(new[] { false }, overs);
        }

        [Fact]
        public void RestoreLevel_ReplaysAChordOnTheDigsAreaSilently()
        {
            // Board rows are strings with '*' marking a mine. Tiles are indexed [column][row], so
            // the mine in row 1, column 3 is Tiles[3][1].
            var engine = Games.Start(new[] { ".....", "...*.", "....." });
            engine.Tiles[0][0].Select();
            Games.Run(engine);
            Games.Flag(engine.Tiles[3][1]);
            // With the mine flagged, this chord on Tiles[2][0] opens the tiles around it, and the
            // restore must replay it.
            engine.Tiles[2][0].ClearTilesAround();
            var sounds = new List<string>();
            var restored = new ClassicEngine();
            restored.SoundEvent += sounds.Add;

            Assert.True(restored.RestoreLevel(engine.GetGameState()));
            Games.Run(restored);

            // Rows are joined with '|'. Digits are opened tiles, F a flag, # a closed tile and ? a
            // question mark.
            Assert.Equal("0011#|001F#|001##", Games.Board(restored));
            // Replaying the saved actions raises no sound events.
            Assert.Empty(sounds);
        }

        [Fact]
        public void GameState_RestoresIntoANewEngine()
        {
            var engine = Games.Start(Games.Board5);
            engine.Tiles[1][1].Select();
            Games.Flag(engine.Tiles[0][0]);
            engine.Tiles[4][4].MakeMarkByState(TileStates.questionable, MarkTileParam.Default);
            engine.Tiles[1][1].ClearTilesAround();
            Games.Run(engine);
            var state = engine.GetGameState();

            var restored = new ClassicEngine();
            Assert.True(restored.RestoreLevelAndContinue(state));

            Assert.True(StateBuilderUtils.IsGameInProgress(state));
            Assert.True(restored.IsGameInProgress);
            Assert.True(restored.IsRunning);
            Assert.Equal("F1000|11000|00122|002##|002#?", Games.Board(restored));
            Assert.Equal(Games.Board(engine), Games.Board(restored));
            Assert.Equal(engine.Timer.Time, restored.Timer.Time);
            // Four actions are recorded: the dig, the flag, the question mark and the chord.
            Assert.Equal(4, restored.Builder.Actions.Count);

            // The test expects that re-applying the question mark and then opening Tiles[4][4]
            // wins the restored game.
            restored.Tiles[4][4].MakeMarkByState(TileStates.questionable, MarkTileParam.Default);
            restored.Tiles[4][4].Select();
            Assert.True(restored.IsUserWin);
        }

        [Fact]
        public void GameState_BeforeTheFirstDigLeavesMinesPending()
        {
            var engine = new ClassicEngine();
            var level = Games.Level(6, 6, 20);
            // A level data with no time limit entry plays without a limit.
            level.Remove(LevelDataParams.LEVEL_TIME);
            engine.StartLevel(level);
            // Mines are not placed before the first dig, so the save holds only the flag.
            Games.Flag(engine.Tiles[0][0]);

            var restored = new ClassicEngine();
            restored.RestoreLevelAndContinue(engine.GetGameState());
            // The first dig after the restore places all 20 mines and keeps the dug tile clear.
            restored.Tiles[3][3].Select();

            Assert.Equal(TileStates.flagged, restored.Tiles[0][0].State);
            Assert.Equal(20, restored.Tiles.SelectMany(c => c).Count(t => t.IsBobm));
            Assert.False(restored.Tiles[3][3].IsBobm);
        }

        [Fact]
        public void GameState_OfAFinishedGameDoesNotRestore()
        {
            var engine = Games.Start(Games.Board5);
            // Tiles[0][0] is a mine here, so this dig ends the game before it is saved.
            engine.Tiles[0][0].Select();
            var state = engine.GetGameState();

            var restored = new ClassicEngine();

            Assert.False(StateBuilderUtils.IsGameInProgress(state));
            // An empty string is not treated as a game in progress.
            Assert.False(StateBuilderUtils.IsGameInProgress(""));
            Assert.False(restored.RestoreLevelAndContinue(state));
            Assert.False(restored.IsRunning);
        }

        [Fact]
        public void OlderSaveFormat_IsStillRead()
        {
            var engine = Games.Start(Games.Board5);
            engine.Tiles[1][1].Select();
            var iterations = new Dictionary<int, string>();
            DataSerializationUtils.ObjectFromJson(engine.GetGameState(), ref iterations);
            var level = new Dictionary<BuilderConstants, string>();
            DataSerializationUtils.ObjectFromJson(iterations[1], ref level);
            // The older layout uses string keys instead of BuilderConstants values. In each grid
            // entry it writes the third field as True/False instead of 1/0.
            var old = new Dictionary<string, string>
            {
                { "GridState", string.Join(",", level[BuilderConstants.GridState].Split(',').Select(t => t.Split(' ')).Select(t => string.Join(" ", t[0], t[1], t[2] == "1" ? "True" : "False", t[3], t[4]))) },
                { "Time", level[BuilderConstants.Time] },
                { "Actions", level[BuilderConstants.Actions] },
                { "LevelData", level[BuilderConstants.LevelData] },
                { "Progress", level[BuilderConstants.Progress] },
            };

            var restored = new ClassicEngine();

            Assert.True(restored.RestoreLevelAndContinue(DataSerializationUtils.ObjectToJson(old)));
            Assert.Equal("#####|#1###|#####|#####|#####", Games.Board(restored));
            Assert.True(restored.Tiles[0][0].IsBobm);
            // Level data read from the older layout is expected to carry RESTRICT_LIVES of 1.
            Assert.Equal(1, restored.LevelData[LevelDataParams.RESTRICT_LIVES]);
        }

        [Fact]
        public void UnknownActionCode_FailsTheRestore()
        {
            var builder = new ClassicEngine().Builder;

            // An unknown action code makes parsing fail, and no actions are kept.
            Assert.False(builder.ParseAndRunActions("XX,0,1,1"));
            Assert.Empty(builder.Actions);
        }
    }
}
