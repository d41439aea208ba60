/*
 * Converts a DateTime to milliseconds since the Unix epoch, rounded to the nearest millisecond.
 * The subtraction ignores Kind, so the input's clock is taken as given.
 */
using System;

namespace DigiBook.LANTEVAN.Utils
{
    static class DateTimeUtil
    {
        public static long GetCurrentTimestamp()
        {
            return TimeStamp(DateTime.UtcNow);
        }

        /// <summary>
        /// 距1970-01-01的毫秒数
        /// </summary>
        public static long TimeStamp(this DateTime dateTime)
        {
            return Convert.ToInt64((dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
        }
    }
}
