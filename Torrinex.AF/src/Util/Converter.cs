using System;

namespace Torrinex.AF.Util
{
    public class Converter
    {
        /// <summary>
        /// object를 int형으로 변환한다. 변환 불가능 시 -1을 반환한다.
        /// </summary>
        /// <param name="oriVlue">변환할 값</param>
        /// <returns>변환된 값</returns>
        public static int ToInt32(object oriVlue)
        {
            return ToInt32(oriVlue, -1);
        }

        /// <summary>
        /// object를 int형으로 변환한다. 변환 불가능 시 지정된 기본 값을 반환한다.
        /// </summary>
        /// <param name="oriVlue">변환할 값</param>
        /// <param name="defaultValue">변환 불가 시 값</param>
        /// <returns>변환된 Int 값</returns>
        public static int ToInt32(object oriVlue, int defaultValue)
        {
            if (oriVlue == null)
            {
                return defaultValue;
            }

            try
            {
                return Convert.ToInt32(oriVlue);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// object를 string형으로 변환한다. 변환 불가능 시 NULL을 반환한다.
        /// </summary>
        /// <param name="oriVlue">변환할 값</param>
        /// <returns>변환된 값</returns>
        public static string ToString(object oriVlue)
        {
            return ToString(oriVlue, null);
        }

        /// <summary>
        /// object를 string형으로 변환한다. 변환 불가능 시 지정된 값을 반환한다.
        /// </summary>
        /// <param name="oriVlue">변환할 값</param>
        /// <param name="defaultValue">변환 불가 시 값</param>
        /// <returns>변환된 문자열 값</returns>
        public static string ToString(object oriVlue, string defaultValue)
        {
            if (oriVlue == null)
            {
                return defaultValue;
            }

            try
            {
                return Convert.ToString(oriVlue);
            }
            catch
            {
                return defaultValue;
            }
        }

    }
}
