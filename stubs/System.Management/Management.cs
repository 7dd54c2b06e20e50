// Stand-in for System.Management (WMI), which throws under Mono: the WMI classes the product reads
// (class_InformationGet), each instance's properties read from this Linux machine (/sys, /proc, /etc).
// Only the members the product calls: ManagementClass.GetInstances, ManagementObject(path), the indexer, Properties.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.Management
{
    /// <summary>
    /// Imitates System.Management over property dictionaries built by Wmi.Instances, with no WMI
    /// connection, query or method call behind them.
    /// </summary>
    public class ManagementException : ExternalException
    {
        internal ManagementException(string message) : base(message) { }
    }

    public class ManagementBaseObject : Component
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementBaseObject() { }

        public object this[string propertyName] => Properties[propertyName].Value;

        public PropertyDataCollection Properties => new PropertyDataCollection(values);
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject() { }

        // Binds to one instance by its key path, e.g. Win32_LogicalDisk="C:" or Win32_Service.Name="x".
        public ManagementObject(string path)
        {
            int eq = path.IndexOf('=');
            string cls = (eq < 0 ? path : path.Substring(0, eq)).Split('.')[0].Trim();
            string key = eq < 0 ? null : path.Substring(eq + 1).Trim().Trim('"');
            // The key is compared with every property value of each instance, not only the class's
            // key property as WMI does, and a path without '=' binds to the first instance.
            values = Wmi.Instances(cls).FirstOrDefault(i => key == null || i.Values.Any(v => string.Equals(v?.ToString(), key, StringComparison.OrdinalIgnoreCase)))
                     ?? throw new ManagementException("Not found");
        }
    }

    public class ManagementClass : ManagementObject
    {
        readonly string className;

        public ManagementClass(string path) { className = path.Substring(path.LastIndexOf(':') + 1); }

        public ManagementObjectCollection GetInstances() =>
            new ManagementObjectCollection(Wmi.Instances(className).Select(v => new ManagementObject { values = v }).ToList());
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }

        public int Count => items.Count;

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(items.GetEnumerator());

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose() { }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            List<ManagementObject>.Enumerator e;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator e) { this.e = e; }

            public ManagementBaseObject Current => e.Current;

            object IEnumerator.Current => e.Current;

            public bool MoveNext() => e.MoveNext();

            public void Reset() => throw new NotSupportedException();

            public void Dispose() { }
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values) { this.values = values; }

        public virtual PropertyData this[string propertyName] =>
            values.TryGetValue(propertyName, out object v) ? new PropertyData(propertyName, v) : throw new ManagementException("Not found");

        public IEnumerator GetEnumerator() => values.Select(kv => new PropertyData(kv.Key, kv.Value)).GetEnumerator();
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value) { Name = name; Value = value; }

        public string Name { get; }

        public object Value { get; set; }
    }
}
