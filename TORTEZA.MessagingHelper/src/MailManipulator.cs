/*
 * Moves mail content between .eml files and Mail items using MimeKit, and writes .msg files
 * through MsgKit. MailHeaderPropertiesMapping parses an .eml into m_objMail and numbers its
 * attachments by their zero-based position in MimeMessage.Attachments. GetAttachment(string, ...)
 * parses the file again and takes the attachment at the position held in the AttachmentID, so an
 * id only means something for the file it came from. The two convert methods rebuild a message
 * from a Mail's fields and read the recipient text back through ParseAddresses. The public methods
 * log any exception and return false or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Maps a mail between its RFC 822 (.eml) form and the Mail item, through MimeKit.
    /// </summary>
    public class MailManipulator
    {
        #region Declarations
        private const string CLASS_NAME = "TORTEZA.MessagingHelper.MailManipulator";
        private static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger(CLASS_NAME);

        /// <summary>
        /// The mail MailHeaderPropertiesMapping fills; the caller sets its id first.
        /// </summary>
        public Mail m_objMail;
        #endregion

        #region Public Methods
        /// <summary>
        /// Fills m_objMail from the .eml: sender, recipients, subject, date, importance, bodies and
        /// attachments, each attachment with an id of its position in the mail and the mail's id.
        /// </summary>
        public bool MailHeaderPropertiesMapping(string p_strEmlFilePath, string p_strSourcePath, string p_strDestFolderPath, AttachFilterOptions p_objAttachFilter)
        {
            try
            {
                MimeMessage objMessage = MimeMessage.Load(p_strEmlFilePath);
                // An existing m_objMail is filled in place and keeps the id the caller set. A new
                // Mail has no id, so its attachments get a null item id.
                if (m_objMail == null)
                    m_objMail = new Mail();
                // A message with no From mailbox gets an empty sender name and address.
                MailboxAddress objFrom = objMessage.From.Mailboxes.FirstOrDefault();
                m_objMail.SenderName = objFrom == null ? string.Empty : objFrom.Name;
                m_objMail.SenderEmailAddress = objFrom == null ? string.Empty : objFrom.Address;
                // The lists are kept as header text, which ParseAddresses reads back when the mail
                // is converted to .eml or .msg. An empty list gives an empty string.
                m_objMail.To = objMessage.To.ToString();
                m_objMail.CC = objMessage.Cc.ToString();
                m_objMail.BCC = objMessage.Bcc.ToString();
                m_objMail.Subject = objMessage.Subject ?? string.Empty;
                m_objMail.SentOn = objMessage.Date.LocalDateTime;
                // This stores the number of MimeKit's MessageImportance. convertEmailItemToEml
                // casts it back, and convertEmailItemToMsg casts the same number to MsgKit's enum.
                m_objMail.Importance = (int)objMessage.Importance;
                m_objMail.Body = objMessage.TextBody;
                m_objMail.HTMLBody = objMessage.HtmlBody;
                // A new list replaces any earlier attachments. The counter starts at 0 in
                // MimeKit's attachment order, so the third attachment gets id "2", the value
                // GetAttachment(string, ...) parses to find it again.
                m_objMail.Attachments = new List<Attachment>();
                int iIndex = 0;
                foreach (MimeEntity objEntity in objMessage.Attachments)
                    m_objMail.Attachments.Add(GetAttachment(objEntity, iIndex++, m_objMail.m_objMailID));
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "MailHeaderPropertiesMapping", ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the attachment that p_objAttachmentID names out of the .eml; null when it has none.
        /// </summary>
        public Attachment GetAttachment(string p_strEmlFilePath, AttachmentID p_objAttachmentID, string p_strSourcePath, string p_strDestFolderPath)
        {
            try
            {
                // A non-numeric id makes int.Parse throw, which is logged and gives null. An index
                // outside the list makes ElementAtOrDefault return null, which also gives null but
                // is not logged.
                int iIndex = int.Parse(p_objAttachmentID.m_strAttachmentID);
                MimeEntity objEntity = MimeMessage.Load(p_strEmlFilePath).Attachments.ElementAtOrDefault(iIndex);
                // The id's own item id is passed on, so the result carries the same AttachmentID
                // values.
                return objEntity == null ? null : GetAttachment(objEntity, iIndex, p_objAttachmentID.m_objItemID);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetAttachment", ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the mail as an .eml file at p_strEmlFilePath.
        /// </summary>
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strEmlFilePath, string p_strDestFolderPath)
        {
            try
            {
                MimeMessage objMessage = new MimeMessage();
                objMessage.From.Add(new MailboxAddress(p_objMail.SenderName ?? string.Empty, p_objMail.SenderEmailAddress ?? string.Empty));
                // Recipient text that cannot be parsed adds no recipients.
                objMessage.To.AddRange(ParseAddresses(p_objMail.To));
                objMessage.Cc.AddRange(ParseAddresses(p_objMail.CC));
                objMessage.Bcc.AddRange(ParseAddresses(p_objMail.BCC));
                objMessage.Subject = p_objMail.Subject ?? string.Empty;
                // DateTime.MinValue is treated as no sent time, and the Date header is then left
                // to MimeKit.
                if (p_objMail.SentOn != DateTime.MinValue)
                    objMessage.Date = p_objMail.SentOn;
                objMessage.Importance = (MessageImportance)p_objMail.Importance;
                BodyBuilder objBody = new BodyBuilder();
                objBody.TextBody = p_objMail.Body;
                objBody.HtmlBody = p_objMail.HTMLBody;
                if (p_objMail.Attachments != null)
                {
                    // Attachments with no bytes are skipped. Because + binds tighter than ??, a
                    // missing name becomes "attachment" plus the extension, so a null name with
                    // ".pdf" gives "attachment.pdf".
                    foreach (Attachment objAttachment in p_objMail.Attachments.Where(a => a.AsArray != null))
                        objBody.Attachments.Add(objAttachment.FileName ?? "attachment" + objAttachment.Extension, objAttachment.AsArray);
                }
                objMessage.Body = objBody.ToMessageBody();
                objMessage.WriteTo(p_strEmlFilePath);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "convertEmailItemToEml", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the mail as an Outlook .msg file at p_strMsgFilePath.
        /// </summary>
        public bool convertEmailItemToMsg(ref Mail p_objMail, string p_strMsgFilePath, string p_strDestFolderPath)
        {
            try
            {
                // MsgKit's Sender takes the address first, unlike MailboxAddress. The using block
                // disposes the email after Save.
                using (MsgKit.Email objEmail = new MsgKit.Email(new MsgKit.Sender(p_objMail.SenderEmailAddress ?? string.Empty, p_objMail.SenderName ?? string.Empty), p_objMail.Subject ?? string.Empty))
                {
                    foreach (MailboxAddress objAddress in ParseAddresses(p_objMail.To).Mailboxes)
                        objEmail.Recipients.AddTo(objAddress.Address, objAddress.Name);
                    foreach (MailboxAddress objAddress in ParseAddresses(p_objMail.CC).Mailboxes)
                        objEmail.Recipients.AddCc(objAddress.Address, objAddress.Name);
                    foreach (MailboxAddress objAddress in ParseAddresses(p_objMail.BCC).Mailboxes)
                        objEmail.Recipients.AddBcc(objAddress.Address, objAddress.Name);
                    // The sent time goes to MsgKit as UTC, and only when it is set.
                    if (p_objMail.SentOn != DateTime.MinValue)
                        objEmail.SentOn = p_objMail.SentOn.ToUniversalTime();
                    objEmail.Importance = (MsgKit.Enums.MessageImportance)p_objMail.Importance;
                    objEmail.BodyText = p_objMail.Body;
                    objEmail.BodyHtml = p_objMail.HTMLBody;
                    if (p_objMail.Attachments != null)
                    {
                        foreach (Attachment objAttachment in p_objMail.Attachments.Where(a => a.AsArray != null))
                            objEmail.Attachments.Add(new MemoryStream(objAttachment.AsArray), objAttachment.FileName ?? "attachment" + objAttachment.Extension);
                    }
                    objEmail.Save(p_strMsgFilePath);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "convertEmailItemToMsg", ex);
                return false;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// An attachment with its bytes; an attached message is handed on as its .eml bytes.
        /// </summary>
        private static Attachment GetAttachment(MimeEntity p_objEntity, int p_iIndex, GenericItemID p_objItemID)
        {
            // The id is the attachment's position as text, together with the mail's item id.
            Attachment objAttachment = new Attachment();
            objAttachment.Attachment_ID = new AttachmentID { m_strAttachmentID = p_iIndex.ToString(), m_objItemID = p_objItemID };
            using (MemoryStream objStream = new MemoryStream())
            {
                // An attached message is named from its Content-Disposition file name, else its
                // subject, else "message". It is stored as the bytes of the whole message.
                if (p_objEntity is MessagePart objMessagePart)
                {
                    objAttachment.FileName = p_objEntity.ContentDisposition?.FileName ?? objMessagePart.Message.Subject ?? "message";
                    objMessagePart.Message.WriteTo(objStream);
                }
                else
                {
                    MimePart objPart = (MimePart)p_objEntity;
                    objAttachment.FileName = objPart.FileName ?? "attachment";
                    // DecodeTo removes the transfer encoding, such as base64, so AsArray holds the
                    // file's own bytes.
                    objPart.Content.DecodeTo(objStream);
                }
                objAttachment.AsArray = objStream.ToArray();
            }
            objAttachment.Extension = Path.GetExtension(objAttachment.FileName);
            // An attached message always ends in .eml. The subject "Report" gives "Report.eml".
            // "Re: v1.2" has the extension ".2", so it becomes "Re: v1.2.eml".
            if (p_objEntity is MessagePart && objAttachment.Extension != ".eml")
            {
                objAttachment.FileName += ".eml";
                objAttachment.Extension = ".eml";
            }
            return objAttachment;
        }

        /// <summary>
        /// The addresses of a To, Cc or Bcc text; none when it is empty or cannot be read.
        /// </summary>
        private static InternetAddressList ParseAddresses(string p_strAddresses)
        {
            // Null, empty or unparsable text gives an empty list, never null.
            InternetAddressList objParsed;
            return !string.IsNullOrEmpty(p_strAddresses) && InternetAddressList.TryParse(p_strAddresses, out objParsed) ? objParsed : new InternetAddressList();
        }
        #endregion
    }
}
