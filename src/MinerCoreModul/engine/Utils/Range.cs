using System;

namespace MinerCoreModul.engine.Utils
{
    /// <summary>
    /// An int range with a random Value picked on demand.
    /// </summary>
    public class Range
    {
        private readonly Random RandomSupplier;
        public Range()
        {
            // Each Range gets its own Random, so ranges created close together may share a seed.
            this.RandomSupplier = new Random();
        }
        public int From { get; set; }
        public int To { get; set; }
        public int Value { get; set; }
        public static Range FromString(string input)
        {
            var result = new Range();
            // Accepts "a-b" or a single number; a leading '-' is the single number's sign.
            if (input.LastIndexOf('-') > 0)
            {
                var strArray = input.Split(Convert.ToChar("-"));
                result.From = int.Parse(strArray[0]);
                result.To = int.Parse(strArray[1]);
            }
            else
            {
                int inputVal = int.Parse(input);
                result.From = inputVal;
                result.To = inputVal;
            }
            return result;
        }

        public static Range FromValues(int fromValue, int toValue)
        {
            return new Range()
            {
                From = fromValue,
                To = toValue
            };
        }

        public void UpdateRandomValue()
        {
            // Both ends can be picked; the range 0-0 and any From equal to To give From.
            Value = RandomSupplier.Next(From, To + 1);
        }

    }
}
