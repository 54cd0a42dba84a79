/*
 * Reads database and report server accounts through BISDBUserHelper, passing it the crypto values
 * from Declares. GetCredentials wraps one account as the named data source credentials that
 * LoadSSRS hands to the server report. GetMgtsSSRSAcount returns the other account as a
 * user/password pair for ReportServer. Both rethrow any failure to their callers.
 */
using System;
using System.Collections.Generic;
using IxdalinST.BIS.Crypto;
using Microsoft.Reporting.WebForms;
using Microsoft.Win32;
using BisBase.Core;
using Bis.SecureInfo;

namespace AuditTrailWebReportViewer
{
    public class DBCredentials
    {
        private static ICryptographer _crypt;
        public static ICryptographer Crypt
        {
            // The first read creates a Cryptographer when none has been assigned; later reads
            // return the same instance until the setter replaces it.
            get { return _crypt ?? (_crypt = new Cryptographer()); }
            set { _crypt = value; }
        }
        
        /// <summary>
        /// Helper function for getting the credentials for the data source access
        /// </summary>
        public static List<DataSourceCredentials> GetCredentials()
        {
            // Exactly one entry is returned, and its Name must match the data source name used by
            // the report, or the server will not apply these credentials.
            DataSourceCredentials credentials = new DataSourceCredentials();
            List<DataSourceCredentials> dataList = new List<DataSourceCredentials>();

            try
            {
                //initialise the BIS framework key vector and provider mask here by passing valid proper string
                string[] accountValue = BISDBUserHelper.GetDBUserInfoFromFile("LogbuchWriter", new string[]
                {   
                    Declares.BIS_CRYPTO_DBUSER_PWHASH(),
                    Declares.BIS_CRYPTO_DBUSER_VIKEY()
                });

                // The helper's result is read as user at index 0 and password at index 1; a
                // shorter array throws, and the exception reaches the caller.
                credentials.UserId = accountValue[0];
                credentials.Password = accountValue[1];
                credentials.Name = "AuditTrailDatasource";
                dataList.Add(credentials);
            }
            catch (Exception ex)
            {                
                throw ex;
            }
            return dataList;
        }
        
        private static string GetCredentialFilePath()
        {
            string pathCredentialFile = string.Empty;
            using (RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Security Systems\Platform"))
            {
                if (regKey.GetValue("InstallationPath") != null)
                {
                    // No separator is added, so the registry value must end with a backslash:
                    // "C:\Platform\" gives "C:\Platform\User_PW\DBUserInfo.crp".
                    pathCredentialFile = regKey.GetValue("InstallationPath") + @"User_PW\DBUserInfo" + ".crp";
                }
            }
            // Returns an empty string when InstallationPath is not set.
            return pathCredentialFile;
        }

        //Added to get Mgts SSRS Acount 
        public static string[] GetMgtsSSRSAcount()
        {            
            // This array is replaced by the helper's result. GetReportServerCredentials reads
            // index 0 as the user and index 1 as the password.
            string[] strArrMgtsAccount = new string[2];
            try
            {
                //initialise the BIS framework key vector and provider mask here by passing valid proper string
                strArrMgtsAccount = BISDBUserHelper.GetDBUserInfoFromFile("MgtsSSRSViewer", new string[]
                {   
                    Declares.BIS_CRYPTO_DBUSER_PWHASH(),
                    Declares.BIS_CRYPTO_DBUSER_VIKEY()
                });
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strArrMgtsAccount;
        }
    }
}
