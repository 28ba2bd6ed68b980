/*
 * Converts objects and date strings to DateTime, falling back to the current time for
 * unconvertible objects and empty strings.
 */
using System;
using System.Globalization;

namespace Torrinex.AF.Util.DateTime
{
    public class Convert
    {
        public static System.DateTime ToDateTime(object obj)
        {
            try
            {
                return System.Convert.ToDateTime(obj);
            }
            catch
            {
                // Null does not reach here: Convert.ToDateTime(null) returns DateTime.MinValue.
                return System.DateTime.Now;
            }
        }

        // RFC1123(Wed, 09 Jun 2021 10:18:14 GMT) --> Datetime
        public static System.DateTime ConvertRFC1123ToDateTime(string dt, string cultureName)
        {
            if (string.IsNullOrEmpty(dt))
            {
                dt = System.DateTime.Now.ToString(new System.Globalization.CultureInfo(cultureName));
            }

            System.Globalization.DateTimeFormatInfo formatProvider = new System.Globalization.CultureInfo(cultureName).DateTimeFormat;
            // Unparseable text throws FormatException; a string ending in GMT is read as UTC and
            // returned as local time.
            System.DateTime resultDt = System.DateTime.Parse(dt, formatProvider);
            return resultDt;
        }
    }
}
