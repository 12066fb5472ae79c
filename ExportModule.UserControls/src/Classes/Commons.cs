using SYSLocalLibrary;

namespace ExportModule.Classes.Commons
{
    /// <summary>
    /// Objects shared by the export controls.
    /// </summary>
    public static class ClassObjects
    {
        // Created by the first control that localizes its captions.
        public static ClassResourceManager ResourceStrManager;
    }

    public static class Strings
    {
        // Empty: the language the program set through ClassResourceManager.setLanguage.
        public static string AppLanguage = string.Empty;
    }
}

namespace ExportModule.Classes.CrossProcess
{
}
