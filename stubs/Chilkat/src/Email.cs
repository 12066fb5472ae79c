// Stand-in for Chilkat's Email class (a commercial library that cannot be had). It holds only the
// members the DBX reader calls to re-read the sender and recipients of an extracted .eml, and
// hands the parsing on to MimeKit.
using System.Linq;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private MimeMessage m_objMessage = new MimeMessage();

        /// <summary>
        /// Reads the message from an .eml file; false when it cannot be read.
        /// </summary>
        public bool LoadEml(string p_strEmlFilePath)
        {
            try
            {
                m_objMessage = MimeMessage.Load(p_strEmlFilePath);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>The decoded From header, e.g. "Name &lt;address&gt;".</summary>
        public string From
        {
            get { return m_objMessage.From.Mailboxes.Select(Format).FirstOrDefault() ?? string.Empty; }
        }

        public string FromName
        {
            get { return m_objMessage.From.Mailboxes.Select(m => m.Name).FirstOrDefault() ?? string.Empty; }
        }

        public string FromAddress
        {
            get { return m_objMessage.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? string.Empty; }
        }

        public int NumTo
        {
            get { return m_objMessage.To.Mailboxes.Count(); }
        }

        public string GetTo(int p_iIndex)
        {
            return Format(m_objMessage.To.Mailboxes.ElementAt(p_iIndex));
        }

        public int NumCC
        {
            get { return m_objMessage.Cc.Mailboxes.Count(); }
        }

        public string GetCC(int p_iIndex)
        {
            return Format(m_objMessage.Cc.Mailboxes.ElementAt(p_iIndex));
        }

        private static string Format(MailboxAddress p_objAddress)
        {
            return string.IsNullOrEmpty(p_objAddress.Name) ? p_objAddress.Address : p_objAddress.Name + " <" + p_objAddress.Address + ">";
        }
    }
}
