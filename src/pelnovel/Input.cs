using System;
using System.Collections.Generic;
using System.Globalization;

namespace pelnovel
{
    /// <summary>
    /// Helpers for dialog input values.
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// Replaces a value left unset (Constants.DEF) by the given default.
        /// </summary>
        public static void Def(ref double value, double defaultValue)
        {
            if (value == Constants.DEF)
                value = defaultValue;
        }

        /// <summary>
        /// Parses a list of distances separated by spaces, where "n*value" repeats a value n
        /// times. "100 2*250" gives 100, 250, 250. Tokens that are not numbers are skipped. The
        /// list is replaced and its count returned.
        /// </summary>
        public static int ParseFloatList(string text, ref List<double> values)
        {
            values = new List<double>();
            if (string.IsNullOrEmpty(text))
                return 0;

            foreach (string token in text.Split(new char[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int times = 1;
                string number = token;
                int star = token.IndexOf('*');
                if (star >= 0)
                {
                    if (!int.TryParse(token.Substring(0, star), out times))
                        continue;
                    number = token.Substring(star + 1);
                }

                double value;
                if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                    && !double.TryParse(number, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                    continue;

                for (int i = 0; i < times; i++)
                    values.Add(value);
            }

            return values.Count;
        }
    }
}
