/*
 * Adds record-keeping on top of StatisticHelper over the StatisticFields enum. A new value
 * replaces the stored one only if it beats it, and an optional time key is written alongside.
 */
namespace MinesweeperCore.Statitstic.Helpers
{
    public class MinerStatisticHelper : StatisticHelper
    {
        public MinerStatisticHelper() : base(typeof (StatisticFields))
        {
        }

        public bool SetSmallerValueRecord(string key, double newValue, string timeKey, double time)
        {
            // The time is written only when the record itself was replaced, so the two stay
            // paired.
            var newValSaved = SetSmallerValueRecord(key, newValue);
            if (newValSaved)
            {
                SetValue(timeKey, time);
            }
            return newValSaved;
        }

        public bool SetSmallerValueRecord(string key, double newValue)
        {
            var oldValue = GetValue(key);
            // A stored 0 counts as "no record yet": with old 0 and new 42 the value is saved, and
            // with old 30 and new 42 it is not. A real record of 0 is therefore replaced by any
            // value.
            if (oldValue > newValue || oldValue == 0)
            {
                SetValue(key, newValue);
                return true;
            }
            return false;
        }

        public bool SetBiggerValueRecord(string key, double newValue, string timeKey, double time)
        {
            var newValSaved = SetBiggerValueRecord(key, newValue);
            if (newValSaved)
            {
                SetValue(timeKey, time);
            }
            return newValSaved;
        }

        public bool SetBiggerValueRecord(string key, double newValue)
        {
            var oldValue = GetValue(key);
            // With old 0, any new value is saved, even a negative one. With old 50, only a value
            // above 50 is saved.
            if (oldValue < newValue || oldValue == 0)
            {
                SetValue(key, newValue);
                return true;
            }
            return false;
        }
    }
}
