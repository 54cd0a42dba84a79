//Stand-in for the report viewer control's report server credentials: the one member the stand-in reads.
using System.Net;

namespace Microsoft.Reporting.WebForms
{
    public interface IReportServerCredentials
    {
        ICredentials NetworkCredentials { get; }
    }
}
