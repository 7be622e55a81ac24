// Stand-in for the maker's UI library, written for this project: number and time formatters and the time-string parser.
using System;
using System.Globalization;

namespace Dravario.UI.Formatters
{
    public static class ScientificNumberFormatter
    {
        /// <summary>"1.2e+03" style; values below 1000 are printed plainly ("950").</summary>
        public static string FormatScientificNumber(double value, int decimals)
        {
            if (Math.Abs(value) < 1000) return value.ToString("0.##", CultureInfo.InvariantCulture);
            string mantissa = decimals > 0 ? "0." + new string('0', decimals) : "0";
            return value.ToString(mantissa + "e+00", CultureInfo.InvariantCulture);
        }
    }

    public static class TimeFormatter
    {
        public static string FormatTimeSpan(TimeSpan span) =>
            $"{(long)span.TotalHours:00}:{span.Minutes:00}:{span.Seconds:00}";
    }

    public static class IntTimeToStringFormatter
    {
        /// <summary>Seconds to "hh:mm:ss", or "mm:ss" when withHours is false.</summary>
        public static string FormatIntToTimeString(long seconds, bool withHours) => withHours
            ? $"{seconds / 3600:00}:{seconds / 60 % 60:00}:{seconds % 60:00}"
            : $"{seconds / 60:00}:{seconds % 60:00}";
    }
}

namespace Dravario.UI.Parsers
{
    public static class TimeStringToIntParser
    {
        /// <summary>"hh:mm:ss", "mm:ss" or plain seconds to seconds; unparsable text gives 0.</summary>
        public static long ParseTimeString(string text, bool withHours)
        {
            long result = 0;
            foreach (string part in (text ?? "").Trim().Split(':'))
            {
                if (!long.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v)) return 0;
                result = result * 60 + v;
            }
            return result;
        }
    }
}
