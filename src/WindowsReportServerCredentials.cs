using Microsoft.Reporting.WebForms;
using System.Net;

namespace AuditTrailWebReportViewer
{
    public class WindowsReportServerCredentials : IReportServerCredentials
    {
        //Helper function for handing the windows account of the process to the report server
        public ICredentials NetworkCredentials
        {
            get { return CredentialCache.DefaultCredentials; }
        }
    }
}
