/*
 * Stores settings as text in an XML file, one item element with a key attribute per setting under
 * a config root. The document is loaded once in the constructor and kept in memory. Each typed
 * Read method goes through ReadString and parses its text, and each Write method formats a value
 * and goes through WriteString, which saves the whole file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace JcControl {
    /// <summary>
    /// Settings kept as key/value pairs in an XML file under the user's application data folder
    /// (ApplicationData/CompanyName/ProductName/config.xml). Each write saves the file at once.
    /// </summary>
    public class JcConfig {

        #region Private Variables

        private readonly string _path;
        private readonly XmlDocument _doc = new XmlDocument();

        #endregion

        #region Constructors

        public JcConfig() {
            _path = Path.Combine(JcUtility.GetDataDir(), "config.xml");
            if (File.Exists(_path)) {
                // A missing file leaves a document with only the root element, which Find and
                // WriteString need; nothing is written until the first write.
                _doc.Load(_path);
            }
            else {
                _doc.AppendChild(_doc.CreateElement("config"));
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Language file name (without extension) under lang/
        /// </summary>
        public string Language {
            get { return ReadString("Language", "English"); }
            set { WriteString("Language", value); }
        }

        /// <summary>
        /// Product name of the running program
        /// </summary>
        public string Product {
            get { return Application.ProductName; }
        }

        #endregion

        #region Read/Write

        public string ReadString(string key, string defaultValue) {
            XmlElement item = Find(key);
            return item == null ? defaultValue : item.InnerText;
        }

        public void WriteString(string key, string value) {
            XmlElement item = Find(key);
            if (item == null) {
                // A new key becomes an item element at the end of the root, so a key appears at
                // most once as long as the file is only written through this class.
                item = _doc.CreateElement("item");
                item.SetAttribute("key", key);
                _doc.DocumentElement.AppendChild(item);
            }
            // A null value is stored as an empty string.
            item.InnerText = value ?? string.Empty;
            _doc.Save(_path);
        }

        public bool ReadBool(string key, bool defaultValue) {
            // A missing key parses the default's own text, so ReadBool and WriteBool agree on the
            // True and False spellings of bool.ToString.
            return bool.Parse(ReadString(key, defaultValue.ToString()));
        }

        public void WriteBool(string key, bool value) {
            WriteString(key, value.ToString());
        }

        public int ReadInt(string key, int defaultValue) {
            // Invariant culture on both sides keeps the stored text the same whatever the user's
            // regional settings.
            return int.Parse(ReadString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        public void WriteInt(string key, int value) {
            WriteString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public double ReadDouble(string key, double defaultValue) {
            // The round-trip format R writes enough digits that a double read back equals the one
            // written, so 0.1 stays exactly 0.1.
            return double.Parse(ReadString(key, defaultValue.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        public void WriteDouble(string key, double value) {
            WriteString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public DateTime ReadDateTime(string key, DateTime defaultValue) {
            // The o format with RoundtripKind keeps the DateTime's Kind, so a UTC time read back
            // is still UTC.
            return DateTime.Parse(ReadString(key, defaultValue.ToString("o")), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public void WriteDateTime(string key, DateTime value) {
            WriteString(key, value.ToString("o"));
        }

        public T ReadEnum<T>(string key, T defaultValue) where T : struct {
            // Enum values are stored by name and parsed case-sensitively.
            return (T)Enum.Parse(typeof(T), ReadString(key, defaultValue.ToString()));
        }

        public void WriteEnum<T>(string key, T value) where T : struct {
            WriteString(key, value.ToString());
        }

        #endregion

        #region Private Helper Methods

        private XmlElement Find(string key) {
            foreach (XmlElement item in _doc.DocumentElement.ChildNodes) {
                if (item.GetAttribute("key") == key) {
                    return item;
                }
            }
            return null;
        }

        #endregion
    }
}
