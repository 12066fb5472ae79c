using System;
using System.Linq;
using System.Reflection;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Writer
{
    #region Delegates
    public delegate void ExportDriveFull();
    public delegate void ExportFailure(ItemInfo p_Info);
    public delegate void ExportSuccess(ItemInfo p_Info);
    public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);
    #endregion

    /// <summary>
    /// An export plug-in: AddFolder makes a source folder's place under the export root,
    /// AddItem writes one item and reports it through OnExportSuccess or OnExportFailure.
    /// </summary>
    public interface IWriter
    {
        #region Events
        event ExportDriveFull OnExportDriveFull;
        event ExportFailure OnExportFailure;
        event ExportSuccess OnExportSuccess;
        event ExportFileNameChanged onExportFileNameChanged;
        #endregion

        #region Methods
        bool AddFolder(Folder p_objFolder);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        Guid GetWriterID();
        void RaiseOnExportDriveFull();
        void RaiseOnExportFailure(ItemInfo p_Info);
        void RaiseOnExportSuccess(ItemInfo p_Info);
        void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo);
        void Release();
        #endregion

        /// <summary>
        /// Set by the host to let a save go on after the drive was reported full.
        /// </summary>
        bool DiskFullContinue { get; set; }
    }

    /// <summary>
    /// Each writer plug-in holds one subclass; the host finds it in the plug-in's assembly and
    /// creates the writer through it.
    /// </summary>
    public abstract class IWriterFactory
    {
        public abstract IWriter CreateInstance(SysWriterCommon.CreateWriterParams p_objCreateParam);

        /// <summary>
        /// The factory of the writer plug-in at p_strAssemblyPath: its class that derives from
        /// IWriterFactory, found as SearchFactory finds an ISearch plug-in. Null when it has none.
        /// </summary>
        public static IWriterFactory GetFactory(string p_strAssemblyPath)
        {
            Assembly objAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.Location == p_strAssemblyPath)
                ?? Assembly.LoadFrom(p_strAssemblyPath);
            Type objType = objAssembly.GetTypes().FirstOrDefault(t => t.BaseType != null && t.BaseType.Name == "IWriterFactory");
            return objType == null ? null : (IWriterFactory)Activator.CreateInstance(objType);
        }
    }
}
