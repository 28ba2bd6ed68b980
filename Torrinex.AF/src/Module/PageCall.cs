/*
 * Fetches a URL's response body as text in a named encoding, UTF-8 by default, returning an empty
 * string on empty input or any failure.
 */
using System.Text;
using System.IO;
using System.Net;

namespace Torrinex.AF.Module
{
    public class PageCall
    {
        public static string LoadPage(string srcPath)
        {
            return LoadPage(srcPath, "UTF-8");
        }

        public static string LoadPage(string srcPath, string enc)
        {
            string resultData;

            if (string.IsNullOrEmpty(srcPath))
            {
                resultData = "";
            }
            else
            {
                WebResponse Wrp = null;
                try
                {
                    WebRequest Wrq = WebRequest.Create(srcPath);
                    // Timeout is in milliseconds, so a response must arrive within one second.
                    Wrq.Timeout = 1000;
                    Wrp = Wrq.GetResponse();

                    StreamReader sr = new StreamReader(Wrp.GetResponseStream(), Encoding.GetEncoding(enc));
                    resultData = sr.ReadToEnd();
                    sr.Close();
                }
                catch
                {
                    // An unknown encoding name, an HTTP error status or a timeout all land here,
                    // indistinguishable from an empty page.
                    return "";
                }
                finally
                {
                    if (Wrp != null)
                    {
                        Wrp.Close();
                    }
                }
            }

            return resultData;
        }
    }
}
