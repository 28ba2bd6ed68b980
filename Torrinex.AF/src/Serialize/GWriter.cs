/*
 * Serializes one T as XML into a stream the caller owns and leaves open, returning false when the
 * item is null.
 */
using System.Xml.Serialization;
using System.IO;

namespace Torrinex.AF.Serialize
{
    public class GWriter<T>
    {
        public bool WriteItem(FileStream writer, T item)
        {
            XmlSerializer xser = new XmlSerializer(typeof(T));

            if (item != null)
            {
                xser.Serialize(writer, item);
                return true;
            }
            else
            {
                xser.Serialize(writer, default(T));
                return false;
            }
        }
    }
}
