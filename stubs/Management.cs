// Stands in for Windows' WMI (System.Management) on other systems, where Mono's classes only throw
// NotImplementedException. The instances come from the plain text file named by the environment
// variable WMI_INSTANCES, read at each query: a line [ClassName] starts one instance of that class and
// each Name=Value line after it sets one of its properties, as a string. Without the file there are
// no instances.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    internal class ManagementClass : IDisposable
    {
        private string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return ManagementObjectCollection.Read(path);
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal class ManagementObjectSearcher : IDisposable
    {
        private string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        /// <summary>
        /// Answers "SELECT * FROM ClassName" with every instance of that class.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string[] words = query.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return ManagementObjectCollection.Read(words[words.Length - 1]);
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        /// <summary>
        /// The instances of className in the WMI_INSTANCES file; class names match without regard to
        /// case, as in WMI.
        /// </summary>
        internal static ManagementObjectCollection Read(string className)
        {
            ManagementObjectCollection moc = new ManagementObjectCollection();
            string file = Environment.GetEnvironmentVariable("WMI_INSTANCES");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return moc;
            }
            ManagementObject mo = null;
            foreach (string text in File.ReadAllLines(file))
            {
                string line = text.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    mo = null;
                    if (string.Equals(line.Substring(1, line.Length - 2).Trim(), className, StringComparison.OrdinalIgnoreCase))
                    {
                        mo = new ManagementObject();
                        moc.Add(mo);
                    }
                }
                else if (mo != null && equals > 0)
                {
                    mo.Properties.Values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return moc;
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal class ManagementObject : IDisposable
    {
        public PropertyDataCollection Properties = new PropertyDataCollection();

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal class PropertyDataCollection
    {
        internal Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A property that the instance does not give reads as null.
        /// </summary>
        public PropertyData this[string propertyName]
        {
            get
            {
                string value;
                Values.TryGetValue(propertyName, out value);
                return new PropertyData(value);
            }
        }
    }

    internal class PropertyData
    {
        public PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
