using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Torrinex.AF.Util.String
{
    public class Formatting
    {
        /// <summary>
        /// 입력 문자열을 입력 숫자만큼 자른다.
        /// </summary>
        /// <param name="orgString">원본 문자열</param>
        /// <param name="max">최대 문자열 길이</param>
        /// <returns>문자길이가 조정된 문자열</returns>
        public static string GetStringCut(string orgString, int max)
        {
            if (orgString.Length == 0)
            {
                return "";
            }

            if (orgString.Length > max)
            {
                return orgString.Substring(0, max);
            }

            return orgString;
        }

        /// <summary>
        /// 입력 문자열을 65535 byte 만큼 자른다.
        /// </summary>
        /// <param name="orgString">원본 문자열</param>
        /// <param name="max">최대 문자열 길이 [65535 값 넣을 것]</param>
        /// <returns>문자길이가 조정된 문자열</returns>
        public static string GetStringByteCut(string orgString, int max)
        {
            return GetStringByteCut(orgString, max, true);
        }


        public static string GetStringByteCut(string orgString, int max, bool enableDot)
        {
            string resultData = "";

            if (orgString.Length == 0)
            {
                return resultData;
            }

            // A string that fits is kept whole; a longer one keeps max - 2 bytes, so the ".." ends it at max.
            if (GetStringByteCount(orgString) <= max)
            {
                return orgString;
            }

            char[] chars = orgString.ToCharArray();
            int plusValue = 0;


            if (orgString.Length > 0)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    int c = Convert.ToInt32(chars[i]);
                    if ((c < 0) || (c >= 128))
                    {
                        plusValue += 2;
                    }
                    else
                    {
                        plusValue += 1;
                    }

                    if (enableDot)
                    {
                        if (plusValue <= max - 2)
                        {
                            resultData = resultData + orgString.Substring(i, 1);
                        }
                        else
                        {
                            resultData = resultData + "..";
                            break;
                        }
                    }
                    else
                    {
                        if (plusValue > max)
                        {
                            break;
                        }
                        resultData = resultData + orgString.Substring(i, 1);
                    }
                }
            }

            return resultData;
        }

        public static int GetStringByteCount(string orgString)
        {
            int resultData = 0;

            char[] chars = orgString.ToCharArray();

            if (orgString.Length > 0)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    int c = Convert.ToInt32(chars[i]);
                    if ((c < 0) || (c >= 128))
                    {
                        resultData += 2;
                    }
                    else
                    {
                        resultData += 1;
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// 특정문자열을 대체처리 전용 메소드
        /// </summary>
        /// <param name="oriStr">원본 문자열</param>
        /// <param name="regExpr">정규표현식</param>
        /// <param name="replacement">교체해야할 문자</param>
        /// <returns>대체된 문자열</returns>
        public static string RegExReplace(string oriStr, string regExpr, string replacement)
        {
            Regex tar = new Regex(regExpr);
            return tar.Replace(oriStr, replacement);
        }

        /// <summary>
        /// 특정 태그만 문자열로 대체
        /// </summary>
        /// <param name="oriStr">오리지날 문자열</param>
        /// <param name="tags">변경할 태그</param>
        /// <returns>변경된 문자열</returns>
        public static string TagReplace(string oriStr, params string[] tags)
        {
            for (int i = 0; i < tags.Length; i = i + 1)
            {
                oriStr = RegExReplace(oriStr, "(\\<)(\\/?\\s*)(" + tags[i] + "[^\\>]*)(\\>)", "&lt;$2$3&gt;");
            }

            return oriStr;
        }

        /// <summary>
        /// Tag를 문자로 치환한다.
        /// </summary>
        /// <param name="oriStr">치환할 문자열</param>
        /// <returns>치환된 문자열</returns>
        public static string Tag2Text(string oriStr)
        {
            oriStr = RegExReplace(oriStr, "<", "&lt;");
            oriStr = RegExReplace(oriStr, ">", "&gt;");
            return oriStr;
        }

        /// <summary>
        /// 전체 태그를 모두 삭제
        /// </summary>
        /// <param name="oriStr">원본 문자열</param>
        /// <returns>삭제된 문자열</returns>
        public static string RemoveAllTag(string oriStr)
        {
            string resultValue = oriStr;

            resultValue = RegExReplace(resultValue, "(\\<\\/?\\s*)([^\\>]*\\>)", "");

            return resultValue;
        }

        /// <summary>
        /// 링크를 자동으로 걸어준다.
        /// </summary>
        /// <param name="oriStr">원본 문자열</param>
        /// <param name="target">타겟(_blank : 새창, _self : 현재페이지)</param>
        /// <returns>자동 링크 된 문자열</returns>
        public static string LinkURL(string oriStr, string target)
        {
            return Regex.Replace(oriStr, "http\\:\\/\\/\\S+", delegate(Match m)
            {
                string url = encodeMarkupChars(m.Value);
                return "<a href='" + url + "' target='" + target + "'>" + url + "</a>";
            });
        }

        /// <summary>
        /// 이메일주소를 자동으로 걸어준다.
        /// </summary>
        /// <param name="oriStr">원본 문자열</param>
        /// <returns>자동 이메일 링크 된 문자열</returns>
        public static string LinkEmail(string oriStr)
        {
            return Regex.Replace(oriStr, "\\S+\\@\\S+", delegate(Match m)
            {
                string mail = encodeMarkupChars(m.Value);
                return "<a href='mailto:" + mail + "'>" + mail + "</a>";
            });
        }

        private static string encodeMarkupChars(string s)
        {
            return s.Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        /// <summary>
        /// NEW LINE 문자열을 &lt;BR&gt; 문자로 변경한다.
        /// </summary>
        /// <param name="oriStr">원본 문자열(String)</param>
        /// <returns>치환된 문자열</returns>
        public static string NL2BR(string oriStr)
        {
            return oriStr.Replace("\n", "\n<br/>");
        }

        /// <summary>
        /// 문자열을 Select 결과로 만든다.
        /// </summary>
        /// <param name="strList">결과 문자열 리스트</param>
        /// <returns>select 결과</returns>
        public static string GetPaStr(params string[] strList)
        {
            StringBuilder resultStr = new StringBuilder();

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
