//Stand-in for the report viewer control's error event data.
using System;

namespace Microsoft.Reporting.WebForms
{
    public class ReportErrorEventArgs : EventArgs
    {
        public ReportErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }
}
