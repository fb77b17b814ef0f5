using System;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    #region class Utils - contains usefull methods
    /// <summary>
    /// Utility function to simplify repetitive code.
    /// </summary>
    internal sealed class Utils
    {
        #region Member variables
        // Used to generate random strings
        private static Random _Random = new Random(Environment.TickCount);
        // Defines valid characters in output strings.
        private static string _CharacterMap = "abcdefghijklmnopqrstuvwxyz";
        // Defines Unix epoch starting point.
        private static DateTime _EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Defines cached item URL hash suffix.
        /// </summary>
        internal static string CacheFileSuffix = ".CacheItem.xml";
        /// <summary>
        /// Defines cached item file name prefix.
        /// </summary>
        internal static string CacheFilePrefix = ".ObjCache";
        #endregion

        #region Utility methods
        /// <summary>
        /// Encodes a string to be consumed by a URL with Uri escaping.
        /// </summary>
        /// <param name="s">String to be escaped.</param>
        /// <returns>Uri escaped string.</returns>
        internal static string UrlEncode(string s)
        {
            if (s == null) return null;
            string result = HttpUtility.UrlEncode(s);
            // '+' from HttpUtility.UrlEncode (an encoded space) becomes "%20". The next two
            // replacements then find no '+' to change.
            result = result.Replace("+", "%20");
            result = result.Replace("+", "-");
            result = result.Replace("+", ".");
            return result;
        }
        /// <summary>
        /// Creates MD5 hash for the specified string.
        /// </summary>
        /// <param name="url">URL string to convert to MD5.</param>
        /// <returns>String that contains converted MD5 hash.</returns>
        internal static string GetUrlHash(string url)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider MD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Hashing UTF-8 bytes keeps the key stable for the same URL. A null url makes GetBytes
            // throw.
            byte[] data = Encoding.UTF8.GetBytes(url);
            byte[] result = MD5.ComputeHash(data, 0, data.Length);
            return BitConverter.ToString(result).Replace("-", string.Empty).ToLower();
        }
        /// <summary>
        /// Converts string to integer.
        /// </summary>
        /// <param name="s">String to convert to integer.</param>
        /// <returns>Integer value if convertable to integer otherwise 0.</returns>
        internal static int StrToInt(string s)
        {
            // Unparseable, empty or null input returns 0, the same as "0".
            int result = 0;
            int.TryParse(s, out result);
            return result;
        }
        /// <summary>
        /// Generates random data string.
        /// </summary>
        /// <param name="size">Desired length.</param>
        /// <returns>Random string.</returns>
        internal static string GenerateUniqueString(int size)
        {
            char[] chars = new char[size];
            // Serializes access to the shared Random instance, which is not safe for concurrent
            // use.
            lock (_Random)
            {
                for (int i = 0; i < size; ++i)
                {
                    // Draws uniformly from 26 letters. For example, a size of 16 gives one of
                    // 26^16 strings.
                    char c = _CharacterMap[_Random.Next(_CharacterMap.Length)];
                    chars[i] = c;
                }
            }
            return new string(chars);
        }
        /// <summary>
        /// Converts DateTime to string.
        /// </summary>
        /// <param name="date">DateTime to convert to string.</param>
        /// <returns>Formatted date string.</returns>
        internal static string DateTimeToString(DateTime date)
        {
            // The sortable standard format is used with the invariant culture, so the output
            // does not depend on the current culture.
            return date.ToString("s", System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion
    }
    #endregion
}
