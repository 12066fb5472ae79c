using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace SYSLocalLibrary
{
    /// <summary>
    /// Reads localized strings from the resources embedded in an assembly, in the language the UI shows.
    /// </summary>
    public class ClassResourceManager
    {
        #region Declarations
        private static CultureInfo m_objCulture;
        private ResourceManager m_objResourceManager;
        #endregion

        #region Constructor
        public ClassResourceManager(string baseName, Assembly assembly)
        {
            m_objResourceManager = new ResourceManager(baseName, assembly);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The culture name (e.g. "de", "en-US") the UI shows from now on; it becomes the UI culture of the calling thread.
        /// </summary>
        public static string setLanguage
        {
            set
            {
                m_objCulture = new CultureInfo(value);
                Thread.CurrentThread.CurrentUICulture = m_objCulture;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the string stored under p_strName for the culture p_strLanguage, or null when the key is missing.
        /// A language that is not a culture name (or none) reads the culture set through setLanguage.
        /// </summary>
        public string GetString(string p_strName, string p_strLanguage)
        {
            CultureInfo objCulture = m_objCulture ?? Thread.CurrentThread.CurrentUICulture;
            if (!string.IsNullOrEmpty(p_strLanguage))
            {
                try
                {
                    objCulture = CultureInfo.GetCultureInfo(p_strLanguage);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return m_objResourceManager.GetString(p_strName, objCulture);
        }
        #endregion
    }
}
