// Stand-in for Windows' WMI (System.Management), which these machines lack and Mono does not
// implement. It holds only what the program calls, with the framework's signatures, and answers
// "... from Win32_Process WHERE ProcessID=N" from /proc/N: ExecutablePath is the target of
// /proc/N/exe (null when it cannot be read), Name is /proc/N/comm. A process that has gone, or
// any other query, yields no object.
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management {
    public class ObjectQuery {
        public ObjectQuery(string query) {
            QueryString = query;
        }

        public virtual string QueryString { get; set; }
    }

    public class WqlObjectQuery : ObjectQuery {
        public WqlObjectQuery(string query) : base(query) {
        }
    }

    public class SelectQuery : WqlObjectQuery {
        public SelectQuery(string queryOrClassName) : base(queryOrClassName) {
        }
    }

    public class ManagementBaseObject {
        private readonly Dictionary<string, object> _properties;

        internal ManagementBaseObject(Dictionary<string, object> properties) {
            _properties = properties;
        }

        public object this[string propertyName] {
            get { return _properties[propertyName]; }
        }
    }

    public class ManagementObject : ManagementBaseObject {
        internal ManagementObject(Dictionary<string, object> properties) : base(properties) {
        }
    }

    public class ManagementObjectSearcher : ComponentModel.Component {
        private readonly ObjectQuery _query;

        public ManagementObjectSearcher(ObjectQuery query) {
            _query = query;
        }

        /// <summary>
        /// Runs the query: one object for a live process asked for by its id, else none
        /// </summary>
        public ManagementObjectCollection Get() {
            List<ManagementBaseObject> objects = new List<ManagementBaseObject>();
            Match match = Regex.Match(_query.QueryString, @"from\s+Win32_Process\s+WHERE\s+ProcessID\s*=\s*(\d+)", RegexOptions.IgnoreCase);
            string dir = match.Success ? "/proc/" + match.Groups[1].Value : null;
            if (dir != null && Directory.Exists(dir)) {
                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties["ExecutablePath"] = ReadLink(dir + "/exe");
                properties["Name"] = File.ReadAllText(dir + "/comm").TrimEnd('\n');
                objects.Add(new ManagementObject(properties));
            }
            return new ManagementObjectCollection(objects);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string ReadLink(string path) {
            byte[] buffer = new byte[4096];
            int length = readlink(path, buffer, buffer.Length);
            return length < 0 ? null : Encoding.UTF8.GetString(buffer, 0, length);
        }
    }

    public class ManagementObjectCollection : IDisposable {
        private readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects) {
            _objects = objects;
        }

        public void Dispose() {
        }

        public ManagementObjectEnumerator GetEnumerator() {
            return new ManagementObjectEnumerator(_objects);
        }

        public class ManagementObjectEnumerator : IDisposable {
            private readonly List<ManagementBaseObject> _objects;
            private int _index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> objects) {
                _objects = objects;
            }

            public ManagementBaseObject Current {
                get { return _objects[_index]; }
            }

            public bool MoveNext() {
                return ++_index < _objects.Count;
            }

            public void Dispose() {
            }
        }
    }
}
