/*
 * Stores settings in an XML file as elements named after each key, holding the setting in a value
 * attribute under a root element. The constructor makes sure the file exists with an empty root;
 * every read then reloads the file and returns the first element with that name, and every write
 * reloads, edits and saves it. Typed getters parse the stored text and fall back to a default, and
 * the static members build a fresh instance per call.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;

namespace Torrinex.AF.IO.File
{
    public class ConfigFile
    {
        private string _InitFile = "";
        public string InitFile
        {
            get
            {
                return _InitFile;
            }
        }

        public ConfigFile(string fileName)
        {
            try
            {
                _InitFile = fileName;

                if (!System.IO.File.Exists(fileName))
                {
                    // Util here is the file helper of this namespace, which creates the folder and
                    // an empty file; the root element is then appended to it. A name without a
                    // backslash or any failure leaves no file, and errors are swallowed.
                    if (Util.CheckAndCreate(fileName))
                    {
                        FileStream configFile = new FileStream(fileName, FileMode.Append);
                        StreamWriter strmConfig = new StreamWriter(configFile, System.Text.Encoding.Default);

                        try
                        {
                            strmConfig.WriteLine("<root></root>");
                        }
                        catch
                        {
                        }
                        finally
                        {
                            strmConfig.Flush();
                            strmConfig.Close();
                            configFile.Close();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public int GetConfig(string key, int defaultValue)
        {
            string val = getConfigValue(key);

            try
            {
                // A missing key or attribute yields "", which Convert.ToInt32 rejects, so the
                // default is returned; errors from loading the file are not caught here.
                return Convert.ToInt32(val);
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        public bool GetConfig(string key, bool defaultValue)
        {
            string val = getConfigValue(key);

            try
            {
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        public string GetConfig(string key)
        {
            return getConfigValue(key);
        }

        private string getConfigValue(string key)
        {
            string val = "";

            // A file that could not be created holds no keys, so each GetConfig gives its default.
            if (!System.IO.File.Exists(_InitFile))
            {
                return val;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // No resolver, so external entities and DTDs are not fetched. A malformed file throws
            // XmlException, which reaches the GetConfig caller.
            xmlDoc.Load(_InitFile);

            // Matches an element with that name at any depth, and the indexer gives null when
            // there is none.
            XmlNode root = xmlDoc.GetElementsByTagName(key)[0];

            if (root != null)
            {
                // GetAttribute returns an empty string when the element has no value attribute.
                val = ((XmlElement)root).GetAttribute("value");
            }

            return val;
        }

        public void SetConfig(string key, int val)
        {
            SetConfig(key, Convert.ToString(val));
        }

        public void SetConfig(string key, bool val)
        {
            // Booleans are stored as "True" or "False", the text Convert.ToBoolean reads back.
            SetConfig(key, Convert.ToString(val));
        }

        public void SetConfig(string key, string val)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(_InitFile);

                XmlNode root = xmlDoc.GetElementsByTagName(key)[0];
                if (root != null)
                {
                    ((XmlElement)root).SetAttribute("value", val);
                }
                else
                {
                    // CreateElement throws for a key that is not a valid XML name; that and every
                    // other error is swallowed, so nothing is saved.
                    XmlNode nNode = xmlDoc.CreateElement(key);
                    XmlAttribute aNode = xmlDoc.CreateAttribute("value");
                    aNode.Value = val;

                    nNode.Attributes.Append(aNode);

                    // Appends under a top-level element named root; a file with another document
                    // element gives null here, and the setting is silently dropped.
                    xmlDoc.SelectSingleNode("root").AppendChild(nNode);
                }
                xmlDoc.Save(_InitFile);
            }
            catch
            {
            }
        }

        public static string GetConfig(string fileName, string key)
        {
            // Each static call builds a new instance, so it also creates the file when missing and
            // reloads it.
            ConfigFile config = new ConfigFile(fileName);
            return config.GetConfig(key);
        }

        public static bool GetConfig(string fileName, string key, bool defaultValue)
        {
            string val = GetConfig(fileName, key);

            try
            {
                return Convert.ToBoolean(val);
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        public static int GetConfig(string fileName, string key, int defaultValue)
        {
            string val = GetConfig(fileName, key);

            try
            {
                return Convert.ToInt32(val);
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        public static void SetConfig(string fileName, string key, string val)
        {
            try
            {
                ConfigFile config = new ConfigFile(fileName);
                config.SetConfig(key, val);
            }
            catch
            {
            }
        }

        public static void SetConfig(string fileName, string key, bool val)
        {
            SetConfig(fileName, key, Convert.ToString(val));
        }

        public static void SetConfig(string fileName, string key, int val)
        {
            SetConfig(fileName, key, Convert.ToString(val));
        }
    }
}
