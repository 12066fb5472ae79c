/*
 * Holds the shared logger and fixed strings. These are the extensions passed to HTML and RTF body
 * conversion and the subfolder name used for over-long paths. The static constructor sets them
 * before first use.
 */
namespace JSONWriter
{
	internal static class Message
	{
		internal static log4net.ILog m_objLogger;

		internal static string FileExtension;

		internal static string HtmlFileExtension;

		internal static string RtfFileExtension;

		internal static string IssueFileFolderName;

		internal static string Folder_Object_Is_Null;

		internal static string ErrMsg_FolderPath_Is_Null;

		internal static string ErrMsg_FolderCreation_Failed;

		static Message()
		{
			m_objLogger = log4net.LogManager.GetLogger("Message");
			FileExtension = ".txt";
			HtmlFileExtension = ".html";
			RtfFileExtension = ".rtf";
			IssueFileFolderName = "CDTPL";
			Folder_Object_Is_Null = "Folder_Object_Is_Null";
			ErrMsg_FolderPath_Is_Null = "ErrMsg_FolderPath_Is_Null";
			ErrMsg_FolderCreation_Failed = "ErrMsg_FolderCreation_Failed";
		}
	}
}
