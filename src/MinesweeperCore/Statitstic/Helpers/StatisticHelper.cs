/*
 * Keeps named double statistics in a dictionary and converts them to and from a comma-separated
 * line. The fields and their order come from the enum type given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MinesweeperCore.Statitstic.Helpers
{
    public abstract class StatisticHelper : IStatisticHelper, IDisposable
    {
        private const char delimiter = ',';

        private Dictionary<string, StatElement> _statistics;
        /// <summary>
        /// The enum whose names are both the keys and the positions in the serialized line.
        /// </summary>
        private Type fieldNames;

        public StatisticHelper(Type fieldEnumType)
        {
            _statistics = new Dictionary<string, StatElement>();
            fieldNames = fieldEnumType;
        }

        public double GetValue(string key)
        {
            if (!_statistics.ContainsKey(key))
            {
                // A key that was never set reads as 0, which the record checks treat as empty.
                return 0;
            }
            return _statistics[key].GetValue();
        }

        public double AddToValue(string key, double value)
        {
            var newValue = GetValue(key) + value;
            SetValue(key, newValue);
            return newValue;
        }

        public void SetValue(string key, double value)
        {
            if (!_statistics.ContainsKey(key))
            {
                // A new key gets an element first, and the line below then sets it again with the
                // same value.
                _statistics.Add(key, new StatElement(value));
            }
            _statistics[key].SetValue(value);
        }

        public virtual string Serialize()
        {
            var statisticList = new List<string>();
            // Enum.GetNames lists names by underlying value, so that order fixes each field's
            // position. For example, values 3, 0 and 12.5 give "3,0,12.5". The invariant culture
            // keeps the decimal point from clashing with the comma delimiter.
            var names = Enum.GetNames(fieldNames);
            foreach (var name in names)
            {
                statisticList.Add(
                    GetValue(name).ToString(CultureInfo.InvariantCulture)
                );
            }
            return string.Join(delimiter.ToString(), statisticList.ToArray());
        }

        public virtual void Deserialize(List<string> data)
        {
            int index = 0;
            string[] names = Enum.GetNames(fieldNames);
            // Matching is by position only. Items beyond the enum's length are ignored, fields
            // with no item keep their current value, and text that fails to parse stores 0.
            foreach (var element in data)
            {
                if (index < names.Length)
                {
                    double val = 0;
                    double.TryParse(element, NumberStyles.Float, CultureInfo.InvariantCulture, out val);
                    SetValue(names[index], val);
                }
                index++;
            }
        }

        public virtual void Dispose()
        {
            _statistics.Clear();
        }

        public virtual void DeleteInstance()
        {
            Dispose();
            // After this, any GetValue or SetValue call throws NullReferenceException.
            _statistics = null;
        }
    }
}
