/*
 * XML-serializable outcome holding a Value and a Message as text, both empty by default, with
 * constructors that convert int and bool values into the Value text.
 */
using System.Xml.Serialization;

namespace Torrinex.AF.Serialize.XItem
{
    [XmlRoot("Result", Namespace = "", IsNullable = false)]
    public class Result
    {
        private string _Value = "";
        private string _Message = "";

        /// <summary>
        /// Needed by XmlSerializer, which builds the object before setting properties from the XML.
        /// </summary>
        public Result()
        {
        }

        public Result(string val)
        {
            _Value = val;
        }

        public Result(int val)
        {
            _Value = val.ToString();
        }

        public Result(bool val)
        {
            // Booleans become "OK" or "Error" rather than "True" or "False", so readers must
            // compare against those words.
            _Value = val == true ? "OK" : "Error";
        }

        public Result(int val, string msg)
        {
            _Value = val.ToString();
            _Message = msg;
        }

        public Result(bool val, string msg)
        {
            _Value = val == true ? "OK" : "Error";
            _Message = msg;
        }

        [XmlElement("Value")]
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        [XmlElement("Message")]
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
            }
        }

    }
}
