using System;
using System.Globalization;
using System.IO;

namespace CALRENIA
{
    public static class HelperExtensions
    {
        /// <summary>
        /// Reads from the stream's current position to the end. The stream is not disposed.
        /// </summary>
        public static byte[] ReadFully(this Stream input)
        {
            using (var ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        // A time stamp for file names, in the Gregorian calendar whatever the phone's language.
        public static string GetLongString(this DateTime date)
        {
            // Always 17 digits, so these names sort in time order.
            return date.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
        }
    }
}
