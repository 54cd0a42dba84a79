/*
 * Supplies everything LoadSSRS needs to point the viewer at the audit trail report. The server URL
 * and the domain flag both come from the same platform registry key. The report path is fixed, and
 * the four report parameters are built from the request values. The credential choice depends on
 * the registry flag, with the fixed account fetched from DBCredentials when domain access is off.
 */
using Microsoft.Reporting.WebForms;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AuditTrailWebReportViewer
{
    static public class ReportServer
    {
        //Helper function for getting the report server URL from platform registry 
        static public string GetReportServerURL()
        {
            string serverName = string.Empty;
            try
            {
                string reportServerUrlKeyPath = @"SOFTWARE\Security Systems\Platform";
                string reportServerUrlKeyName = @"ReportingServicesURL";
                using (RegistryKey reportServerRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(reportServerUrlKeyPath))
                {
                    if (reportServerRegKey != null && reportServerRegKey.GetValue(reportServerUrlKeyName) != null)
                    {
                        // When the key or value is missing, the URL stays an empty string, which
                        // the Uri constructor in LoadSSRS rejects.
                        serverName = Convert.ToString(reportServerRegKey.GetValue(reportServerUrlKeyName));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return serverName;
        }

        //Helper function for getting the report server path having audit trail report
        static public string GetReportServerPath()
        {
            return @"/BIS Reports/AuditTrailView";
        }

        /// <summary>
        /// Helper function for initializng the report parameter
        /// </summary>
        static public List<ReportParameter> GetReportParameters(string filter, string subFilter, string AuthKey,string DateFormat)
        {
            // Empty filters are sent as a single space, so the report never receives an empty
            // string for them; a null filter is passed through unchanged.
            if (filter == string.Empty)
                filter = " ";

            if (subFilter == string.Empty)
                subFilter = " ";

            List<ReportParameter> reportParameters = new List<ReportParameter>() 
            {
                new ReportParameter("filter_criteria", filter),
                new ReportParameter("subfilter_criteria", subFilter),
                new ReportParameter("auth_key", AuthKey),
                new ReportParameter("dt_format", DateFormat)
            };
            return reportParameters;
        }

        //Helper function for getting the credentials to the report server. Based on domain/workgroup either windows_domain or fixed_custom credentials will be returned.
        static public IReportServerCredentials GetReportServerCredentials()
        {
            IReportServerCredentials reportServerCredentials;
            
            // The registry flag decides the credential type: with the flag off or absent, the
            // fixed account from DBCredentials is used; with it on, Windows credentials are used.
            if (!IsDomainAccountEnabledToAccessReports())
            {
                string[] CredArr = DBCredentials.GetMgtsSSRSAcount();
                // The account pair is expected in user, password order; a failure reading it
                // propagates out of LoadSSRS.
                reportServerCredentials = new FixedReportServerCredentials(CredArr[0], CredArr[1]);
            }
            else
            {
                reportServerCredentials = new WindowsReportServerCredentials();
            }
            return reportServerCredentials;
        }

        //Helper function for checking the domain/workgroup platform flag in platform registry.
        private static bool IsDomainAccountEnabledToAccessReports()
        {
            bool IsDomainEnabled = false;
            string reportServerUrlKeyPath = @"SOFTWARE\Security Systems\Platform";
            string domainEnabledKeyName = @"ReportingServicesDomainEnabled";
            using (RegistryKey reportServerRegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(reportServerUrlKeyPath))
            {
                if (reportServerRegKey != null && reportServerRegKey.GetValue(domainEnabledKeyName) != null)
                {
                    // A numeric value converts as 0 to false and any other number to true. A
                    // string must read "True" or "False" in any case, otherwise Convert.ToBoolean
                    // throws.
                    IsDomainEnabled = Convert.ToBoolean(reportServerRegKey.GetValue(domainEnabledKeyName));
                }
            }
            // A missing key or value leaves the result false, which selects the fixed account.
            return IsDomainEnabled;
        }
    }    
}
