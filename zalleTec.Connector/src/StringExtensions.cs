using System.Linq;

namespace zalleTec.Connector
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Substring that never throws on out-of-range values: a negative length counts backwards,
        /// so ("abcdef", 4, -2) gives "cd".
        /// </summary>
        public static string EasySubstring(this string str, int startIndex, int length = int.MaxValue)
        {
            //lazy caclulate negative start index (return Count before the length got modified)
            if (length < 0)
            {
                length = -1 * length;
                startIndex -= length;
            }

            //if given start index is negative, return the needed rest from index 0
            if (startIndex < 0)
            {
                // A negative start shortens the length, so ("abcdef", -2, 4) gives "ab".
                length += startIndex;
                startIndex = 0;
            }


            // A start beyond the end or no remaining length gives an empty string, not an
            // exception; a null str still throws.
            if (startIndex >= str.Length || length <= 0) return "";
            else
            {
                //return strings greater than its len
                if (!(startIndex + length < str.Length))
                    length = int.MaxValue;
                if (length == int.MaxValue)
                    return str.Substring(startIndex);
                else
                    return str.Substring(startIndex, length);
            }
        }


    }
}
