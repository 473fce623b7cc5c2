// Stand-in for Windows' WMI (System.Management), which this machine lacks: it answers
// Win32_PnPEntity queries and GetDeviceProperties from the device table devices.tsv beside it.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// 按WQL查询设备表
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex query = new Regex(@"^\s*select\s+.+?\s+from\s+Win32_PnPEntity(\s+where\s+DeviceID\s+like\s+'((?:[^'\\]|\\.)*)')?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// 执行查询，返回匹配的设备
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = query.Match(queryString);
            // Any query other than a select from Win32_PnPEntity, with an optional DeviceID LIKE
            // filter, throws NotSupportedException here, whereas WMI runs any valid WQL.
            if (!match.Success)
                throw new NotSupportedException("Unsupported query: " + queryString);
            IEnumerable<ManagementObject> devices = ManagementObject.ReadTable();
            if (match.Groups[1].Success)
            {
                Regex like = LikePattern(Regex.Replace(match.Groups[2].Value, @"\\(.)", "$1"));
                devices = devices.Where(d => like.IsMatch((string)d["DeviceID"]));
            }
            return new ManagementObjectCollection(devices.ToList());
        }

        /// <summary>
        /// WQL的LIKE模式：%匹配任意字符串，_匹配单个字符，不区分大小写
        /// </summary>
        private static Regex LikePattern(string like)
        {
            StringBuilder pattern = new StringBuilder("^");
            foreach (char c in like)
            {
                // Only % and _ act as wildcards here, and square brackets match literally, unlike
                // WQL LIKE, where brackets denote a character set.
                pattern.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
            }
            return new Regex(pattern.Append("$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 查询结果集合
    /// </summary>
    public class ManagementObjectCollection : ICollection, IDisposable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 带属性集合的WMI对象
    /// </summary>
    public class ManagementBaseObject
    {
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        public object this[string propertyName]
        {
            // An unknown property name throws KeyNotFoundException from the dictionary here,
            // whereas WMI throws ManagementException.
            get { return Properties[propertyName].Value; }
        }
    }

    /// <summary>
    /// 一个即插即用设备（Win32_PnPEntity）
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        private readonly List<KeyValuePair<string, string>> deviceProperties = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// 读取设备表：首行为列名，DEVPKEY_开头的列为设备属性，PNPDeviceID同时作为DeviceID
        /// </summary>
        internal static IEnumerable<ManagementObject> ReadTable()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(ManagementObject).Assembly.Location), "devices.tsv");
            string[][] rows = File.ReadAllLines(path).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t')).ToArray();
            string[] columns = rows[0];
            foreach (string[] row in rows.Skip(1))
            {
                ManagementObject device = new ManagementObject();
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i].StartsWith("DEVPKEY_"))
                    {
                        if (row[i].Length > 0)
                            device.deviceProperties.Add(new KeyValuePair<string, string>(columns[i], row[i]));
                    }
                    else
                        device.Properties.Add(columns[i], row[i]);
                }
                device.Properties.Add("DeviceID", device["PNPDeviceID"]);
                yield return device;
            }
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            // Returns an empty object whatever methodName is, unlike WMI, which returns the input
            // parameters of the named method.
            return new ManagementBaseObject();
        }

        /// <summary>
        /// 只支持GetDeviceProperties：返回deviceProperties数组，每项含KeyName与Data
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (methodName != "GetDeviceProperties")
                throw new NotSupportedException("Unsupported method: " + methodName);
            ManagementBaseObject output = new ManagementBaseObject();
            // inParameters and options are ignored, so every stored key comes back with its table
            // text as data, unlike WMI, where devicePropertyKeys limits the keys returned.
            output.Properties.Add("deviceProperties", deviceProperties.Select(p =>
            {
                ManagementBaseObject property = new ManagementBaseObject();
                property.Properties.Add("KeyName", p.Key);
                property.Properties.Add("Data", p.Value);
                return property;
            }).ToArray());
            return output;
        }
    }

    /// <summary>
    /// 对象的属性集合
    /// </summary>
    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(values[propertyName]); }
        }

        internal void Add(string propertyName, object value)
        {
            values[propertyName] = value;
        }
    }

    /// <summary>
    /// 一个属性值
    /// </summary>
    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }

    /// <summary>
    /// 方法调用选项
    /// </summary>
    public class InvokeMethodOptions
    {
    }
}
