using System.Text.RegularExpressions;

namespace Dallerel.Common
{
    public static class StringExtensions
    {
        /// <summary>The text with every marker…marker span, markers included, removed.</summary>
        public static string RemoverIdentiferContent(this string text, string marker)
        {
            var escaped = Regex.Escape(marker);
            return Regex.Replace(text, escaped + ".*?" + escaped, "", RegexOptions.Singleline);
        }
    }
}
