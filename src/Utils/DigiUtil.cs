/*
 * Two helpers: a date converted to Unix-epoch milliseconds, and the path of a book's PDF under the
 * download folder.
 */
using DigiBook.Bussiness;
using System;
using System.IO;

namespace DigiBook.Utils
{
    public static class DigiUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static long ConvertDateTimeToInt(DateTime time)
        {
            // ToUniversalTime treats an Unspecified date as local time, and the cast drops
            // fractional milliseconds. For example, 1970-01-01 00:00:01 UTC gives 1000.
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// The book's file: {download folder}/{bookId}/{bookId}.pdf.
        /// </summary>
        public static string GetBookPDFullName(string bookId)
        {
            // For example, bookId "b1" gives {BookDownloadDir}\b1\b1.pdf.
            return Path.Combine(DigiContext.BookDownloadDir, bookId, bookId + ".pdf");
        }
    }
}
