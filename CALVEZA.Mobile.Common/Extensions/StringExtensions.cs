/*
 * Cuts a string to at most maxLength characters: Truncate("abcdef", 3) gives "abc", and null or
 * empty comes back as is.
 */
namespace CALVEZA.Mobile.Common.Extensions
{
    public static class StringExtensions
    {
        public static string Truncate(this string value, int maxLength)
        {
            return string.IsNullOrEmpty(value) || value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
