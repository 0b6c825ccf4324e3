using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace JcControl {
    /// <summary>
    /// Texts of the current language, read from lang/&lt;Language&gt;.xml in the program's folder:
    /// &lt;lang&gt;&lt;string key="..."&gt;text&lt;/string&gt;...&lt;/lang&gt;.
    /// </summary>
    public static class JcLang {

        #region Private Variables

        private static string _current;
        private static Dictionary<string, string> _strings = new Dictionary<string, string>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the current language; setting it loads that language's file
        /// </summary>
        public static string Current {
            get { return _current; }
            set {
                Dictionary<string, string> strings = new Dictionary<string, string>();
                string path = Path.Combine(GetLangDir(), value + ".xml");
                if (File.Exists(path)) {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(path);
                    foreach (XmlElement node in doc.DocumentElement.GetElementsByTagName("string")) {
                        strings[node.GetAttribute("key")] = node.InnerText;
                    }
                }
                _strings = strings;
                _current = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Names of the languages there are files for
        /// </summary>
        public static string[] GetLanguages() {
            List<string> languages = new List<string>();
            if (Directory.Exists(GetLangDir())) {
                foreach (string file in Directory.GetFiles(GetLangDir(), "*.xml")) {
                    languages.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            languages.Sort();
            return languages.ToArray();
        }

        /// <summary>
        /// The text for key in the current language, or the key itself when there is none
        /// </summary>
        public static string GetString(string key) {
            string text;
            return _strings.TryGetValue(key, out text) ? text : key;
        }

        #endregion

        private static string GetLangDir() {
            return Path.Combine(JcUtility.GetAppDir(), "lang");
        }
    }
}
