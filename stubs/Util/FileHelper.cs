// Stand-in for the in-house Util library: file clean-up helpers.
using System.IO;

namespace Util
{
    public static class FileHelper
    {
        /// <summary>
        /// Deletes the files in a folder and its subfolders; the folders stay. A missing folder is ignored.
        /// </summary>
        public static void DeleteFileInDir(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                DeleteSingleFile(file);
            }
        }

        public static void DeleteSingleFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
            }
            catch (IOException)
            {
                // A file in use stays until the next start.
            }
        }
    }
}
