// Stand-in for the WMI classes of System.Management that PrcessRelate.UserNameFromProcess calls,
// since Mono's throws NotImplementedException. It answers "Select * From Win32_Process Where
// ProcessID = N" from /proc, and GetOwner from the process's real uid and the user database.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            var found = new List<ManagementBaseObject>();
            Match m = Regex.Match(query, @"ProcessID\s*=\s*(\d+)", RegexOptions.IgnoreCase);
            if (m.Success && Directory.Exists("/proc/" + m.Groups[1].Value))
            {
                // Only the process id picks the object and any other condition of the query is
                // ignored, unlike WMI, which evaluates the whole WQL query.
                found.Add(new ManagementObject(int.Parse(m.Groups[1].Value)));
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private List<ManagementBaseObject> items;

        internal ManagementObjectCollection(List<ManagementBaseObject> list)
        {
            items = list;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(items.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private List<ManagementBaseObject>.Enumerator e;

            internal ManagementObjectEnumerator(List<ManagementBaseObject>.Enumerator en)
            {
                e = en;
            }

            public ManagementBaseObject Current
            {
                get { return e.Current; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return e.MoveNext();
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementBaseObject
    {
    }

    /// <summary>
    /// A Win32_Process of this machine.
    /// </summary>
    public class ManagementObject : ManagementBaseObject
    {
        private int processId;

        internal ManagementObject(int pid)
        {
            processId = pid;
        }

        /// <summary>
        /// GetOwner puts the user name and the domain (the host name) into args. It throws
        /// IOException when the process is gone.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            if (methodName != "GetOwner")
            {
                // Only GetOwner is answered here, while WMI can invoke any method of the class.
                throw new NotSupportedException(methodName);
            }
            string uid = null;
            foreach (string line in File.ReadAllLines("/proc/" + processId + "/status"))
            {
                if (line.StartsWith("Uid:"))
                {
                    uid = line.Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)[1];
                }
            }
            foreach (string entry in File.ReadAllLines("/etc/passwd"))
            {
                string[] fields = entry.Split(':');
                if (fields.Length > 2 && fields[2] == uid)
                {
                    args[0] = fields[0];
                    args[1] = Environment.MachineName;
                    break;
                }
            }
            // Returns 0 even when no user matches the uid and args stay unset, unlike WMI, whose
            // GetOwner returns a nonzero code when it fails.
            return 0u;
        }
    }
}
