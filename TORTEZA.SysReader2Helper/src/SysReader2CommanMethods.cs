using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.SysReader2Helper
{
    /// <summary>
    /// The kinds of item a reader hands on.
    /// </summary>
    public enum MailItemType
    {
        Email
    }

    /// <summary>
    /// Methods the readers share.
    /// </summary>
    public class SysReader2CommanMethods
    {
        /// <summary>
        /// Clears p_blKeep when the GetParams' ObjectFilter does not select items of this kind.
        /// </summary>
        public bool applyFilter(ref bool p_blKeep, GetParams p_objGetParams, Mail p_objMail, MailItemType p_enmItemType)
        {
            return applyFilter(ref p_blKeep, p_objGetParams, p_objMail == null ? null : p_objMail.m_strEMLFilePath, p_enmItemType);
        }

        /// <summary>
        /// Clears p_blKeep when the GetParams' ObjectFilter does not select items of this kind.
        /// </summary>
        public bool applyFilter(ref bool p_blKeep, GetParams p_objGetParams, string p_strEmlFilePath, MailItemType p_enmItemType)
        {
            if (p_objGetParams == null || p_objGetParams.ObjectFilter == null)
                return p_blKeep;
            if (p_enmItemType == MailItemType.Email && !p_objGetParams.ObjectFilter.bIsEmailFilter)
                p_blKeep = false;
            return p_blKeep;
        }
    }
}
