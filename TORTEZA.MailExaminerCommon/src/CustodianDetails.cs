using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Struct which holds the custodian information
    /// </summary>
    [Serializable]
    public class CustodianDetails
    {
        /// <summary>
        /// All four values start as empty strings, so reading them never gives null unless null is
        /// assigned.
        /// </summary>
        private string m_Name;
        private string m_Address;
        private string m_EmailAddress;
        private string m_PhoneNumber;

        /// <summary>
        /// Return / Set the Custodian name
        /// </summary>
        public string Name
        {
            // Plain getters and setters. No checks or trimming are done on the values.
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Return / Set the Custodian Address
        /// </summary>
        public string Address
        {
            get
            {
                return m_Address;
            }
            set
            {
                m_Address = value;
            }
        }

        /// <summary>
        /// Return / Set EmailAddress
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return m_EmailAddress;
            }
            set
            {
                m_EmailAddress = value;
            }
        }

        /// <summary>
        /// Return / Set PhoneNumber
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return m_PhoneNumber;
            }
            set
            {
                m_PhoneNumber = value;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CustodianDetails()
        {
            // Empty strings rather than null, so the fields can be serialized or shown without a
            // null check.
            m_Name = string.Empty;
            m_Address = string.Empty;
            m_EmailAddress = string.Empty;
            m_PhoneNumber = string.Empty;
        }
    }
}
