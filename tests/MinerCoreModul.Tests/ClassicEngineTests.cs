/*
 * Drives ClassicEngine through whole games and checks the board, state flags and raised events.
 * Most tests start from Games.Start, which lays the mines of Games.Board5 (at (0,0), (3,3), (4,3)
 * and (3,4)) and recounts every tile. Tests then act through Select, flag marks and chords and
 * read the result back.
 */
using System.Collections.Generic;
using System.Linq;
using MinerCoreModul.Common;
using MinerCoreModul.engine;
using MinerCoreModul.engine.tile;
using MinesweeperCore.engine;
using MinesweeperCore.Statitstic;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class ClassicEngineTests
    {
        [Fact]
        public void StartLevel_MakesAHiddenBoardAndPlacesMinesAtTheFirstDig()
        {
            var engine = new ClassicEngine();
            var started = new List<EngineUpdateAction>();
            engine.OnChangeState += (e, prm) => started.Add(prm.Action);
            // Starts with no mines so that only the density decides the count.
            var level = Games.Level(8, 6, 0);
            level.Remove(LevelDataParams.BOMB_COUNT);
            // A density of 25 on 8 by 6 = 48 tiles gives the 12 mines asserted below.
            level[LevelDataParams.BOMB_DENSITY] = 25;

            engine.StartLevel(level);

            Assert.Equal(8, engine.Tiles.Count);
            Assert.All(engine.Tiles, column => Assert.Equal(6, column.Count));
            Assert.Equal(12, engine.BombCount);
            Assert.All(engine.Tiles.SelectMany(c => c), t => Assert.Equal(TileStates.hidden, t.State));
            // Mines are not laid until the first dig.
            Assert.DoesNotContain(engine.Tiles.SelectMany(c => c), t => t.IsBobm);
            Assert.True(engine.IsRunning);
            Assert.Equal(new[] { EngineUpdateAction.StartLevel }, started);
        }

        [Fact]
        public void StartLevel_CutsTheLevelShapeOutOfTheBoard()
        {
            var engine = new ClassicEngine();
            // The 25-character shape covers the 5 by 5 board, and its '0' cells at both corners
            // are cut out.
            engine.ShapeController.ShapesData.Add(1, new LevelShape(1, "0111111111111111111111110", 5, 5, false));
            var level = Games.Level(5, 5, 3);
            level[LevelDataParams.LEVEL_SHAPE] = 1;
            engine.StartLevel(level);

            engine.Tiles[1][1].Select();

            Assert.Equal(TileStates.empty, engine.Tiles[0][0].State);
            Assert.Equal(TileStates.empty, engine.Tiles[4][4].State);
            // All 3 mines fall on tiles that are not cut out.
            Assert.Equal(3, engine.Tiles.SelectMany(c => c).Count(t => t.IsBobm && t.State != TileStates.empty));
            // Neighbour lists leave out cut-out tiles.
            Assert.DoesNotContain(engine.Tiles[1][1].NeighborTiles, p => p.X == 0 && p.Y == 0);
        }

        [Fact]
        public void FirstDig_IsSafeWithItsNeighbours_AndItsAreaOpensStepByStep()
        {
            var engine = new ClassicEngine();
            var events = new List<string>();
            var actions = new List<EngineUpdateAction>();
            engine.TutorialEvent += events.Add;
            engine.StartLevel(Games.Level(9, 9, 70));
            // Subscribing after StartLevel keeps the StartLevel action out of this list.
            engine.OnChangeState += (e, prm) => actions.Add(prm.Action);
            var dug = engine.Tiles[4][4];

            dug.Select();

            // 81 tiles less the dug tile and its 8 neighbours leave 72 places, enough for all 70
            // mines.
            Assert.Equal(70, engine.Tiles.SelectMany(c => c).Count(t => t.IsBobm));
            Assert.False(dug.IsBobm);
            Assert.All(dug.NeighborTiles, p => Assert.False(engine.Tiles[(int)p.X][(int)p.Y].IsBobm));
            Assert.Equal(0, dug.BombsAroundCount);
            Assert.Equal(TileStates.discovered, dug.State);
            // (3,3) is a neighbour of the dug tile, yet it stays hidden until the engine is
            // updated.
            Assert.Equal(TileStates.hidden, engine.Tiles[3][3].State);
            Assert.Empty(events);

            engine.UpdateEngine(10);
            // After the first 10 ms update, 4 of the 8 neighbours are open.
            Assert.Equal(4, dug.NeighborTiles.Count(p => engine.Tiles[(int)p.X][(int)p.Y].State == TileStates.discovered));
            Games.Run(engine, 10);
            Assert.All(dug.NeighborTiles, p => Assert.Equal(TileStates.discovered, engine.Tiles[(int)p.X][(int)p.Y].State));
            // The tutorial event comes only once the opening has spread.
            Assert.Equal(new[] { TutorialEvents.SelectTileEvent }, events);
            Assert.False(engine.IsGameOver);
            Assert.Equal(new[] { EngineUpdateAction.TileSelect }, actions);
        }

        [Fact]
        public void DiggingAMine_LosesTheGame_AndInputStops()
        {
            var engine = Games.Start(Games.Board5);
            var overs = new List<(bool win, GameOverStages stage)>();
            engine.OnGameOverEvent += (e, win, stage) => overs.Add((win, stage));

            // The first dig hits the mine at (0,0), so the later dig and flag are ignored.
            engine.Tiles[0][0].Select();
            engine.Tiles[2][2].Select();
            Games.Flag(engine.Tiles[4][4]);
            // This raises the second stage, GameoverEnd, after GameoverStart.
            engine.GameEndAnimationComplete();

            Assert.True(engine.IsGameOver);
            Assert.False(engine.IsUserWin);
            Assert.Same(engine.Tiles[0][0], engine.DetonatorTile);
            Assert.Equal(GameOverReasons.Default, engine.GameOverReason);
            Assert.Equal(TileStates.hidden, engine.Tiles[2][2].State);
            Assert.Equal(TileStates.hidden, engine.Tiles[4][4].State);
            Assert.Equal(new[] { (false, GameOverStages.GameoverStart), (false, GameOverStages.GameoverEnd) }, overs);
        }

        [Fact]
        public void OpeningTheLastSafeTile_WinsTheGame()
        {
            var engine = Games.Start(Games.Board5);
            var overs = new List<bool>();
            engine.OnGameOverEvent += (e, win, stage) => overs.Add(win);

            // (2,0) has no mines around it, so the opening spreads over every safe tile except the
            // walled-in corner (4,4).
            engine.Tiles[2][0].Select();
            Assert.False(engine.IsGameOver);
            engine.Tiles[4][4].Select();

            Assert.True(engine.IsUserWin);
            Assert.Equal(new[] { true }, overs);
            // The game is won without any flags, and the mines stay hidden as '#'.
            Assert.Equal("#1000|11000|00122|002##|002#3", Games.Board(engine));
        }

        [Fact]
        public void Mark_FlagsQuestionsTogglesAndCycles()
        {
            var engine = Games.Start(Games.Board5);
            var tile = engine.Tiles[2][2];

            Games.Flag(tile);
            Assert.Equal(TileStates.flagged, tile.State);
            Games.Flag(tile);
            Assert.Equal(TileStates.hidden, tile.State);
            tile.MakeMarkByState(TileStates.questionable, MarkTileParam.Default);
            Assert.Equal(TileStates.questionable, tile.State);

            var cycle = new List<TileStates>();
            // From questionable, each unmarked call moves the tile one step along the hidden,
            // flagged, questionable cycle.
            for (int k = 0; k < 3; k++)
            {
                tile.MakeMarkByState(TileStates.none, MarkTileParam.Default);
                cycle.Add(tile.State);
            }
            Assert.Equal(new[] { TileStates.hidden, TileStates.flagged, TileStates.questionable }, cycle);

            // A flagged tile doesn't open.
            Games.Flag(engine.Tiles[4][0]);
            engine.Tiles[4][0].Select();
            Assert.Equal(TileStates.flagged, engine.Tiles[4][0].State);
            // Only (4,0) holds a flag, because (2,2) ended the cycle as questionable.
            Assert.Equal(1, engine.Stats.GetValue(StatisticFields.FlagsOnBoardCount.ToString()));
        }

        [Fact]
        public void RestrictFlags_StopsNewFlagsAtTheLimit()
        {
            // With a limit of 1, the second flag is refused and the NOT_AVAILABLE_ACTION sound
            // plays.
            var engine = Games.Start(Games.Board5, (LevelDataParams.RESTRICT_FLAGS, 1));
            var sounds = new List<string>();
            engine.SoundEvent += sounds.Add;

            Games.Flag(engine.Tiles[0][0]);
            Games.Flag(engine.Tiles[4][4]);

            Assert.Equal(TileStates.flagged, engine.Tiles[0][0].State);
            Assert.Equal(TileStates.hidden, engine.Tiles[4][4].State);
            Assert.Equal(0, engine.RestrictController.GetAvailableFlags());
            Assert.Equal(new[] { "PLACE_FLAG", "NOT_AVAILABLE_ACTION" }, sounds);
        }

        [Fact]
        public void Chord_OpensAroundANumberWhoseFlagsMatch()
        {
            var engine = Games.Start(Games.Board5);
            var number = engine.Tiles[1][1];
            // (1,1) shows 1, from the mine at (0,0).
            number.Select();

            // With no flag around it, the chord does nothing.
            number.ClearTilesAround();
            Assert.Equal(TileStates.hidden, engine.Tiles[1][0].State);

            Games.Flag(engine.Tiles[0][0]);
            number.ClearTilesAround();
            // Once the flag matches the count, the chord opens the neighbours. Their zeros spread
            // over the remaining safe tiles, and Run lets that finish.
            Games.Run(engine);

            Assert.Equal("F1000|11000|00122|002##|002##", Games.Board(engine));
        }

        [Fact]
        public void Chord_OnAWrongFlagLoses_AndRestrictDigsStopsDigging()
        {
            var engine = Games.Start(Games.Board5);
            engine.Tiles[1][1].Select();
            // The flag on (1,0) is wrong, so the chord opens the unflagged mine at (0,0).
            Games.Flag(engine.Tiles[1][0]);
            engine.Tiles[1][1].ClearTilesAround();
            Assert.True(engine.IsGameOver);

            var limited = Games.Start(Games.Board5, (LevelDataParams.RESTRICT_DIGS, 2));
            limited.Tiles[1][1].Select();
            limited.Tiles[0][1].Select();
            // Two digs use up the limit of 2, so this third dig is refused.
            limited.Tiles[1][0].Select();

            Assert.Equal(TileStates.hidden, limited.Tiles[1][0].State);
            Assert.Equal(0, limited.RestrictController.GetAvailableDigs());
        }

        [Fact]
        public void LastDigOrMark_EndsTheGameWhenNoActionIsLeft()
        {
            // With 2 digs and no flags allowed, using the last dig leaves no action, and the game
            // ends with NoDigs.
            var digs = Games.Start(Games.Board5, (LevelDataParams.RESTRICT_DIGS, 2), (LevelDataParams.RESTRICT_FLAGS, 0));
            digs.Tiles[1][1].Select();
            Assert.False(digs.IsGameOver);
            digs.Tiles[0][1].Select();
            Assert.True(digs.IsGameOver);
            Assert.False(digs.IsUserWin);
            Assert.Equal(GameOverReasons.NoDigs, digs.GameOverReason);

            // A chord left to make keeps the game going.
            var marks = Games.Start(Games.Board5, (LevelDataParams.RESTRICT_DIGS, 1), (LevelDataParams.RESTRICT_FLAGS, 2));
            marks.Tiles[1][1].Select();
            Games.Flag(marks.Tiles[0][0]);
            Assert.False(marks.IsGameOver);
            // The flag at (0,0) still matches the 1 on (1,1), so a chord is left and the game goes
            // on.
            Games.Flag(marks.Tiles[4][4]);
            Assert.False(marks.IsGameOver);
            // Taking the flag off (0,0) removes the chord's match, and the game ends with NoFlags.
            Games.Flag(marks.Tiles[0][0]);
            Assert.Equal(GameOverReasons.NoFlags, marks.GameOverReason);
        }
    }
}
