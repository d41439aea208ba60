using DGBusinessContext;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Util;

namespace DigiBook.Utils
{
    /// <summary>
    /// Writes a .gepbook: the length of the encrypted book id (4 bytes), the encrypted book id,
    /// then the book folder as a zip locked with GetBookZipPassword(bookId). BookIEMng.Import reads it.
    /// </summary>
    public static class BookZipHelper
    {
        public static string BookFolder { get; set; }
        public static string BookId { get; set; }
        /// <summary>The exporting user, kept as the zip's comment.</summary>
        public static string Username { get; set; }

        public static void ZipFileDirectory(string zipOutput)
        {
            byte[] header = Encoding.UTF8.GetBytes(Encryption.EncodeAES(BookId, SecurContext.GetAccAesKey(), SecurContext.GetAccAesIV()));
            using (FileStream fs = File.Create(zipOutput))
            {
                fs.Write(BitConverter.GetBytes(header.Length), 0, 4);
                fs.Write(header, 0, header.Length);
                using (ZipOutputStream zip = new ZipOutputStream(fs))
                {
                    zip.IsStreamOwner = false;
                    zip.Password = GetBookZipPassword(BookId);
                    zip.SetComment(Username ?? "");
                    string root = Path.GetFullPath(BookFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        ZipEntry entry = new ZipEntry(ZipEntry.CleanName(file.Substring(root.Length)));
                        entry.DateTime = File.GetLastWriteTime(file);
                        zip.PutNextEntry(entry);
                        using (FileStream input = File.OpenRead(file))
                        {
                            input.CopyTo(zip);
                        }
                        zip.CloseEntry();
                    }
                    zip.Finish();
                }
            }
        }

        /// <summary>
        /// The zip password of a book: SHA-256 (hex) of the book id and the PDF key of SecurContext.
        /// </summary>
        public static string GetBookZipPassword(string bookId)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(bookId + SecurContext.GetPdfKey()));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}
