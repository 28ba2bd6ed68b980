/*
 * Formats DateTime values as text with a caller's pattern, as ISO 8601 with offset, or as RFC 1123
 * in UTC, returning an empty string if formatting fails.
 */
using System;
using System.Globalization;

namespace Torrinex.AF.Util.DateTime
{
    public class Formatting
    {
        public static string GetDateTimeString(System.DateTime dt, string format)
        {
            return dt.ToString(format);
        }

        /// <summary>
        /// ISO 8601 형식의 문자열 생성
        /// </summary>
        /// <param name="dt">생성 시간</param>
        /// <returns>ISO 8601 형식의 문자열</returns>
        public static string GetDtFormatISO8601(System.DateTime dt)
        {
            string resultString = "";

            try
            {
                // zzz prints the local machine's offset as +hh:mm, so the text is correct only for
                // local-time values.
                resultString = dt.ToString("yyyy-MM-ddTHH:mm:sszzz", DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
                resultString = "";
            }

            return resultString;
        }

        /// <summary>
        /// RFC1123 형식의 문자열 생성
        /// </summary>
        /// <param name="dt">생성 시간</param>
        /// <returns>RFC1123 형식의 문자열</returns>
        public static string GetDtFormatRFC1123(System.DateTime dt)
        {
            string resultString = "";

            try
            {
                // Convert first because the R pattern labels the time GMT without converting it;
                // an Unspecified value is treated as local.
                resultString = dt.ToUniversalTime().ToString("R");
            }
            catch
            {
                resultString = "";
            }

            return resultString;
        }
    }
}
