/*
 * Deserializes an object of type T from XML read from a file path or URL, returning default(T),
 * null for classes, when reading or parsing fails.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Torrinex.AF.Serialize
{
    public class GLoader<T>
    {
        public T LoadData(string url)
        {
            T loadValue;

            loadValue = default(T);

            XmlTextReader dataSrc = null;
            try
            {
                XmlSerializer xser = new XmlSerializer(typeof(T));
                dataSrc = new XmlTextReader(url);
                // No resolver, so external entities referenced by the document are not fetched.
                dataSrc.XmlResolver = null;

                loadValue = (T)xser.Deserialize(dataSrc);
            }
            catch
            {
                loadValue = default(T);
            }
            finally
            {
                if (dataSrc != null)
                {
                    dataSrc.Close();
                }
            }

            return loadValue;
        }
    }
}
