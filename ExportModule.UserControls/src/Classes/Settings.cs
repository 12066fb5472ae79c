using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ExportModule
{
    /// <summary>
    /// The export options shared by the export controls and the program that runs the export.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The export settings document and the attribute names its nodes carry.
        /// </summary>
        public static class XMLDoc
        {
            public static string m_strSettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportSettings.xml");
            public static XmlDocument m_xmlDoc = new XmlDocument();

            public const string m_strAttribBackColor = "BackColor";
            public const string m_strAttribFont = "Font";
            public const string m_strAttribForeColor = "ForeColor";
            public const string m_strAttribDisplayName = "DisplayName";
            public const string m_strAttribName = "Name";
            public const string m_strAttribValue = "Value";
            public const string m_strVisibility = "Visibility";
        }

        /// <summary>
        /// The choices of the last confirmed export options.
        /// </summary>
        public static class GeneralSettings
        {
            public static string m_strSelectedExportType = string.Empty;
            public static string m_strDestinationPath = string.Empty;
            public static bool m_bAsSaveOnAppend;
            public static bool m_bAsSaveOnPin;
            public static bool m_bAsSaveOnDisk;
            public static bool m_bApplyAttachmentFilter;
            public static bool m_bApplyDateFilter;
            // Start and end dates pair by index: the i-th range is FromDateRange[i] to ToDateRange[i].
            public static List<DateTime> FromDateRange = new List<DateTime>();
            public static List<DateTime> ToDateRange = new List<DateTime>();
            public static int countDateRange;
        }

        public static class Constant
        {
            /// <summary>
            /// Set by a control whose choices cannot be exported; the options are refused while it is true.
            /// </summary>
            public static bool m_IsInvalidSettings;
        }
    }
}
