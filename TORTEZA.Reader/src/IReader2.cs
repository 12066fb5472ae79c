/*
 * Extends reading to calendar, contact, journal, note, task and distribution-list items. Each kind
 * has its event, a single get that returns the item and a list get that returns a uint. Every
 * method takes GetParams, whose mode, attachment and object filters and IsLoaded flag shape the
 * read. Every id type here derives from GenericItemID, so GetUniqueID is available for each kind.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader.Reader2
{
    #region Delegates
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void NoteFound(NoteItem p_objNote);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void DistributionListFound(DistListItem p_objDistList);
    #endregion

    /// <summary>
    /// Reading a folder's items with GetParams, for every item kind.
    /// </summary>
    public interface IReader2
    {
        #region Events
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event JournalFound eventJournalFound;
        event NoteFound eventNoteFound;
        event TaskFound eventTaskFound;
        event DistributionListFound eventDistListFound;
        #endregion

        #region Methods
        /// <summary>
        /// This is the GetParams form of IReader.GetFolderItems; the ObjectFilter in GetParams
        /// governs which items a read keeps.
        /// </summary>
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds);
        /// <summary>
        /// Mail reads take GetParams here, unlike IReader.GetMail and GetMailList.
        /// </summary>
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId);
        AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID);
        uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs);
        ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID);
        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);
        uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs);
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);
        uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs);
        TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID);
        uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs);
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID);
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId);
        #endregion
    }
}
