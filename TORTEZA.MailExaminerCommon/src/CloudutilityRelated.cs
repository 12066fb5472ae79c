/*
 * Serializable holders for cloud utility settings and licence data. CloudGetParams extends
 * GetParams with header-only, date-filter, time-slot throttle and server-delete settings.
 * CloudLicenceParam carries an order's licence and customer details, and each RegUserList entry is
 * a Registereduserparam for one registered user. Constructors only set defaults; nothing here
 * validates or parses values.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.MailExaminerCommon
{
    [Serializable]
    public class CloudGetParams : GetParams
    {

        public bool DownloadOnlyHeaders;
        public string FromFilterDate;
        public string ToFilterDate;

        public bool IsUseTimeSloatThrottleList;
        /// <summary>
        /// Holds one ThrottleOptions per time slot (the type is declared beside DownloadParams).
        /// The constructor leaves it null and sets IsUseTimeSloatThrottleList to false, and no
        /// constructor here takes either, so callers assign both.
        /// </summary>
        public ThrottleOptions[] ThrottleValueList;

        public bool IsDeleteTheServerMails;
        public CloudGetParams()
        {

            DownloadOnlyHeaders = false;
            FromFilterDate = string.Empty;
            ToFilterDate = string.Empty;
            IsUseTimeSloatThrottleList = false;
            ThrottleValueList = null;
            IsDeleteTheServerMails = false;


        }

    }
    [Serializable]
    public class CloudLicenceParam
    {
        public string OrderNo;
        public string CustomerID;
        public string CustomerName;
        public string CustomerCity;
        public string CustomerCountry;
        public string CustomerDomain;
        public string CustomerOrgnization;
        public string CustomerEmailID;
        /// <summary>
        /// Counts such as NumberOfLic and NumberOfusedLic, and the dates below, are plain strings;
        /// nothing in this class parses or compares them.
        /// </summary>
        public string NumberOfLic;
        public string LicID;

        public string LicStartDate;
        public string LicEndDate;

        public string LicStatus;
        public string NumberOfusedLic;
        public string CustomerContactno;
        public string ProductName;
        public string OrderLink;
        public string ProductUpdateUrl;
        public List<Registereduserparam> RegUserList;


        public CloudLicenceParam()
        {
            OrderNo = null;
            CustomerID = null;
            CustomerName = null;
            CustomerCity = null;
            CustomerCountry = null;
            CustomerDomain = null;
            CustomerOrgnization = null;
            CustomerEmailID = null;
            NumberOfLic = null;
            LicID = null;

            LicStartDate = null;
            LicEndDate = null;

            LicStatus = null;
            NumberOfusedLic = null;
            CustomerContactno = null;
            ProductName = null;
            OrderLink = null;
            ProductUpdateUrl = null;
            // The only member that starts non-null is this empty list, so callers can add
            // registered users without creating it first.
            RegUserList = new List<Registereduserparam>();
        }

    }
    [Serializable]
    public class Registereduserparam
    {
        public string Reg_EmailID;
        public string Reg_StartDate;
        public string Reg_ReplaceDate;
        public string Reg_Status;
        public string Reg_ReplaceID;
        /// <summary>
        /// Not set by the constructor, so it keeps the enum's default value of zero.
        /// </summary>
        public UserStatus UserStatus;

        public Registereduserparam()
        {
            Reg_EmailID = null;
            Reg_StartDate = null;
            Reg_ReplaceDate = null;
            Reg_Status = null;
            Reg_ReplaceID = null;
        }

    }
}
