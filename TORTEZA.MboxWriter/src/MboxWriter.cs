using System;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// What every mbox writer shares: its id, the export events and the drive-full setting.
    /// MboxWriterExecution does the writing.
    /// </summary>
    public abstract class MboxWriter : IWriter
    {
        #region Declarations
        internal static ILog m_objLogger = LogManager.GetLogger("MboxWriter");
        private readonly Guid m_WriterId = Guid.NewGuid();
        #endregion

        #region Events
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;
        #endregion

        #region Methods
        public abstract bool AddFolder(Folder p_objFolder);
        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        public abstract void Release();

        public Guid GetWriterID()
        {
            return m_WriterId;
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }

        /// <summary>
        /// Set by the host to let a save that failed on a full drive be tried once more.
        /// </summary>
        public bool DiskFullContinue { get; set; }
        #endregion
    }
}
