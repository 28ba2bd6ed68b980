using System;

namespace Torrinex.AF.Util.Enum
{
    /// <summary>
    /// Enum 에 대한 Type 을 변환해주는 유틸
    /// </summary>
    /// <typeparam name="T">처리할 Enum 타입으로 만들어진 클래스 Type</typeparam>
    public class Utils<T>
    {
        /// <summary>
        /// 입력받은 문자열을 Enum 타입으로 변환한다.
        /// </summary>
        /// <param name="tp">변환할 문자열</param>
        /// <returns>변환된 Enum</returns>
        public static T GetTypeEnum(string tp)
        {
            try
            {
                // Parsing is case-sensitive. A numeric string such as "5" parses even when no
                // member has that value.
                return (T)System.Enum.Parse(typeof(T), tp);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Enum 값을 문자열로 변환한다.
        /// </summary>
        /// <param name="tp">변환할 Enum</param>
        /// <returns>변환된 문자열</returns>
        public static string GetTypeString(T tp)
        {
            return tp.ToString();
        }

        /// <summary>
        /// Enum 배열에 요소를 추가한다.
        /// </summary>
        /// <param name="tps">대상 Enum 배열</param>
        /// <param name="tp">추가할 요소</param>
        /// <returns>요소가 추가된 Enum 배열</returns>
        public static T[] ArrayAdd(T[] tps, T tp)
        {
            int itemCount = 0;
            T[] listItems = new T[1];

            // A null array counts as empty, so the result is just [tp]. The input is never
            // modified: [A,B] plus C gives a new [A,B,C].
            if (tps != null)
            {
                itemCount = tps.Length;
                listItems = new T[itemCount + 1];

                for (int i = 0; i < itemCount; i++)
                {
                    listItems[i] = tps[i];
                }
            }

            listItems[itemCount] = tp;

            return listItems;
        }
    }
}
