/*
 * Makes sure a folder exists, creating it when missing, and reports whether it is there
 * afterwards.
 */
using System;
using System.IO;

namespace Torrinex.AF.IO.Dir
{
    public class Util
    {
        /// <summary>
        /// 폴더 존재여부를 파악하고 없으면 하나 만든다.
        /// </summary>
        /// <param name="path">조치할 폴더</param>
        /// <returns>결과값</returns>
        public static bool CheckAndCreate(string path)
        {
            bool resultValue;

            // Only paths containing a backslash are handled; "logs" alone or a forward-slash path
            // returns false without touching the disk.
            if (!string.IsNullOrEmpty(path) && path.IndexOf("\\") > -1)
            {
                // 이미 폴더가 존재함..
                if (Directory.Exists(path))
                {
                    return true;
                }
                else
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                        resultValue = true;
                    }
                    catch
                    {
                        // Creation errors, such as a file already holding that name, become false
                        // instead of an exception.
                        resultValue = false;
                    }
                }
            }
            else
            {
                return false;
            }

            return resultValue;
        }
    }
}
