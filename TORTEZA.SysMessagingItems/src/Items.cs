using System;
using System.Collections.Generic;

namespace TORTEZA.SysMessagingItems
{
    #region GenericMessageItem
    /// <summary>
    /// What every item kind holds. The writers read these by property name, so they stay
    /// properties.
    /// </summary>
    public class GenericMessageItem
    {
        public string Subject { get; set; }
        public string SenderEmailAddress { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public string MD5 { get; set; }
        public string SHA1 { get; set; }
        public List<Attachment> Attachments { get; set; }

        /// <summary>
        /// Releases the attachments' data once the item has been handed on.
        /// </summary>
        public void Dispose()
        {
            if (Attachments != null)
            {
                foreach (Attachment objAttachment in Attachments)
                    objAttachment.Dispose();
                Attachments = null;
            }
        }
    }
    #endregion

    #region Mail
    public class Mail : GenericMessageItem
    {
        public MailID m_objMailID;
        public string m_strEMLFilePath;
        public string m_strFolderPath;
        public IPMClassType m_objIPMClassType;

        public string SenderName { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public DateTime SentOn { get; set; }
        /// <summary>
        /// 0 low, 1 normal, 2 high.
        /// </summary>
        public int Importance { get; set; }
    }
    #endregion

    #region Other items
    public class AppointmentItem : GenericMessageItem
    {
        public AppointmentID Appointment_ID { get; set; }
        public int Importance { get; set; }
    }

    public class ContactItem : GenericMessageItem
    {
        public ContactID Contact_ID { get; set; }
    }

    public class JournalItem : GenericMessageItem
    {
        public JournalID Journal_ID { get; set; }
    }

    public class NoteItem : GenericMessageItem
    {
        public NoteID Note_ID { get; set; }
    }

    public class TaskItem : GenericMessageItem
    {
        public TaskID Task_ID { get; set; }
        public int Priority { get; set; }
    }

    public class DistListItem : GenericMessageItem
    {
    }
    #endregion

    #region Attachment
    public class Attachment
    {
        /// <summary>
        /// Identifies the attachment within its item, so a reader can hand it out again.
        /// </summary>
        public AttachmentID Attachment_ID { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public byte[] AsArray { get; set; }
        public bool IsEmbeded { get; set; }
        /// <summary>
        /// The attached item itself when IsEmbeded is set, e.g. a forwarded Mail.
        /// </summary>
        public GenericMessageItem EmbeddedMessage { get; set; }

        public void Dispose()
        {
            AsArray = null;
            if (EmbeddedMessage != null)
                EmbeddedMessage.Dispose();
            EmbeddedMessage = null;
        }
    }
    #endregion
}
