namespace SysFramework.Tools
{
    public static class Common
    {
        /// <summary>
        /// True when the program was started with the DEMO licence type.
        /// </summary>
        public static bool IsDemoVersion;
    }
}
