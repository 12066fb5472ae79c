using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExportModule;
using SysFramework.Tools;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace SysFrame.Tools.OutlookComponent
{
    /// <summary>
    /// Exporting: the export options choose a writer plug-in, the destination and the date filter, and
    /// the selected folders' mails are written by that writer under the destination in their folder tree.
    /// </summary>
    public partial class OutlookStyleUIView
    {
        #region Constants
        /// <summary>The export types the program has writers for: type, writer assembly in the program's folder.</summary>
        private static readonly string[][] m_arrExportTypes =
        {
            new[] { "JSON", "JSONWriter.dll" },
            new[] { "MBOX", "TORTEZA.MboxWriter.dll" },
            new[] { "vCard", "TORTEZA.VcardWriter.dll" }
        };
        #endregion

        #region Protected Methods
        /// <summary>The export types whose writer is in the program's folder.</summary>
        protected static string[] GetExportTypes()
        {
            return m_arrExportTypes.Where(t => File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, t[1]))).Select(t => t[0]).ToArray();
        }

        /// <summary>
        /// The folder nodes to export: the selected node of the folder list and the folders beneath it, or
        /// every folder when none is selected.
        /// </summary>
        protected List<TreeNode> GetSelectedFolderNodes()
        {
            List<TreeNode> lstNodes = new List<TreeNode>();
            Stack<TreeNode> stkNodes = new Stack<TreeNode>(tvFolderList.SelectedNode != null ? new[] { tvFolderList.SelectedNode } : tvFolderList.Nodes.Cast<TreeNode>().Reverse());
            while (stkNodes.Count > 0)
            {
                TreeNode objNode = stkNodes.Pop();
                if (m_dicNodeFolders.ContainsKey(objNode))
                    lstNodes.Add(objNode);
                foreach (TreeNode objChild in objNode.Nodes.Cast<TreeNode>().Reverse())
                    stkNodes.Push(objChild);
            }
            return lstNodes;
        }

        /// <summary>
        /// Writes the mails of the folder nodes that the date filter of the export options keeps, with the
        /// writer of p_strExportType created through its plug-in's IWriterFactory, under p_strDestinationPath
        /// in the folders' tree. Progress and the writer's reports reach the status bar. Returns the number
        /// of items written, or -1 when the program holds no writer of that type.
        /// </summary>
        protected int ExportFolders(string p_strExportType, string p_strDestinationPath, IEnumerable<TreeNode> p_lstNodes)
        {
            string[] arrType = m_arrExportTypes.FirstOrDefault(t => t[0] == p_strExportType);
            IWriterFactory objFactory = arrType == null ? null : IWriterFactory.GetFactory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, arrType[1]));
            IWriter objWriter = objFactory == null ? null : objFactory.CreateInstance(new CreateWriterParams { p_strPath = p_strDestinationPath });
            if (objWriter == null)
                return -1;
            int iSaved = 0, iFailed = 0, iDone = 0;
            objWriter.DiskFullContinue = true;
            objWriter.OnExportSuccess += objInfo => iSaved++;
            objWriter.OnExportFailure += objInfo =>
            {
                iFailed++;
                m_objLogFile.LogError(CLASS_NAME, "ExportFolders", "Not exported: " + objInfo.Subject);
            };
            objWriter.OnExportDriveFull += () =>
            {
                lblStatus.Text = "The destination drive is full.";
                objWriter.DiskFullContinue = SysUtil.ShowAlert(Text, "The destination drive is full. Free some space on it, then choose OK to go on.", Choice.OK, IconType.Stop) == DialogResult.OK;
            };
            try
            {
                // In demo mode the reader hands on only the mails its limits allow for an export.
                List<KeyValuePair<TreeNode, List<Mail>>> lstFolders = p_lstNodes.Select(n => new KeyValuePair<TreeNode, List<Mail>>(n, GetFolderMails(n, true).Where(IsInDateRange).ToList())).ToList();
                int iTotal = lstFolders.Sum(f => f.Value.Count);
                foreach (KeyValuePair<TreeNode, List<Mail>> objFolder in lstFolders)
                {
                    string[] arrNames = objFolder.Key.FullPath.Split(new[] { tvFolderList.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => string.Concat(s.Split("<>:\"/\\|?*".ToCharArray()))).ToArray();
                    Folder objWriterFolder = new Folder { m_folderPath = string.Join("\\", arrNames), m_strFolderName = objFolder.Key.Text };
                    objWriter.AddFolder(objWriterFolder);
                    foreach (Mail objMail in objFolder.Value)
                    {
                        lblStatus.Text = "Exporting " + ++iDone + " of " + iTotal + ": " + objMail.Subject;
                        lblStatus.Refresh();
                        objWriter.AddItem(objWriterFolder, new TORTEZA.Writer.CreateParams
                        {
                            objGenericMsgItem = objMail,
                            DestinationFolderPath = arrNames.Aggregate(p_strDestinationPath, Path.Combine),
                            DestinationFileNameWithoutExtension = string.IsNullOrEmpty(objMail.Subject) ? "No Subject" : objMail.Subject,
                            ShortFolderPath = p_strDestinationPath,
                            TempStorageFolderPath = Path.GetTempPath()
                        });
                        ShowProgress(iDone * 100 / iTotal);
                    }
                }
                lblStatus.Text = p_strExportType + " export to " + p_strDestinationPath + ": " + iSaved + " of " + iTotal + " items written"
                    + (iFailed > 0 ? ", " + iFailed + " failed" : string.Empty) + (iTotal - iSaved - iFailed > 0 ? ", " + (iTotal - iSaved - iFailed) + " of a kind " + p_strExportType + " does not hold" : string.Empty);
            }
            finally
            {
                objWriter.Release();
            }
            return iSaved;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shows the export options and exports the selected folders as they set.
        /// </summary>
        partial void ExportItems()
        {
            try
            {
                if (!UseNewExportComponent)
                    return;
                List<TreeNode> lstNodes = GetSelectedFolderNodes();
                if (lstNodes.Count == 0)
                {
                    SysUtil.ShowAlert(Text, "Open a store and select the folders to export first.", Choice.OK, IconType.Stop);
                    return;
                }
                using (ExportOptionView objView = new ExportOptionView(GetExportTypes()))
                {
                    if (objView.ShowDialog(this) != DialogResult.OK)
                        return;
                }
                Cursor = Cursors.WaitCursor;
                if (ExportFolders(Settings.GeneralSettings.m_strSelectedExportType, Settings.GeneralSettings.m_strDestinationPath, lstNodes) < 0)
                    SysUtil.ShowAlert(Text, "The " + Settings.GeneralSettings.m_strSelectedExportType + " writer could not be created.", Choice.OK, IconType.Error);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ExportItems", ex);
                lblStatus.Text = "The export stopped: " + ex.Message;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// With the date filter on, a mail is kept when it was sent within one of its ranges.
        /// </summary>
        private static bool IsInDateRange(Mail p_objMail)
        {
            if (!Settings.GeneralSettings.m_bApplyDateFilter)
                return true;
            for (int i = 0; i < Settings.GeneralSettings.FromDateRange.Count && i < Settings.GeneralSettings.ToDateRange.Count; i++)
            {
                if (p_objMail.SentOn >= Settings.GeneralSettings.FromDateRange[i] && p_objMail.SentOn <= Settings.GeneralSettings.ToDateRange[i])
                    return true;
            }
            return false;
        }
        #endregion
    }
}
