/*
 * Mutable holder for one statistic's double value, read and written through StatElement's two
 * accessors.
 */
namespace MinesweeperCore.Statitstic
{
    public class StatElement
    {
        private double _value;

        public StatElement(double value)
        {
            _value = value;
        }

        public double GetValue()
        {
            return _value;
        }

        public void SetValue(double value)
        {
            _value = value;
        }
    }
}
