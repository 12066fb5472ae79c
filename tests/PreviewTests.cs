using System.Drawing;
using System.Text;
using SelriVel.UI.MailPreview;
using Xunit;

namespace EDB_Recovery.Tests
{
    public class HighlightTokensTests
    {
        /// <summary>
        /// One character a position: Y and G for the two token colours, '.' for none.
        /// </summary>
        /// <summary>
        /// A box whose window exists, as the preview's does once the main window is shown.
        /// </summary>
        private static Tarro.Windows.Forms.RichTextBox NewBox()
        {
            var box = new Tarro.Windows.Forms.RichTextBox();
            box.CreateControl();
            return box;
        }

        /// <summary>
        /// SelectionBackColor answers from the last coloured range that covers the selection start,
        /// so selecting one character gives that character's colour.
        /// </summary>
        private static string BackColorMap(Tarro.Windows.Forms.RichTextBox box)
        {
            StringBuilder map = new StringBuilder();
            for (int i = 0; i < box.TextLength; i++)
            {
                box.Select(i, 1);
                Color color = box.SelectionBackColor;
                map.Append(color == Color.Yellow ? 'Y' : color == Color.LightGreen ? 'G' : '.');
            }
            return map.ToString();
        }

        [Fact]
        public void PlainTextHitsOfEveryTokenAreColouredAndTheTextIsKept()
        {
            var box = NewBox();
            const string body = "Re: (quarterly) report.\nThe Quarterly report is due.";
            var tokens = new[] { new HighlightTokens("QUARTERLY", Color.Yellow), new HighlightTokens("\"is due\"", Color.LightGreen), new HighlightTokens("absent", Color.Yellow) };

            new HighlightTokens().HighLightRichTextBox(ref box, body, tokens, false);

            Assert.Equal(body, box.Text);
            Assert.True(box.Visible);
            // QUARTERLY matches without regard to case at index 5 and at index 28, nine characters
            // each. The quoted token matches is due at index 45 without its quotes. The absent
            // token colours nothing.
            Assert.Equal(".....YYYYYYYYY..............YYYYYYYYY........GGGGGG.", BackColorMap(box));
        }

        [Fact]
        public void RtfHitsAreColouredOnTheReloadedRtf()
        {
            var box = NewBox();
            const string rtf = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}Quarterly {\b report} due.\par}";

            new HighlightTokens().HighLightRichTextBox(ref box, rtf, new[] { new HighlightTokens("report", Color.LightGreen) }, true);

            // The box holds the plain text of the reloaded RTF; StartsWith leaves room for what
            // the closing \par adds.
            Assert.StartsWith("Quarterly report due.", box.Text);
            // report starts at index 10, after Quarterly and a space, and is coloured even though
            // the RTF makes it bold.
            Assert.StartsWith("..........GGGGGG.....", BackColorMap(box));
        }
    }
}
