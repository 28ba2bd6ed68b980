/*
 * Appends text lines to a log file, creating its folder first; instances are tied to one path and
 * the static WriteLog checks the folder before writing.
 */
using System;
using System.Text;
using System.IO;

using Torrinex.AF.IO.Dir;

namespace Torrinex.AF.IO.File
{
    public class LogWriter
    {
        private string _InitFile = "";
        public string InitFile
        {
            get
            {
                return _InitFile;
            }
        }

        public LogWriter(string fileName)
        {
            // The folder check's result is ignored, so a bad path surfaces later as WriteLog
            // returning false.
            PathCheck(fileName);

            _InitFile = fileName;
        }


        /// <summary>
        /// AP Log를 WRITE한다.
        /// </summary>
        /// <param name="msg">Write할 내용</param>
        /// <returns>return</returns>
        public bool WriteLog(string msg)
        {
            bool blnValue = true;
            try
            {
                // Append mode creates the file when missing and opens it anew on each call, so no
                // handle stays open between writes.
                FileStream logFile = new FileStream(_InitFile, FileMode.Append);
                StreamWriter strmlog = new StreamWriter(logFile, System.Text.Encoding.Default);

                try
                {
                    strmlog.WriteLine(msg);
                }
                catch
                {
                    blnValue = false;
                }
                finally
                {
                    strmlog.Flush();
                    strmlog.Close();
                    logFile.Close();
                }
            }
            catch
            {
                blnValue = false;
            }
            return blnValue;
        }


        /// <summary>
        /// 파일명,내용을 받아서 로그를 찍는다.
        /// </summary>
        /// <param name="fileName">저장 파일명</param>
        /// <param name="msg">로그 내용</param>
        /// <returns>로그 저장 결과</returns>
        public static bool WriteLog(string fileName, string msg)
        {
            bool result = true;

            try
            {
                // Unlike the constructor, this path refuses a file name whose folder cannot be
                // prepared.
                if (!PathCheck(fileName))
                {
                    return false;
                }

                LogWriter log = new LogWriter(fileName);
                result = log.WriteLog(msg);
            }
            catch
            {
                result = false;
            }

            return result;
        }


        public static bool PathCheck(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName) && fileName.IndexOf("\\") > -1)
            {
                int lastPathPoint = fileName.LastIndexOf("\\");
                // Example: C:\logs\app.log yields C:\logs, which passes; C:\app.log yields C:,
                // which has no backslash, so Dir.Util rejects it and the result is false.
                string path = fileName.Substring(0, lastPathPoint);

                return Dir.Util.CheckAndCreate(path);
            }

            return false;
        }

    }
}
