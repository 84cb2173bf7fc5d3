/*
 * Checks standalone helpers: digit grouping with padding, range parsing, JSON round-trips of
 * dictionaries, action speed, closest-tile selection and the tutorial template. Each test builds
 * its own inputs and shares no state.
 */
using System.Collections.Generic;
using MinerCoreModul.Builder;
using MinerCoreModul.engine.tile;
using MinerCoreModul.engine.Utils;
using MinerCoreModul.utils;
using MinesweeperCore.utils;
using Windows.Foundation;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void FormatStringWithSeparators_PadsAndGroups()
        {
            // Digits are grouped in threes from the right.
            Assert.Equal("1,234,567", StringHelper.FormatStringWithSeparators("1234567", ","));
            // Padding to width 5 comes first, giving 00042, and grouping follows.
            Assert.Equal("00,042", StringHelper.FormatStringWithSeparators("42", ",", 5));
            // A width of -1 means no padding, and the last argument sets the group size to 2.
            Assert.Equal("12 34", StringHelper.FormatStringWithSeparators("1234", " ", -1, 2));
        }

        [Fact]
        public void Range_ParsesBothForms()
        {
            // "a-b" gives both bounds. A single number makes the only possible value that number.
            var range = Range.FromString("3-5");
            var single = Range.FromString("7");
            single.UpdateRandomValue();
            range.UpdateRandomValue();

            Assert.Equal(3, range.From);
            Assert.Equal(5, range.To);
            Assert.InRange(range.Value, 3, 5);
            Assert.Equal(7, single.Value);
        }

        [Fact]
        public void DataSerializationUtils_RoundTrips_AndBadJsonLeavesTheTarget()
        {
            var data = new Dictionary<string, int> { { "BoardWidth", 9 } };
            var json = DataSerializationUtils.ObjectToJson(data);
            var read = new Dictionary<string, int>();
            DataSerializationUtils.ObjectFromJson(json, ref read);
            var kept = new Dictionary<string, int> { { "x", 1 } };
            DataSerializationUtils.ObjectFromJson("not json", ref kept);

            // A dictionary is written as an array of Key/Value objects.
            Assert.Equal("[{\"Key\":\"BoardWidth\",\"Value\":9}]", json);
            Assert.Equal(9, read["BoardWidth"]);
            // Unparsable JSON leaves the target dictionary as it was.
            Assert.Equal(1, kept["x"]);
        }

        [Fact]
        public void ActionsSpeed_SkipsMarksButMeasuresFromThem()
        {
            var actions = new List<TileAction>
            {
                new TileAction { ActionType = ActionTypes.SELECT_TILE, TimeStamp = "100" },
                new TileAction { ActionType = ActionTypes.MARK_TILE, TimeStamp = "250" },
                new TileAction { ActionType = ActionTypes.SELECT_TILE, TimeStamp = "400" },
            };

            Assert.Equal(125f, MinesweeperCoreUtils.CalculateActionsSpeed(actions));
            // An empty action list gives a speed of 0.
            Assert.Equal(0f, MinesweeperCoreUtils.CalculateActionsSpeed(new List<TileAction>()));
        }

        [Fact]
        public void ClosestTiles_AndTutorialTemplate()
        {
            var tiles = new List<ITile> { new BasicTile(0, 0), new BasicTile(2, 3), new BasicTile(3, 2), new BasicTile(4, 4) };
            // (2,3) and (3,2) are each one step from (3,3) and both are returned. The diagonal
            // (4,4) is left out.
            var closest = MinesweeperCoreUtils.GetClosetsTilesToTheFirstOne(new BasicTile(3, 3), tiles);
            var template = MinesweeperCoreUtils.GetTutorialTemplate(new BasicTile(8, 1), 10, 10);

            Assert.Equal(new[] { tiles[1], tiles[2] }, closest);
            // The template holds 16 entries keyed by offsets from the given tile.
            Assert.Equal(16, template.Count);
            Assert.Equal(1, template[new Point(-2, 2)]);
            Assert.Equal(0, template[new Point(1, -1)]);
        }
    }
}
