using System.Text.RegularExpressions;

namespace Dallerel.Common
{
    public static class Matcher
    {
        /// <summary>The text between the first two markers, or "" when there is no pair.</summary>
        public static string Find(string text, string marker)
        {
            var escaped = Regex.Escape(marker);
            return Regex.Match(text, escaped + "(.*?)" + escaped, RegexOptions.Singleline).Groups[1].Value;
        }
    }
}
