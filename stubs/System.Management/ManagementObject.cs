// Stand-in for the WMI ManagementObject that Raylib.IO's Files reads on Windows.
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// It knows only win32_logicaldisk.deviceid="X:", answered from the real file system: drive C is
    /// the root file system, and any other drive is not found, as WMI reports for a missing drive.
    /// </summary>
    public class ManagementObject
    {
        private readonly string path;
        private DriveInfo drive;

        public ManagementObject(string path)
        {
            this.path = path;
        }

        public void Get()
        {
            Match m = Regex.Match(path, "^win32_logicaldisk\\.deviceid=\"([A-Za-z]):\"$", RegexOptions.IgnoreCase);
            if (!m.Success || m.Groups[1].Value.ToUpperInvariant() != "C")
                throw new ManagementException("Not found");
            drive = new DriveInfo("/");
        }

        public object this[string propertyName]
        {
            get
            {
                if (drive == null)
                    Get();
                switch (propertyName.ToLowerInvariant())
                {
                    case "freespace": return (ulong)drive.TotalFreeSpace;
                    case "size": return (ulong)drive.TotalSize;
                    default: throw new ManagementException("Not found");
                }
            }
        }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }
}
