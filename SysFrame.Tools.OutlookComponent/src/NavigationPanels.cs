using System.Windows.Forms;
using SysFramework.Tools.SysMVPCommon;

namespace SysFrame.Tools.OutlookComponent
{
    /// <summary>
    /// A panel of the navigation pane: a tree of the store's folders of its kind. The pane is built from
    /// the classes that carry a NavigationInfoAttribute whose ParentContainer is the navigation pane.
    /// </summary>
    public abstract class NavigationPanel : UserControl
    {
        internal readonly TreeView m_tvFolders = new TreeView();

        protected NavigationPanel()
        {
            m_tvFolders.Dock = DockStyle.Fill;
            m_tvFolders.HideSelection = false;
            Controls.Add(m_tvFolders);
        }
    }

    [NavigationInfo(OutlookStyleUIView.FOLDER_LIST, OutlookStyleUIView.NAVIGATION_PANE)]
    public class FolderListPanel : NavigationPanel { }

    [NavigationInfo(OutlookStyleUIView.CALENDAR, OutlookStyleUIView.NAVIGATION_PANE)]
    public class CalendarPanel : NavigationPanel { }

    [NavigationInfo(OutlookStyleUIView.CONTACTS, OutlookStyleUIView.NAVIGATION_PANE)]
    public class ContactsPanel : NavigationPanel { }

    [NavigationInfo(OutlookStyleUIView.JOURNAL, OutlookStyleUIView.NAVIGATION_PANE)]
    public class JournalPanel : NavigationPanel { }

    [NavigationInfo(OutlookStyleUIView.NOTES, OutlookStyleUIView.NAVIGATION_PANE)]
    public class NotesPanel : NavigationPanel { }
}
