using System.IO;

namespace GMDL
{
    /// <summary>
    /// Copies a folder with its files and subfolders, also across drives.
    /// </summary>
    public static class CopyDir
    {
        public static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (FileInfo fi in new DirectoryInfo(from).GetFiles())
            {
                fi.CopyTo(Path.Combine(to, fi.Name));
            }
            foreach (DirectoryInfo di in new DirectoryInfo(from).GetDirectories())
            {
                Copy(di.FullName, Path.Combine(to, di.Name));
            }
        }
    }
}
