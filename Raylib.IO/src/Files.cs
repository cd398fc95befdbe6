using System;
using System.Management;
using System.IO;
using System.Security.AccessControl;
using System.Runtime.InteropServices;

namespace Raylib.IO 
{
    public class Files
    {

        /// <summary>
        /// 1024 * 1024 bytes, so a 5 MB figure is 5 * 1048576 = 5242880 bytes.
        /// </summary>
        public const long BYTES_PER_MB = 1048576;
        /// <summary>
        /// 1024 * 1024 * 1024 bytes; divide a byte count by this to get binary gigabytes.
        /// </summary>
        public const long BYTES_PER_GB = 1073741824;

        /// <summary>
        /// All three sizes are returned through the ref arguments. The int result reports success;
        /// callers here do not read it.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetDiskFreeSpaceEx(string lpDirectoryName,  ref long lpFreeBytesAvailable, ref long lpTotalNumberOfBytes, ref long lpTotalNumberOfFreeBytes);

        

        /// <summary>
        /// Visszaadja a Filename paraméterrel megadott fájl méretét byte-ban
        /// </summary>
        public static long FileSize(string FileName)
        {
            FileInfo f = new FileInfo(FileName);
            return f.Length;
        }

        /// <summary>
        /// Visszaadja egy könyvtárban lévő fájlok méretének összegét
        /// </summary>
        public static long FolderSize(string Folder, string Filter, bool IncludeSubDirectories)
        {
            long meret = 0;

            if (IncludeSubDirectories)
            {
                // Each recursive call passes the same filter and flag, so the whole tree is
                // searched with one pattern.
                DirectoryInfo[] dirs = new DirectoryInfo(Folder).GetDirectories();
                foreach (DirectoryInfo fi in dirs)
                    meret += FolderSize(fi.FullName, Filter, IncludeSubDirectories);
            }

            FileInfo[] fis = new DirectoryInfo(Folder).GetFiles(Filter);
            foreach (FileInfo fi in fis)
                meret += fi.Length;

            return meret;
        }

        /// <summary>
        /// Visszaadja egy könyvtárban lévő fájlok méretének összegét és a benne lévő alkönyvtárakkal együtt
        /// </summary>
        public static long FolderSize(string Folder, string Filter)
        {
            return FolderSize(Folder, Filter, true);
        }

        /// <summary>
        /// Visszaadja egy könyvtárban lévő fájlok méretének összegét
        /// </summary>
        public static long FolderSize(string Folder)
        {
            // "*.*" with recursion counts every file in the tree.
            return FolderSize(Folder, "*.*", true);
        }

        /// <summary>
        /// Visszaadja a megadott logikai meghajtón a szabad helyet, byte-ban
        /// </summary>
        /// <param name="DriveName">Logikai meghajtó neve, pl. "C"</param>
        public static long FreeDiskSpace(string DriveName)
        {
            // Builds a WMI object path, so "C" becomes win32_logicaldisk.deviceid="C:". The caller
            // passes the letter without a colon, or the path names no disk.
            ManagementObject mo = new ManagementObject("win32_logicaldisk.deviceid=\"" + DriveName + ":\"");
            // Get() loads the properties before they are read. An unknown drive makes WMI throw
            // here.
            mo.Get();
            return Convert.ToInt64(mo["FreeSpace"]);
        }
        /// <summary>
        /// Visszaadja a megadott logikai meghajtó méretét byte-ban
        /// </summary>
        /// <param name="DriveName">Logikai meghajtó neve, pl. "C"</param>
        public static long DiskSize(string DriveName)
        {
            ManagementObject mo = new ManagementObject("win32_logicaldisk.deviceid=\"" + DriveName + ":\"");
            mo.Get();
            return Convert.ToInt64(mo["Size"]);
        }

        /// <summary>
        /// Both outputs start at 0 and stay 0 if the call throws, because the exception is
        /// swallowed. The native result is not checked, so a failed call also leaves zeros.
        /// </summary>
        public static void NetworkPathSpace(string shareName, out long totalBytes, out long freeBytes)
        {
            totalBytes = 0;
            freeBytes = 0;            
            long totalFreeBytes = 0;            
            try
            {
                // The second native argument is the space free to the calling user and goes into
                // freeBytes. The fourth is the whole free space on the volume and is dropped.
                GetDiskFreeSpaceEx(shareName, ref freeBytes, ref totalBytes, ref totalFreeBytes);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Létrehozza a megadott könyvtársztukúrát
        /// </summary>
        /// <param name="Path">Könyvtárszerkezet</param>
        /// <returns>A létrehozott könyvtár DirectoryInfo</returns>
        public static DirectoryInfo CreateDirectory(string Path)
        {
            // Creates every missing parent as well. If the folder already exists it returns it
            // without an error.
            return Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// Megnézi, hogy létezik-e az útvonal, és ha nem akkor létrehozza azt
        /// </summary>
        public static void CheckOrCreateDirectory(string Path)
        {
            // Directory.CreateDirectory also accepts an existing path; the check only skips that
            // call.
            if (!Directory.Exists(Path))
                Directory.CreateDirectory(Path);
        }

        /// <summary>
        /// Read / Write engedély adása a megadott fájlhoz
        /// </summary>
        public static void SetFileReadWrite(string FileName)
        {
            // Clears the ReadOnly bit alone and keeps all other attributes. A missing file is
            // ignored.
            if (File.Exists(FileName) && (File.GetAttributes(FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(FileName, (File.GetAttributes(FileName) & ~FileAttributes.ReadOnly));
        }

        /// <summary>
        /// Read / Write engedély adása a megadott könyvtárhoz, és minden almappájához
        /// </summary>
        public static void SetDirectoryReadWrite(string Path)
        {
            // A missing folder returns quietly, and so does a folder removed during recursion
            // before this check.
            if (!Directory.Exists(Path))
                return;

            DirectorySecurity ds;

            try
            {
                ds = Directory.GetAccessControl(Path);


                // ContainerInherit and ObjectInherit without propagation flags make the rule
                // apply to this folder, its subfolders and its files.
                ds.AddAccessRule(new FileSystemAccessRule("Everyone",
                    FileSystemRights.ReadData |
                    FileSystemRights.WriteData |
                    FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.DeleteSubdirectoriesAndFiles |
                    FileSystemRights.ReadAttributes |
                    FileSystemRights.WriteAttributes |
                    FileSystemRights.Delete |
                    FileSystemRights.ReadPermissions,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));



                // Any ACL failure is swallowed, so the read-only clearing below still runs for
                // folders whose rights cannot be changed.
                Directory.SetAccessControl(Path, ds);
            }
            catch (Exception)
            { }

            // Only the direct files of this folder are handled here; the recursion below covers
            // the deeper ones.
            string[] files = Directory.GetFiles(Path);

            foreach (string file in files)
                SetFileReadWrite(file);

            string[] dirs = Directory.GetDirectories(Path);
            foreach (string dir in dirs)
                SetDirectoryReadWrite(dir);
        }

        
    }
}
