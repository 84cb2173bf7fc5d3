/*
 * Checks the statistics helper in two ways: record setters that keep only the better value, and a
 * comma-separated serialization that is read back by position. Each test builds its own helper
 * instance, so the tests share no state. The second test switches the current culture and restores
 * it in a finally block.
 */
using System.Globalization;
using System.Linq;
using MinesweeperCore.Statitstic;
using MinesweeperCore.Statitstic.Helpers;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class StatisticTests
    {
        /// <summary>
        /// Statistic fields are addressed by the enum member name as a string, so these keys are
        /// built once from the enum.
        /// </summary>
        private static readonly string BestTime = StatisticFields.GlobalBestTime.ToString();
        private static readonly string BestTimeDate = StatisticFields.GlobalBestTimeDate.ToString();
        private static readonly string BestSpeed = StatisticFields.GlobalBestSpeed.ToString();

        [Fact]
        public void Records_KeepTheBetterValueAndItsTime()
        {
            var stats = new MinerStatisticHelper();

            // The first call on an empty record stores 50 with date 1000. The second call offers
            // 70, which is worse, so it returns false and its date of 2000 must not be written.
            // The third call offers 40, which beats 50, so it replaces both the value and the
            // date.
            Assert.True(stats.SetSmallerValueRecord(BestTime, 50, BestTimeDate, 1000));
            Assert.False(stats.SetSmallerValueRecord(BestTime, 70, BestTimeDate, 2000));
            Assert.True(stats.SetSmallerValueRecord(BestTime, 40, BestTimeDate, 3000));
            // A bigger-is-better record works the other way round: 2 is stored and the smaller 1
            // is rejected.
            Assert.True(stats.SetBiggerValueRecord(BestSpeed, 2));
            Assert.False(stats.SetBiggerValueRecord(BestSpeed, 1));

            Assert.Equal(40, stats.GetValue(BestTime));
            // The stored date is 3000, not 2000, so the date follows the accepted value and not
            // the most recent call.
            Assert.Equal(3000, stats.GetValue(BestTimeDate));
            Assert.Equal(2, stats.GetValue(BestSpeed));
        }

        [Fact]
        public void Serialize_RoundTripsByFieldOrderInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // German formatting writes 12.5 as "12,5". That would collide with the comma
            // separator, so this culture proves the text does not depend on the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var stats = new MinerStatisticHelper();
                stats.SetValue(StatisticFields.Time.ToString(), 12.5);
                stats.AddToValue(StatisticFields.DigsCount.ToString(), 3);
                var text = stats.Serialize();

                var restored = new MinerStatisticHelper();
                restored.SetValue(StatisticFields.Adv_TotalMoneyFarmed.ToString(), 7);
                // Entries are matched to fields by position, so a shortened list still restores
                // the leading fields.
                restored.Deserialize(text.Split(',').Take(40).ToList());

                // There is one serialized entry per enum member, which is what lets a position
                // stand for a field name.
                Assert.Equal(text.Split(',').Length, System.Enum.GetNames(typeof(StatisticFields)).Length);
                Assert.Equal(12.5, restored.GetValue(StatisticFields.Time.ToString()));
                Assert.Equal(3, restored.GetValue(StatisticFields.DigsCount.ToString()));
                // A field past the data keeps its value.
                Assert.Equal(7, restored.GetValue(StatisticFields.Adv_TotalMoneyFarmed.ToString()));
            }
            finally
            {
                // The culture is process-visible state, so it is put back even when an assertion
                // fails.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
