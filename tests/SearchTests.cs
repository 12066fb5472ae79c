/*
 * Checks how a raw query becomes an exact-phrase matcher and how the searcher factory handles an
 * empty assembly path. A query wholly inside double quotes yields its inner text and a matcher for
 * its words in order, and any other shape is refused with a null query.
 */
using PrinoVex.ISearch;
using Xunit;

namespace EDB_Recovery.Tests
{
    public class ExactQuotedSearchTests
    {
        [Fact]
        public void FullyQuotedQueryMatchesThePhraseAcrossWhitespaceAndNbsp()
        {
            Assert.True(ExactQuotedSearch.TryCreate("  \"quarterly report\" ", out var query));
            Assert.Equal("quarterly report", query.InnerText);
            // Case is ignored and the gap between the words may be any run of whitespace, newline
            // included, but the last word must end where the phrase ends.
            Assert.Matches(query.Matcher, "the Quarterly \n report is due");
            Assert.Matches(query.Matcher, "quarterly&nbsp;report");
            Assert.DoesNotMatch(query.Matcher, "quarterly reports");
            Assert.DoesNotMatch(query.Matcher, "report quarterly");
        }

        [Theory]
        [InlineData("\"unbalanced")]
        [InlineData("\"abc'")]
        [InlineData("\"  \"")]
        [InlineData("plain words")]
        public void QueriesThatAreNotFullyQuotedAreRefused(string raw)
        {
            Assert.False(ExactQuotedSearch.TryCreate(raw, out var query));
            Assert.Null(query);
        }

        [Fact]
        public void OnlyAStrayLeadingQuoteIsTrimmed()
        {
            Assert.Equal("hello world", ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote(" \" hello world"));
            Assert.Equal("\"hello\"", ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote("\"hello\""));
            Assert.Equal("hello\"", ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote("hello\""));
        }

        [Fact]
        public void GetSearcherWithoutAssemblyPathAnswersNull()
        {
            Assert.Null(new SearchFactory().GetSearcher("", "index"));
        }
    }
}
