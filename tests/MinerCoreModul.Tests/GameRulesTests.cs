/*
 * Checks the game rules around ClassicEngine: resets, partial opening, saved state, statistics and
 * score, level iterations, restrictions, tutorial limits and the MinesweeperCoreUtils helpers.
 * Most tests start from Games.Board5, whose mines are at (0,0), (3,3), (4,3) and (3,4). The
 * iteration test listens on the shared MvvmLight Messenger and unregisters in a finally block so
 * that later tests are not affected.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using MinerCoreModul.Common;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;
using MinerCoreModul.engine.Utils;
using MinesweeperCore.Statitstic;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class GameRulesTests
    {
        [Fact]
        public void ResetLevel_KeepsTheMines_ResetGame_PlacesThemAnew()
        {
            var engine = Games.Start(Games.Board5);
            var resets = 0;
            engine.OnResetLevel += () => resets++;
            engine.Tiles[1][1].Select();
            Games.Flag(engine.Tiles[0][0]);

            // ResetLevel hides every tile again, flags included, but keeps the mines and their
            // counts.
            engine.ResetLevel();

            Assert.Equal(1, resets);
            Assert.Equal("#####|#####|#####|#####|#####", Games.Board(engine));
            Assert.True(engine.Tiles[0][0].IsBobm);
            Assert.Equal(3, engine.Tiles[4][4].BombsAroundCount);
            Assert.False(engine.IsGameInProgress);
            // After the reset, a dig opens (4,4) straight away with its count of 3.
            engine.Tiles[4][4].Select();
            Assert.Equal(TileStates.discovered, engine.Tiles[4][4].State);

            engine.ResetGame();

            // ResetGame removes the mines and marks the counts for recalculation, so mines are
            // laid anew at the next dig.
            Assert.True(engine.NeedExecuteCalsBombsAroundTiles);
            Assert.DoesNotContain(engine.Tiles.SelectMany(c => c), t => t.IsBobm);
            Assert.True(engine.IsRunning);
        }

        [Fact]
        public void PartialOpening_OpensSafeTilesAtStart_AndRestoresTheSame()
        {
            var engine = new ClassicEngine();
            var level = Games.Level(10, 10, 10);
            level[LevelDataParams.PARTIALLY_OPENING] = 50;
            engine.StartLevel(level);

            var opened = engine.Tiles.SelectMany(c => c).Where(t => t.State == TileStates.discovered).ToList();
            Assert.Equal(10, engine.Tiles.SelectMany(c => c).Count(t => t.IsBobm));
            Assert.NotEmpty(opened);
            // The controller's count of opened tiles matches the tiles found discovered.
            Assert.Equal(opened.Count, engine.PartiallyOpeningController.OpenedTilesCount);
            Assert.DoesNotContain(opened, t => t.IsBobm);

            Games.Flag(engine.Tiles.SelectMany(c => c).First(t => t.State == TileStates.hidden));
            var restored = new ClassicEngine();
            // The saved state, flag included, rebuilds the same board in a new engine.
            restored.RestoreLevelAndContinue(engine.GetGameState());
            Assert.Equal(Games.Board(engine), Games.Board(restored));
        }

        [Fact]
        public void PartialOpening_ForFlags_OpensUntilFlagsCanBeDeduced()
        {
            var engine = new ClassicEngine();
            var level = Games.Level(12, 12, 20);
            level[LevelDataParams.PARTIALLY_OPENING_FOR_PLACE_FLAGS] = 3;
            level[LevelDataParams.PARTIALLY_OPENING_FOR_PLACE_NONTRIVIAL_FLAGS] = 1;
            engine.StartLevel(level);

            var tiles = engine.Tiles.SelectMany(c => c).ToList();
            Assert.Equal(20, tiles.Count(t => t.IsBobm));
            Assert.Contains(tiles, t => t.State == TileStates.discovered);
            Assert.DoesNotContain(tiles, t => t.State == TileStates.discovered && t.IsBobm);
            // Whatever the start opens or flags is right: no discovered mine and no flagged safe
            // tile.
            Assert.DoesNotContain(tiles, t => t.State == TileStates.flagged && !t.IsBobm);
        }

        [Fact]
        public void GameOver_FillsStatisticsAndScore()
        {
            var engine = Games.Start(Games.Board5,
                (LevelDataParams.SCORE_CORRECT_MARK_MINE, 10),
                (LevelDataParams.SCORE_INCORRECT_MARK_MINE_PENALTY, 4),
                (LevelDataParams.SCORE_WIN_BONUS, 100));
            // The dig at (2,0) opens all 20 safe tiles except (4,4).
            engine.Tiles[2][0].Select();
            Games.Flag(engine.Tiles[0][0]);
            // (0,0) and (3,3) are mines and (4,4) is safe, so these flags are 2 right and 1 wrong.
            Games.Flag(engine.Tiles[3][3]);
            Games.Flag(engine.Tiles[4][4]);
            engine.UpdateEngine(0);
            // 3500 ms after the first update counts as a time of 3.
            engine.UpdateEngine(3500);
            // Digging the mine at (4,3) loses the game.
            engine.Tiles[4][3].Select();

            Assert.True(engine.IsGameOver);
            Assert.Equal(2, engine.Stats.GetValue(StatisticFields.CorrectlyFlaggedCount.ToString()));
            Assert.Equal(1, engine.Stats.GetValue(StatisticFields.IncorrectFlaggedCount.ToString()));
            // The detonator counts as uncovered too.
            Assert.Equal(21, engine.Stats.GetValue(StatisticFields.UncoveredTiles.ToString()));
            Assert.Equal(3, engine.Stats.GetValue(StatisticFields.Time.ToString()));
            Assert.Equal(1, engine.Stats.GetValue(StatisticFields.LivesSpendCount.ToString()));
            Assert.Equal(20, engine.Score.GetScoreByCategory(LevelDataParams.SCORE_CORRECT_MARK_MINE));
            Assert.Equal(-4, engine.Score.GetScoreByCategory(LevelDataParams.SCORE_INCORRECT_MARK_MINE_PENALTY));
            Assert.Equal(0, engine.Score.GetScoreByCategory(LevelDataParams.SCORE_WIN_BONUS));
            // 2 right flags at 10 each, less the penalty of 4, make 16, and a lost game gets no
            // win bonus.
            Assert.Equal(16, engine.Score.UserScore);
        }

        [Fact]
        public void Win_ScoresTheBonus_AndAMissingKeyCountsZero()
        {
            var engine = Games.Start(Games.Board5, (LevelDataParams.SCORE_WIN_BONUS, 100));
            // No SCORE_CORRECT_MARK_MINE key is set, so this right flag scores 0.
            Games.Flag(engine.Tiles[0][0]);
            engine.Tiles[2][0].Select();
            engine.Tiles[4][4].Select();

            Assert.True(engine.IsUserWin);
            Assert.Equal(100, engine.Score.UserScore);
            Assert.Equal(0, engine.Score.GetScoreByCategory(LevelDataParams.SCORE_CORRECT_MARK_MINE));

            // Resetting the level also resets the score to 0.
            engine.ResetLevel();
            Assert.Equal(0, engine.Score.UserScore);
        }

        [Fact]
        public void LevelIterations_AreCountedAndAnnounced()
        {
            var started = 0;
            var recipient = new object();
            Messenger.Default.Register<LevelIterationStarted>(recipient, m => started++);
            try
            {
                // With 2 iterations the level starts at iteration 1, and one StartNewIteration
                // reaches the limit.
                var engine = Games.Start(Games.Board5, (LevelDataParams.LEVELS_ITERATIONS, 2));
                Assert.Equal(1, engine.LevelController.CurrentIteration);
                Assert.False(engine.LevelController.IsNoMoreLevelIteration());
                engine.LevelController.StartNewIteration();
                Assert.True(engine.LevelController.IsNoMoreLevelIteration());

                Games.Start(Games.Board5);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
            // The two level starts and the extra iteration together raise the message twice.
            Assert.Equal(2, started);
        }

        [Fact]
        public void Restrictions_CountWhatIsLeft_AndNotifyAboutLives()
        {
            // A flag limit of -1 still leaves flags available.
            var engine = Games.Start(Games.Board5, (LevelDataParams.RESTRICT_DIGS, 5), (LevelDataParams.RESTRICT_LIVES, 3), (LevelDataParams.RESTRICT_FLAGS, -1));
            var notes = new List<(string text, int count)>();
            var restrict = engine.RestrictController;
            restrict.OnNotifyAboutRestriction += (tile, text, count) => notes.Add((text, count));
            engine.Tiles[1][1].Select();
            Games.Flag(engine.Tiles[0][0]);

            // No note is sent while notifications are off, and after they are on only the lives
            // check sends one.
            restrict.CheckNotification(engine.Tiles[1][1], LevelDataParams.RESTRICT_LIVES);
            restrict.NotificationEnabled = true;
            restrict.CheckNotification(engine.Tiles[1][1], LevelDataParams.RESTRICT_DIGS);
            restrict.CheckNotification(engine.Tiles[1][1], LevelDataParams.RESTRICT_LIVES);

            Assert.Equal(4, restrict.GetAvailableDigs());
            Assert.Equal(2, restrict.GetAvailableLives());
            Assert.True(restrict.IsAvailableFlags());
            Assert.Equal(new[] { ("lives", 2) }, notes);
        }

        [Fact]
        public void Tutorial_LimitsInputToTheExpectedTiles_AndHearsEvents()
        {
            var engine = Games.Start(Games.Board5);
            var events = new List<string>();
            var sounds = new List<string>();
            // The handler is added twice, so each tutorial event is recorded twice.
            engine.TutorialEvent += events.Add;
            engine.TutorialEvent += events.Add;
            engine.SoundEvent += sounds.Add;
            // Only (1,1) may be acted on, so the dig on (2,2) and the flag on (0,0) are ignored.
            engine.TutorialParams.ExpectedActionTile.Add(engine.Tiles[1][1]);

            engine.Tiles[2][2].Select();
            Games.Flag(engine.Tiles[0][0]);
            engine.Tiles[1][1].Select();
            // Flagging the tile just opened adds no sound.
            Games.Flag(engine.Tiles[1][1]);
            engine.TutorialParams.Clear();
            Games.Flag(engine.Tiles[0][0]);
            engine.Tiles[0][0].MakeMarkByState(TileStates.questionable, MarkTileParam.Default);

            Assert.Equal(TileStates.hidden, engine.Tiles[2][2].State);
            Assert.Equal(TileStates.discovered, engine.Tiles[1][1].State);
            Assert.Equal(new[] { TutorialEvents.MarkTileEvent, TutorialEvents.MarkTileEvent }, events);
            // The flag and the question mark after Clear give PLACE_FLAG and PLACE_SIGN. The
            // single MarkTileEvent appears twice because of the double handler.
            Assert.Equal(new[] { "TILE_DISCOVERED", "PLACE_FLAG", "PLACE_SIGN" }, sounds);
        }

        [Fact]
        public void CoreUtils_FindMinesOnTheBoard()
        {
            var engine = Games.Start(Games.Board5);
            // This opening leaves only the mines and (4,4) hidden.
            engine.Tiles[2][0].Select();
            Games.Run(engine);
            Games.Flag(engine.Tiles[0][0]);

            Assert.Same(engine.Tiles[3][3], MinesweeperCoreUtils.GetFirstNotFlaggedBombTile(engine));
            Assert.Equal(new[] { engine.Tiles[0][0] }, MinesweeperCoreUtils.GetTilesList(engine, TileStates.flagged, true));
            Assert.Equal(20, MinesweeperCoreUtils.GetTilesList(engine, TileStates.discovered, false).Count);
            // Every mine is flagged or touches an opened tile.
            Assert.Equal(1, MinesweeperCoreUtils.GetCountOfLockedOrFlaggedMines(engine));
            // Flagging a second mine raises the count from 1 to 2.
            Games.Flag(engine.Tiles[4][3]);
            Assert.Equal(2, MinesweeperCoreUtils.GetCountOfLockedOrFlaggedMines(engine));
        }
    }
}
