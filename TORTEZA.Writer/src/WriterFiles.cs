using System;
using System.IO;
using System.Linq;

namespace TORTEZA.Writer
{
    /// <summary>
    /// The file rules every writer plug-in shares: clean file names, free file names and the full-drive error.
    /// </summary>
    public static class WriterFiles
    {
        #region Declarations
        // Characters Windows refuses in a file name.
        private static readonly char[] m_arrInvalidFileNameChars = "<>:\"/\\|?*".ToCharArray().Concat(Enumerable.Range(0, 32).Select(i => (char)i)).ToArray();
        #endregion

        #region Methods
        public static string RemoveInvalidCharsFromFileName(string p_strFileName)
        {
            if (string.IsNullOrEmpty(p_strFileName))
                return p_strFileName;
            return new string(p_strFileName.Where(c => Array.IndexOf(m_arrInvalidFileNameChars, c) < 0).ToArray()).Trim();
        }

        /// <summary>
        /// A free path for p_strFilePath: itself when no file is there, else name(1).ext, name(2).ext, ...
        /// </summary>
        public static string CreateNewFileIfFileExistAlready(string p_strFilePath)
        {
            if (!File.Exists(p_strFilePath))
                return p_strFilePath;
            string strExtension = Path.GetExtension(p_strFilePath);
            string strWithoutExtension = p_strFilePath.Substring(0, p_strFilePath.Length - strExtension.Length);
            string strNewPath;
            int iCount = 1;
            do
            {
                strNewPath = strWithoutExtension + "(" + iCount++ + ")" + strExtension;
            } while (File.Exists(strNewPath));
            return strNewPath;
        }

        /// <summary>
        /// A full drive, told by the Windows error code (ERROR_DISK_FULL, ERROR_HANDLE_DISK_FULL),
        /// whatever the language of the message.
        /// </summary>
        public static bool IsDiskFull(Exception p_objEx)
        {
            int iCode = p_objEx.HResult & 0xFFFF;
            return p_objEx is IOException && (iCode == 0x70 || iCode == 0x27);
        }
        #endregion
    }
}
