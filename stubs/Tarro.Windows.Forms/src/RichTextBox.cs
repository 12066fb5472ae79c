// Stand-in for the outside Tarro.Windows.Forms library, which cannot be had from NuGet: only the members
// that the mail preview (SelriVel.UI.MailPreview) calls, done on System.Windows.Forms.RichTextBox. Mono's RichTextBox keeps no
// back colour for a range of text, so this box keeps the ranges itself and paints them over its text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Tarro.Windows.Forms
{
    /// <summary>
    /// One coloured range of a RichTextBox's text.
    /// </summary>
    public class SelectionIndex
    {
        public int Start;
        public int Length;
        public Color Color;

        public SelectionIndex(int p_iStart, int p_iLength, Color p_objColor)
        {
            Start = p_iStart;
            Length = p_iLength;
            Color = p_objColor;
        }
    }

    public class RichTextBox : System.Windows.Forms.RichTextBox
    {
        #region variables
        private const int WM_PAINT = 0x000F;
        /// <summary>
        /// Back colours given to ranges of the text, in the order they were given; a later range wins
        /// where two overlap. A new text starts with none.
        /// </summary>
        private readonly List<SelectionIndex> m_lstBackColors = new List<SelectionIndex>();
        #endregion

        #region properties
        /// <summary>
        /// The back colour of the selection's first character; setting it colours the selected text.
        /// </summary>
        public new Color SelectionBackColor
        {
            get
            {
                SelectionIndex objRange = FindBackColor(SelectionStart);
                return objRange == null ? BackColor : objRange.Color;
            }
            set
            {
                base.SelectionBackColor = value;
                if (SelectionLength > 0)
                {
                    m_lstBackColors.Add(new SelectionIndex(SelectionStart, SelectionLength, value));
                    Invalidate();
                }
            }
        }
        #endregion

        #region methods
        public void ScrollToStart()
        {
            Select(0, 0);
            ScrollToCaret();
        }

        /// <summary>
        /// Finds every occurrence of p_strText in the text and adds its range, with p_objColor, to
        /// p_lstRanges. Unless p_bCollectOnly, the ranges found are painted at once as well.
        /// </summary>
        public void Highlight(string p_strText, Color p_objColor, bool p_bMatchCase, bool p_bWholeWord, ref List<SelectionIndex> p_lstRanges, bool p_bCollectOnly)
        {
            if (string.IsNullOrEmpty(p_strText))
                return;
            if (p_lstRanges == null)
                p_lstRanges = new List<SelectionIndex>();
            List<SelectionIndex> lstFound = new List<SelectionIndex>();
            string strText = Text;
            StringComparison objComparison = p_bMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int iIndex = strText.IndexOf(p_strText, 0, objComparison);
            while (iIndex >= 0)
            {
                int iEnd = iIndex + p_strText.Length;
                if (!p_bWholeWord || ((iIndex == 0 || !char.IsLetterOrDigit(strText[iIndex - 1]))
                    && (iEnd == strText.Length || !char.IsLetterOrDigit(strText[iEnd]))))
                    lstFound.Add(new SelectionIndex(iIndex, p_strText.Length, p_objColor));
                iIndex = strText.IndexOf(p_strText, iIndex + 1, objComparison);
            }
            p_lstRanges.AddRange(lstFound);
            if (!p_bCollectOnly)
                Highlight(lstFound);
        }

        /// <summary>
        /// Paints the back colour of each range, then leaves nothing selected.
        /// </summary>
        public void Highlight(List<SelectionIndex> p_lstRanges)
        {
            if (p_lstRanges == null)
                return;
            foreach (SelectionIndex objRange in p_lstRanges)
            {
                Select(objRange.Start, objRange.Length);
                SelectionBackColor = objRange.Color;
            }
            DeselectAll();
        }

        /// <summary>
        /// Gives the whole text (p_bAllText) or only the selection the box's own back colour.
        /// </summary>
        public void ClearBackColor(bool p_bAllText)
        {
            if (p_bAllText)
            {
                SelectAll();
                base.SelectionBackColor = BackColor;
                DeselectAll();
                m_lstBackColors.Clear();
                Invalidate();
            }
            else
                SelectionBackColor = BackColor;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            m_lstBackColors.Clear();
            base.OnTextChanged(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && m_lstBackColors.Count > 0)
                PaintBackColors();
        }

        private SelectionIndex FindBackColor(int p_iIndex)
        {
            return m_lstBackColors.FindLast(objRange => objRange.Start <= p_iIndex && p_iIndex < objRange.Start + objRange.Length);
        }

        /// <summary>
        /// Lays each coloured character's back colour, half transparent, over the painted text.
        /// </summary>
        private void PaintBackColors()
        {
            using (Graphics objGraphics = CreateGraphics())
            {
                string strText = Text;
                foreach (SelectionIndex objRange in m_lstBackColors)
                {
                    if (objRange.Color.ToArgb() == BackColor.ToArgb())
                        continue;
                    using (Brush objBrush = new SolidBrush(Color.FromArgb(128, objRange.Color)))
                    {
                        for (int i = objRange.Start; i < objRange.Start + objRange.Length && i < strText.Length; i++)
                        {
                            if (FindBackColor(i) != objRange || strText[i] == '\n')
                                continue;
                            Point objStart = GetPositionFromCharIndex(i);
                            Point objNext = GetPositionFromCharIndex(i + 1);
                            int iWidth = objNext.Y == objStart.Y && objNext.X > objStart.X ? objNext.X - objStart.X
                                : TextRenderer.MeasureText(objGraphics, strText[i].ToString(), Font, Size.Empty, TextFormatFlags.NoPadding).Width;
                            objGraphics.FillRectangle(objBrush, objStart.X, objStart.Y, iWidth, Font.Height);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
