/*
 * Turns a journal message item into a flat JSON object and writes it to disk, then saves the
 * item's attachments into a folder beside it. SaveJournal sets the order: clean the file name,
 * build the JSON text, move over-long paths, write the file, save the attachments. The output is
 * either one .json file per item or one array file per folder that grows by one entry per call.
 * The shared Helper supplies the field list, name cleaning, body conversion and unique file names.
 * Disk-full failures in either write raise eExportDriveFull, and moving a long path into another
 * folder raises eExportFileNameChanged.
 */
using TORTEZA.Writer;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;

namespace JSONWriter
{
	internal class JournalJson
	{
		public delegate void ExportDriveFull();

		public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);

		private string CLASS_NAME;

		private Helper m_objHelper;

		/// <summary>
		/// Raised by GetShortFilePathIfExceedsLongPath with the original path and the folder it was
		/// moved to.
		/// </summary>
		public event ExportFileNameChanged eExportFileNameChanged;

		/// <summary>
		/// Raised through raiseEvent when WriterFiles.IsDiskFull matches a failure while writing
		/// the JSON file or an attachment.
		/// </summary>
		public event ExportDriveFull eExportDriveFull;

		public JournalJson(Helper p_objHelper)
		{
			CLASS_NAME = "JournalJson";
			m_objHelper = null;
			m_objHelper = p_objHelper;
		}

