/*
 * Makes sure a file exists, creating its folder and an empty file when needed, and reports whether
 * the file is there afterwards.
 */
using System;
using System.IO;
using Torrinex.AF.IO.Dir;

namespace Torrinex.AF.IO.File
{
    public class Util
    {
        /// <summary>
        /// 파일 존재여부를 파악하고 없으면 하나 만든다.
        /// </summary>
        /// <param name="filePath">파일이 있는 전체경로를 입력(확장자 필수)</param>
        /// <returns>결과값</returns>
        public static bool CheckAndCreate(string filePath)
        {
            bool resultValue;

            if (!string.IsNullOrEmpty(filePath) && filePath.IndexOf("\\") > -1)
            {
                int lastPathPoint = filePath.LastIndexOf("\\");
                // Takes the folder part before the last backslash, so C:\a.txt gives C:, which the
                // folder helper rejects for lacking a backslash, making the result false.
                string path = filePath.Substring(0, lastPathPoint);

                if (Dir.Util.CheckAndCreate(path))
                {
                    // 이미 파일이 존재함..
                    if (System.IO.File.Exists(filePath))
                    {
                        return true;
                    }
                    else
                    {
                        try
                        {
                            // Closing the stream at once releases the handle so later opens of the
                            // file are not blocked.
                            System.IO.File.Create(filePath).Close();
                            resultValue = true;
                        }
                        catch
                        {
                            resultValue = false;
                        }
                    }
                }
                else
                {
                    return false;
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
