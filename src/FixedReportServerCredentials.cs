using Microsoft.Reporting.WebForms;
using System.Net;

namespace AuditTrailWebReportViewer
{
    public class FixedReportServerCredentials : IReportServerCredentials
    {
        private readonly string userName;
        private readonly string password;

        public FixedReportServerCredentials(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        //Helper function for handing the fixed custom account to the report server
        public ICredentials NetworkCredentials
        {
            get { return new NetworkCredential(userName, password); }
        }
    }
}
