/*
 * Extension methods that convert between strings and byte arrays with UTF-8; the overload called
 * on a string decodes only its byte-array argument.
 */
using System.Text;

namespace Cutie
{
    public static class CutieExtension
    {
        public static string GetString(this string str, byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }
        public static byte[] GetBytes(this string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }
        public static string GetString(this byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
