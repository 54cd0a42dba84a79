//Stand-in for the report viewer control: keeps its server report in the session and shows it rendered as text.
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    public class ReportViewer : WebControl
    {
        private string renderedText = "";

        public ReportViewer() : base(HtmlTextWriterTag.Pre)
        {
        }

        public event EventHandler<ReportErrorEventArgs> ReportError;

        public bool ShowExportControls { get; set; }

        //The report of this page, in the session under a key that the view state keeps across postbacks
        public ServerReport ServerReport
        {
            get
            {
                string key = (string)ViewState["ReportKey"];
                if (key == null)
                {
                    key = "ReportViewer." + Guid.NewGuid();
                    ViewState["ReportKey"] = key;
                }
                ServerReport report = (ServerReport)Page.Session[key];
                if (report == null)
                {
                    report = new ServerReport();
                    Page.Session[key] = report;
                }
                return report;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            //A page that never asked for its report has none: no session entry is made for it
            if (ViewState["ReportKey"] == null)
            {
                return;
            }
            ServerReport report = ServerReport;
            if (report.ReportServerUrl == null && report.ReportPath == null)
            {
                return;
            }
            try
            {
                string mimeType, encoding, extension;
                string[] streams;
                Warning[] warnings;
                renderedText = Encoding.UTF8.GetString(report.Render("HTML4.0", null, out mimeType, out encoding, out extension, out streams, out warnings));
            }
            catch (Exception ex)
            {
                ReportErrorEventArgs args = new ReportErrorEventArgs(ex);
                if (ReportError != null)
                {
                    ReportError(this, args);
                }
                renderedText = args.Handled ? "" : ex.Message;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(renderedText);
        }
    }
}
