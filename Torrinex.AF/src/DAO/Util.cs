using System;
using System.Text;

namespace Torrinex.AF.DAO
{
    /// <summary>
    /// DB 관련 유틸리티
    /// </summary>
    public class Util
    {
        /// <summary>
        /// DB 시간 형식에 맞게 변환
        /// </summary>
        /// <param name="dt">시간 값</param>
        /// <returns>변환된 문자열 값</returns>
        public static string MakeDBDateTimeString(DateTime dt)
        {
            // HH is a 24-hour clock, so 2:05:09 PM renders as 14:05:09.
            return dt.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 특수문자 처리 (SQL 처리)
        /// </summary>
        /// <param name="oriString">원본 문자열</param>
        /// <returns>특수문자 처리된 문자열</returns>
        public static string MakeDBString(string oriString)
        {
            string resultString = oriString;

            // Null and empty both become "", so this never returns null.
            if (string.IsNullOrEmpty(resultString))
            {
                resultString = "";
            }

            // Doubling single quotes keeps them literal inside a quoted SQL string: it's becomes
            // it''s.
            resultString = resultString.Replace("'", "''");
            return resultString;
        }

        /// <summary>
        /// 배열 일괄 특수문자 처리 (SQL 처리)
        /// </summary>
        /// <param name="oriString">원본 문자열 배열</param>
        /// <returns>특수문자 처리된 문자열 배열</returns>
        public static string[] MakeDBString(string[] oriString)
        {
            // Null or empty arrays come back unchanged.
            if (oriString != null && oriString.Length > 0)
            {
                for (int i = 0; i < oriString.Length; i++)
                {
                    // Each element is rewritten in place, so the caller's array is changed and the
                    // same reference is returned.
                    oriString[i] = MakeDBString(oriString[i]);
                }
            }

            return oriString;
        }

        /// <summary>
        /// 문자열을 Select 결과로 만든다.
        /// </summary>
        /// <param name="strList">결과 문자열 리스트</param>
        /// <returns>select 결과</returns>
        public static string GetPaStr(params string[] strList)
        {
            StringBuilder resultStr = new StringBuilder();

            // Items are joined with ", " plus one trailing space, e.g. ("a","b") gives "a, b ". No
            // items give "".
            if (strList.Length > 0)
            {
                resultStr.Append(strList[0]);

                for (int i = 1; i < strList.Length; i++)
                {
                    resultStr.Append(", ");
                    resultStr.Append(strList[i]);
                }
                resultStr.Append(" ");
            }

            return resultStr.ToString();
        }
    }
}
