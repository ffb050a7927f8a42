/*
 * Small helpers of the detail pass: random pauses, text cutting, and safe queries on the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public class RandomGenerator
    {
        private static readonly Random random = new Random();

        /// <summary>Both bounds can be drawn.</summary>
        public int RandomNumber(int min, int max)
        {
            return random.Next(min, max + 1);
        }
    }

    public static class StringHelper
    {
        /// <summary>The text between the first start and the end that follows it; "" when either is missing.</summary>
        public static string GetBetween(string text, string start, string end)
        {
            var from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0)
            {
                return "";
            }
            from += start.Length;
            var to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : text.Substring(from, to - from);
        }
    }

    public static class Extensions
    {
        public static string[] Split(this string text, string separator, StringSplitOptions options)
        {
            return text.Split(new[] { separator }, options);
        }
    }

    public static class WebView2Helper
    {
        /// <summary>Null when nothing matches or the query fails.</summary>
        public static async Task<DomElement> FindElementSafe(DevToolsContext context, string selector, bool isXPath)
        {
            try
            {
                return isXPath ? (await context.XPathAsync(selector)).FirstOrDefault() : await context.QuerySelectorAsync(selector);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<string> GetText(DomElement element, string fallback)
        {
            try
            {
                return await element.GetInnerTextAsync() ?? fallback;
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