		/// <summary>
		/// Returns only the JSON write's result; the attachment result is not used. If
		/// f_diskFullInfo is false, nothing is written and the result is false. Exceptions,
		/// including the one getJournalFormattedJson rethrows, are logged here and give false, and
		/// SavedFilePath may already hold a built path.
		/// </summary>
		internal bool SaveJournal(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
		{
			bool result = false;
			SavedFilePath = string.Empty;
			FileNameChanged = false;
			string strJournalContent = string.Empty;
			string strFileName = string.Empty;
			try
			{
				strFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
				// Trailing backslashes are trimmed so exactly one separator joins folder and name,
				// e.g. "out\" and "a" give "out\a.json".
				SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + strFileName + ".json";
				strJournalContent = getJournalFormattedJson(p_objParams);
				// May replace the path with a unique name if the file exists, or with a shorter
				// one if it is longer than 242 characters.
				GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
				if (p_objParams.ExportIntoSingleJSON)
				{
					// In single-file mode the path becomes the folder's own name inside the
					// folder, e.g. "X\Inbox" gives "X\Inbox\Inbox.json", replacing any path chosen
					// on the line above.
					SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + Path.GetFileName(p_objParams.DestinationFolderPath.TrimEnd(new char[1] { '\\' })) + ".json";
				}
				result = writeFileToDisk(SavedFilePath, f_diskFullInfo, strJournalContent, p_objParams);
				// Runs whether or not the JSON write succeeded; the attachment folder is named
				// after SavedFilePath without its extension.
				saveAttachmentToDisk(SavedFilePath, p_objParams.objGenericMsgItem, f_diskFullInfo);
			}
			catch (Exception ex)
			{
				Message.m_objLogger.Error(CLASS_NAME + "->SaveJournal :: ", ex);
				Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
			}
			return result;
		}

		/// <summary>
		/// Emits one flat JSON object whose fields follow the order of m_ObjJournalList, skipping
		/// null values. An exception is logged and passed on, so no part of the entry is written.
		/// </summary>
		private string getJournalFormattedJson(CreateParams p_objParams)
		{
			string strMethodName = "getJournalFormattedJson";
			StringBuilder stringBuilder = null;
			string strPropertyName = string.Empty;
			object objValue = null;
			JournalItem journalItem = null;
			PropertyInfo[] arrProperties = null;
			bool blnBodyNotTaken = true;
			string strBody = null;
			try
			{
				// An item that is not a JournalItem becomes null, so GetType throws; the error is
				// logged and rethrown.
				journalItem = p_objParams.objGenericMsgItem as JournalItem;
				arrProperties = journalItem.GetType().GetProperties();
				stringBuilder = new StringBuilder();
				List<string> list = new List<string>();
				foreach (string strListEntry in m_objHelper.m_ObjJournalList)
				{
					strPropertyName = strListEntry;
					try
					{
						// A name with no matching property throws here and leaves objValue null, so no
						// field is written for it.
						objValue = journalItem.GetType().GetProperty(strPropertyName).GetValue(journalItem);
					}
					catch (Exception)
					{
						objValue = null;
					}
					// Only the first of HTMLBody, RTFBody and Body in list order that has a value
					// supplies the body; blnBodyNotTaken blocks the later ones.
					if (strPropertyName == "HTMLBody" && objValue != null && blnBodyNotTaken)
					{
						// The HTML or RTF text is turned into plain text by the helper, using the
						// temp folder and the matching extension.
						strBody = m_objHelper.getHtmlBodyToTxtFormat(objValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension);
						blnBodyNotTaken = false;
					}
					if (strPropertyName == "RTFBody" && objValue != null && blnBodyNotTaken)
					{
						strBody = m_objHelper.getHtmlBodyToTxtFormat(objValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension);
						blnBodyNotTaken = false;
					}
					if (strPropertyName == "Body" && objValue != null && blnBodyNotTaken)
					{
						strBody = objValue.ToString();
						blnBodyNotTaken = false;
					}
					// Attachment names come from the message's own collection, not from objValue,
					// and the field is written only when there is at least one attachment.
					if (strPropertyName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
					{
						addJsonField(list, "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem));
					}
					// All other properties are written as "Name:" keys. The body and attachment
					// names are excluded because they are handled above.
					if (objValue != null && strPropertyName != "HTMLBody" && strPropertyName != "RTFBody" && strPropertyName != "Body" && strPropertyName != "Attachments")
					{
						if (strPropertyName == "SenderEmailAddress")
						{
							addJsonField(list, "From:", objValue.ToString());
						}
						else
						{
							addJsonField(list, strPropertyName + ConcatenateColon(), objValue.ToString());
						}
					}
				}
				// The body is always the last field, wherever it sits in the list.
				if (strBody != null)
				{
					addJsonField(list, "Body" + ConcatenateColon(), m_objHelper.NormalizeBody(strBody));
				}
				stringBuilder.AppendLine("{");
				// Every entry but the last gets a comma. Two fields give "{", "  \"Subject:\":
				// \"Hi\",", "  \"From:\": \"x\"", "}".
				for (int i = 0; i < list.Count; i++)
				{
					string strComma = ((i < list.Count - 1) ? "," : string.Empty);
					stringBuilder.Append("  ").Append(list[i]).Append(strComma)
						.AppendLine();
				}
				stringBuilder.Append("}");
			}
			catch (Exception ex)
			{
				Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex);
				Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
				throw;
			}
			finally
			{
				arrProperties = null;
			}
			return stringBuilder.ToString();
		}

		private string ConcatenateColon()
		{
			return ":";
		}

		/// <summary>
		/// A null value adds no field, so no key appears with an empty value. Both key and value
		/// are escaped and put in double quotes.
		/// </summary>
		private static void addJsonField(List<string> p_fields, string p_name, string p_value)
		{
			if (p_value != null)
			{
				p_fields.Add("\"" + escapeJsonString(p_name) + "\": \"" + escapeJsonString(p_value) + "\"");
			}
		}

		/// <summary>
		/// Returns an empty string for null. For example, a value with a tab and a quote comes out
		/// as \t and \".
		/// </summary>
		private static string escapeJsonString(string p_value)
		{
			if (p_value == null)
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder(p_value.Length + 16);
			foreach (char c in p_value)
			{
				switch (c)
				{
				case '\r':
					stringBuilder.Append("\\r");
					break;
				case '"':
					stringBuilder.Append("\\\"");
					break;
				case '\b':
					stringBuilder.Append("\\b");
					break;
				case '\f':
					stringBuilder.Append("\\f");
					break;
				case '\n':
					stringBuilder.Append("\\n");
					break;
				case '\t':
					stringBuilder.Append("\\t");
					break;
				case '\\':
					stringBuilder.Append("\\\\");
					break;
				default:
					if (c < ' ')
					{
						stringBuilder.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						stringBuilder.Append(c);
					}
					break;
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The loop runs at most once, since every path ends in break; a false p_diskFullInfo skips
		/// it and returns false.
		/// </summary>
		private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strJournalContent, CreateParams p_objParams)
		{
			bool result = false;
			while (p_diskFullInfo)
			{
				try
				{
					if (p_objParams?.ExportIntoSingleJSON == true)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(SavedFilePath));
						// A missing or empty file starts a new array holding only this entry.
						if (!File.Exists(SavedFilePath) || new FileInfo(SavedFilePath).Length == 0L)
						{
							using (FileStream stream = new FileStream(SavedFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
							{
								using (StreamWriter streamWriter = new StreamWriter(stream))
								{
									streamWriter.WriteLine("[");
									streamWriter.WriteLine(p_strJournalContent);
									streamWriter.WriteLine("]");
								}
							}
						}
						else
						{
							using (FileStream fileStream = new FileStream(SavedFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
							{
								// Scans back from the end past whitespace to find the last
								// meaningful byte.
								long lngPosition = fileStream.Length - 1;
								int intLastByte = -1;
								while (!(lngPosition < 0))
								{
									fileStream.Seek(lngPosition, SeekOrigin.Begin);
									intLastByte = fileStream.ReadByte();
									if (intLastByte == -1)
									{
										break;
									}
									if (!char.IsWhiteSpace((char)intLastByte))
									{
										break;
									}
									lngPosition--;
								}
								// 93 is the byte of ']', which means the file already ends with a
								// closed array.
								if (intLastByte == 93)
								{
									// Cutting at the ']' drops it and any whitespace after it. For
									// "[\r\n{..}\r\n]\r\n" the cut keeps "[\r\n{..}\r\n", then
									// ",", the new entry and a new "]" follow.
									fileStream.SetLength(lngPosition);
									fileStream.Seek(lngPosition, SeekOrigin.Begin);
									using (StreamWriter streamWriter = new StreamWriter(fileStream))
									{
										streamWriter.WriteLine(",");
										streamWriter.WriteLine(p_strJournalContent);
										streamWriter.WriteLine("]");
									}
								}
								else
								{
									// A file that does not end in ']' is emptied and rewritten as
									// a new array with only this entry.
									fileStream.SetLength(0L);
									using (StreamWriter streamWriter = new StreamWriter(fileStream))
									{
										streamWriter.WriteLine("[");
										streamWriter.WriteLine(p_strJournalContent);
										streamWriter.WriteLine("]");
									}
								}
							}
						}
						result = true;
						break;
					}
					// In per-item mode the file is created or overwritten with just this object.
					string directoryName = Path.GetDirectoryName(SavedFilePath);
					if (!Directory.Exists(directoryName))
					{
						Directory.CreateDirectory(directoryName);
					}
					File.WriteAllText(SavedFilePath, p_strJournalContent);
					result = true;
				}
				catch (Exception ex)
				{
					Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
					Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
					// Full-disk detection matches the error code; other failures do not raise
					// the event.
					if (WriterFiles.IsDiskFull(ex))
					{
						raiseEvent();
						result = false;
						break;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Returns true when every attachment was handled or there were none. Any failure stops the
		/// remaining attachments and returns false.
		/// </summary>
		public bool saveAttachmentToDisk(string p_savePath, GenericMessageItem p_GenericMessageItem, bool p_blDiskFullInfo)
		{
			string strMethodName = "saveAttachmentToDisk";
			FileStream fileStream = null;
			bool blIsAttachmentSaved = false;
			try
			{
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(p_savePath);
				string directoryName = Path.GetDirectoryName(p_savePath);
				// The folder sits beside the JSON file, e.g. "X\a.json" gives "X\a".
				string strAttachmentFolder = directoryName + Path.DirectorySeparatorChar + fileNameWithoutExtension;
				while (p_blDiskFullInfo)
				{
					try
					{
						if (p_GenericMessageItem.Attachments != null && p_GenericMessageItem.Attachments.Count > 0)
						{
							if (!Directory.Exists(strAttachmentFolder))
							{
								Directory.CreateDirectory(strAttachmentFolder);
							}
							foreach (Attachment current in p_GenericMessageItem.Attachments)
							{
								// GetFileName strips any directory part of the attachment's name.
								// An attachment without a name is skipped, and a name already
								// taken in the folder is saved as name(n).
								string fileName = Path.GetFileName(current.FileName);
								if (string.IsNullOrEmpty(fileName))
								{
									continue;
								}
								string strAttachmentPath = m_objHelper.CreateNewFileIfFileExistAlready(strAttachmentFolder + Path.DirectorySeparatorChar + fileName);
								// Embedded mails are found by their runtime type name and rebuilt
								// with MailManipulator instead of writing raw bytes.
								if (current.IsEmbeded && current.EmbeddedMessage != null && current.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
								{
									MailManipulator mailManipulator = new MailManipulator();
									// A missing or ".eml" extension gives an EML file and ".msg"
									// gives MSG; for any other extension nothing is written for
									// this attachment.
									if (string.IsNullOrEmpty(current.Extension) || current.Extension.ToLower() == ".eml")
									{
										Mail objMail = (Mail)current.EmbeddedMessage;
										mailManipulator.convertEmailItemToEml(ref objMail, strAttachmentPath, strAttachmentPath);
									}
									else if (string.IsNullOrEmpty(current.Extension) || current.Extension.ToLower() == ".msg")
									{
										Mail objMail = (Mail)current.EmbeddedMessage;
										mailManipulator.convertEmailItemToMsg(ref objMail, strAttachmentPath, strAttachmentPath);
									}
									mailManipulator = null;
									continue;
								}
								// FileMode.Create replaces an existing file. A null AsArray leaves
								// an empty file.
								using (fileStream = new FileStream(strAttachmentPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
								{
									if (current.AsArray != null)
									{
										fileStream.Write(current.AsArray, 0, current.AsArray.Length);
									}
								}
							}
						}
						blIsAttachmentSaved = true;
						break;
					}
					catch (Exception ex)
					{
						Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex);
						Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
						// Disk-full failures also notify subscribers; other failures only log.
						if (WriterFiles.IsDiskFull(ex))
						{
							raiseEvent();
							blIsAttachmentSaved = false;
							break;
						}
						blIsAttachmentSaved = false;
						break;
					}
				}
			}
			catch (Exception ex2)
			{
				blIsAttachmentSaved = false;
				Message.m_objLogger.Error(CLASS_NAME + "->" + strMethodName + " :: ", ex2);
				Message.m_objLogger.Error("StackTrace :: " + ex2.StackTrace);
			}
			return blIsAttachmentSaved;
		}

		private void raiseEvent()
		{
			if (eExportDriveFull != null)
			{
				eExportDriveFull.Invoke();
			}
		}

		/// <summary>
		/// Composite format pads the first argument left-aligned to 12 characters and the second to
		/// 46.
		/// </summary>
		private static string getFormattedValue()
		{
			return "{0,-12} {1,-46}";
		}

		/// <summary>
		/// Returns true when the path, after any collision rename, is longer than 242 characters.
		/// The new path comes back through DestinationFilePath, and errors are logged and give
		/// false.
		/// </summary>
		public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
		{
			bool blnExceeds = false;
			string strNewPath = DestinationFilePath;
			string strFileName = null;
			string strExtension = null;
			try
			{
				if (!string.IsNullOrEmpty(strNewPath))
				{
					// A colliding name is replaced before the length is measured, so the new name
					// is what gets checked.
					if (File.Exists(strNewPath))
					{
						DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strNewPath);
						strNewPath = DestinationFilePath;
					}
					strFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
					try
					{
						// A name without '.' makes LastIndexOf return -1 and Substring throw. That
						// is swallowed, leaving strFileName as the full name and strExtension null.
						strFileName = strFileName.Substring(0, strFileName.LastIndexOf('.'));
						strExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
					}
					catch (Exception)
					{
					}
					if (DestinationFilePath.Length > 242)
					{
						blnExceeds = true;
					}
					if (blnExceeds)
					{
						// With no short folder the file stays in its own folder and only its name
						// is shortened, and no event is raised.
						if (string.IsNullOrEmpty(ShortFolderPath))
						{
							ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
						}
						else if (!Directory.Exists(ShortFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + Message.IssueFileFolderName))
						{
							// Long paths go into an IssueFileFolderName subfolder of
							// ShortFolderPath, created here if missing.
							Directory.CreateDirectory(ShortFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + Message.IssueFileFolderName);
							ShortFolderPath = ShortFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + Message.IssueFileFolderName;
							ExportFileInfo exportFileInfo = new ExportFileInfo();
							exportFileInfo.OriginalFileName = strNewPath;
							exportFileInfo.ChangedFileName = ShortFolderPath;
							if (eExportFileNameChanged != null)
							{
								eExportFileNameChanged.Invoke(exportFileInfo);
							}
						}
						else
						{
							ShortFolderPath = ShortFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + Message.IssueFileFolderName;
							ExportFileInfo exportFileInfo = new ExportFileInfo();
							exportFileInfo.OriginalFileName = strNewPath;
							exportFileInfo.ChangedFileName = ShortFolderPath;
							if (eExportFileNameChanged != null)
							{
								eExportFileNameChanged.Invoke(exportFileInfo);
							}
						}
						// strNewPath has no extension yet. The limit is checked without it, so the final
						// path can exceed 242 by the extension's length.
						strNewPath = ShortFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + strFileName;
						int length = strFileName.Length;
						if (strNewPath.Length > 242)
						{
							// Drops one character from the end of the name per pass. For example,
							// a 230-character folder plus a 20-character name gives 251, so 9
							// characters are cut to reach 242. The loop stops at one character
							// even if still too long.
							while (strNewPath.Length > 242)
							{
								if (length == 1)
								{
									break;
								}
								strNewPath = ShortFolderPath.TrimEnd(new char[1] { '\\' }) + "\\" + strFileName.Substring(0, length - 1);
								length--;
							}
						}
						else
						{
							DestinationFilePath = strNewPath + strExtension;
						}
						// The collision check runs again after the extension is added back, since
						// shortening can match an existing file.
						string path = strNewPath + strExtension;
						if (File.Exists(path))
						{
							path = m_objHelper.CreateNewFileIfFileExistAlready(path);
							strNewPath = path;
						}
						else
						{
							strNewPath += strExtension;
						}
					}
					else
					{
						strNewPath = DestinationFilePath;
					}
				}
				DestinationFilePath = strNewPath;
			}
			catch (Exception ex)
			{
				Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", ex);
				Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
			}
			return blnExceeds;
		}
	}
}
