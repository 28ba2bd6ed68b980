using System;

namespace Torrinex.AF.Util
{
    public class Converter
    {
        /// <summary>
        /// object를 int형으로 변환한다. 변환 불가능 시 -1을 반환한다.
        /// </summary>
        /// <param name="oriValue">변환할 값</param>
        /// <returns>변환된 값</returns>
        public static int ToInt32(object oriValue)
        {
            return ToInt32(oriValue, -1);
        }

        /// <summary>
        /// object를 int형으로 변환한다. 변환 불가능 시 지정된 기본 값을 반환한다.
        /// </summary>
        /// <param name="oriValue">변환할 값</param>
        /// <param name="defaultValue">변환 불가 시 값</param>
        /// <returns>변환된 Int 값</returns>
        public static int ToInt32(object oriValue, int defaultValue)
        {
            if (oriValue == null)
            {
                return defaultValue;
            }

            try
            {
                return Convert.ToInt32(oriValue);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// object를 string형으로 변환한다. 변환 불가능 시 NULL을 반환한다.
        /// </summary>
        /// <param name="oriValue">변환할 값</param>
        /// <returns>변환된 값</returns>
        public static string ToString(object oriValue)
        {
            return ToString(oriValue, null);
        }

        /// <summary>
        /// object를 string형으로 변환한다. 변환 불가능 시 지정된 값을 반환한다.
        /// </summary>
        /// <param name="oriValue">변환할 값</param>
        /// <param name="defaultValue">변환 불가 시 값</param>
        /// <returns>변환된 문자열 값</returns>
        public static string ToString(object oriValue, string defaultValue)
        {
            if (oriValue == null)
            {
                return defaultValue;
            }

            try
            {
                return Convert.ToString(oriValue);
            }
            catch
            {
                return defaultValue;
            }
        }

    }
}
