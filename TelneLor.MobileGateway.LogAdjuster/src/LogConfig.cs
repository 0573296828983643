/*
 * Describes one adjustable log setting held in an XML config file: the file path (environment
 * variables expanded on each use), an XPath to an element whose "value" attribute holds the level,
 * and display fields. LoadDefinitions deserializes an array of these from a file or an embedded
 * resource. Exists reports whether both file and element are present, LoadCurrentValue reads the
 * level into LogLevel, and Apply writes it back. Each method reloads the document from disk, so no
 * XML state is kept between calls.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
namespace TelneLor.MobileGateway.LogAdjuster
{
    [Serializable]
    public class LogConfig
    {
        private XmlDocument LoadConfig()
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the document from fetching external resources such as DTDs
            // while loading.
            doc.XmlResolver = null;
            doc.Load(Environment.ExpandEnvironmentVariables(this.ConfigFilePath));
            return doc;
        }

        /// <summary>
        /// Checks if the file exists
        /// </summary>
        /// <returns></returns>
        public bool Exists()
        {
            bool result = File.Exists(Environment.ExpandEnvironmentVariables(this.ConfigFilePath));
            // Returning early keeps LoadConfig from throwing on a missing file.
            if (!result) return false;
            var doc = LoadConfig();
            XmlElement elem = (XmlElement)doc.SelectSingleNode(this.ConfigLevelXPath);
            return elem != null;
        }

        public void Apply()
        {
            XmlDocument doc = LoadConfig();
            XmlElement elem = (XmlElement)doc.SelectSingleNode(this.ConfigLevelXPath);
            if (elem != null)
            {
                // Writes the enum name, so LogLevel.WARN becomes value="WARN", which
                // LoadCurrentValue can parse back.
                elem.SetAttribute("value", this.LogLevel.ToString());
                doc.Save(Environment.ExpandEnvironmentVariables(this.ConfigFilePath));
            }
        }

        public void LoadCurrentValue()
        {
            XmlDocument doc = LoadConfig();
            XmlElement elem = (XmlElement)doc.SelectSingleNode(this.ConfigLevelXPath);
            if (elem == null)
                throw new ApplicationException(string.Format("There was a problem loading the current log configuration for {0} in {1}.", this.LogName, this.Product));
            // Enum.Parse is case-sensitive here and throws if the attribute is not a LogLevel
            // name.
            this.LogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), elem.GetAttribute("value"));
        }

        public string ConfigFilePath { get; set; }
        public string ConfigLevelXPath { get; set; }
        public string LogName { get; set; }

        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Product is read from an XML attribute rather than a child element; LogWindow groups
        /// entries by it.
        /// </summary>
        [XmlAttribute]
        public string Product { get; set; }

        public string ServiceName { get; set; }



        /// <summary>
        /// Loads the definitions.
        /// </summary>
        /// <param name="path">The path.  If it does not exist as a file, assumes it is an embedded resource.</param>
        /// <returns></returns>
        public static LogConfig[] LoadDefinitions(string path)
        {
            //check for existance
            Stream stream;
            if (File.Exists(path))
            {
                stream = File.OpenRead(path);
            }
            else
            {
                // The resource name is the namespace prefix followed by the given path.
                stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TelneLor.MobileGateway.LogAdjuster." + path);
            }
            //deserialize
            XmlSerializer serializer = new XmlSerializer(typeof(LogConfig[]));
            // The using disposes the stream from either branch, even if deserialization throws.
            using (Stream s = stream)
            {
                return (LogConfig[])serializer.Deserialize(s);
            }
        }
    }

}
