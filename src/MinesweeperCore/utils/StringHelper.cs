/*
 * Pads a digit string with leading zeros up to a minimum length, then inserts a separator between
 * digit groups counted from the right.
 */
using System;
using System.Text.RegularExpressions;



namespace MinesweeperCore.utils
{
    public class StringHelper
    {

        public static string FormatStringWithSeparators(string input, string separator, int outputCount = -1, int separatorFrequency = 3)
        {
            string prefix;
            int i;
            if (input.Length < outputCount)
            {
                prefix = string.Empty;
                i = outputCount - input.Length;
                while (--i > -1)
                {
                    prefix += "0";
                }
                input = prefix + input;
            }

            // For example, input "1234567" with separator "," and outputCount 9 is padded to
            // "001234567", which gives "001,234,567".
            var regex = new Regex(@"(?<=\d)(?=(\d{" + separatorFrequency.ToString() + "})+(?!\\d))");
            var result = regex.Replace(input, separator);

            return result;
        }
    }
}
