using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// Parses a fully quoted local search query and prepares a literal exact-match regex.
    /// </summary>
    public static class ExactQuotedSearch
    {
        /// <summary>
        /// Represents a single exact quoted query and its normalized literal regex.
        /// </summary>
        public sealed class ExactQuery
        {
            internal ExactQuery(string rawQuery, string innerText, Regex matcher)
            {
                RawQuery = rawQuery;
                InnerText = innerText;
                Matcher = matcher;
            }

            public string RawQuery { get; }

            public string InnerText { get; }

            public Regex Matcher { get; }
        }

        /// <summary>
        /// Tries to parse a fully quoted query such as "hello" or 'hello'.
        /// </summary>
        public static bool TryCreate(string rawQuery, out ExactQuery exactQuery)
        {
            exactQuery = null;

            if (string.IsNullOrWhiteSpace(rawQuery))
                return false;

            string trimmedQuery = rawQuery.Trim();
            // A query shorter than two characters cannot hold both an opening and a closing quote.
            if (trimmedQuery.Length < 2)
                return false;

            char firstChar = trimmedQuery[0];
            char lastChar = trimmedQuery[trimmedQuery.Length - 1];
            // Both ends must carry the same quote character, so "abc' is rejected.
            if ((firstChar != '"' && firstChar != '\'') || lastChar != firstChar)
                return false;

            // Whitespace inside the quotes is trimmed, so " hi " becomes hi; "" and " " are
            // rejected.
            string innerText = trimmedQuery.Substring(1, trimmedQuery.Length - 2).Trim();
            if (string.IsNullOrEmpty(innerText))
                return false;

            Regex exactMatcher = BuildExactMatcher(innerText);
            // RawQuery keeps the caller's untrimmed text.
            exactQuery = new ExactQuery(rawQuery, innerText, exactMatcher);
            return true;
        }

        /// <summary>
        /// Converts a stray leading quote like "hello into hello so parser can still recover.
        /// </summary>
        public static string TrimSingleLeadingUnbalancedQuote(string rawQuery)
        {
            if (string.IsNullOrWhiteSpace(rawQuery))
                return rawQuery;

            string trimmedQuery = rawQuery.Trim();
            if (trimmedQuery.Length < 2)
                return rawQuery;

            char firstChar = trimmedQuery[0];
            char lastChar = trimmedQuery[trimmedQuery.Length - 1];
            // Only a leading quote without a matching trailing quote is stripped, e.g. "hello
            // becomes hello; balanced or trailing-only quotes are left alone.
            if ((firstChar == '"' || firstChar == '\'') && lastChar != firstChar)
                return trimmedQuery.Substring(1).TrimStart();

            return rawQuery;
        }

        private static Regex BuildExactMatcher(string innerText)
        {
            string[] tokens = Regex.Split(innerText.Trim(), @"\s+")
                .Where(token => !string.IsNullOrEmpty(token))
                .ToArray();

            // Never-matching pattern; TryCreate only passes non-blank text, so this guards direct
            // calls.
            if (tokens.Length == 0)
                return new Regex("(?!.)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            string phrasePattern;
            if (tokens.Length == 1)
            {
                phrasePattern = Regex.Escape(tokens[0]);
            }
            else
            {
                // Words may be separated by any whitespace run or literal &nbsp; entities, e.g. "a
                // b" matches a&nbsp;b. Each token is escaped so regex characters match literally.
                phrasePattern = string.Join(@"(?:\s|&nbsp;)+", tokens.Select(Regex.Escape));
            }

            char firstChar = tokens[0][0];
            char lastChar = tokens[tokens.Length - 1][tokens[tokens.Length - 1].Length - 1];

            // Word boundaries are added only beside word characters, so "cat" does not match
            // inside "catalog" but a query ending in "." still matches before text.
            string leftBoundary = (char.IsLetterOrDigit(firstChar) || firstChar == '_') ? @"(?<!\w)" : string.Empty;
            string rightBoundary = (char.IsLetterOrDigit(lastChar) || lastChar == '_') ? @"(?!\w)" : string.Empty;

            string exactPattern = leftBoundary + phrasePattern + rightBoundary;
            return new Regex(exactPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
