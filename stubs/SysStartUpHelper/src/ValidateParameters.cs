// Stand-in for the launcher's licence check (SysStartUpHelper), which cannot be had.
// It validates nothing and always refuses: the licence type it returns is neither DEMO nor FULL,
// so the program shows its licence error. Program calls it only when a "Product Id" setting exists.
namespace SysStartUpHelper
{
    public static class ValidateParameters
    {
        /// <summary>
        /// Returns the licence type carried by the token; this stand-in refuses every token and returns an empty type.
        /// </summary>
        public static string ValidateJwtToken(string p_strToken, string p_strProductId)
        {
            return string.Empty;
        }
    }
}
