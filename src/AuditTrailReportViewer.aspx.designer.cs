namespace AuditTrailWebReportViewer
{
    public partial class AuditTrailReportViewer
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DropDownList ddlExport;
        protected System.Web.UI.WebControls.Button btnExport;
        protected System.Web.UI.WebControls.Label lblInfo;
        protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer;
        protected System.Web.UI.ScriptManager ReportScriptManager;
        protected System.Web.UI.WebControls.HiddenField hdnReportStatus;
        protected System.Web.UI.WebControls.HiddenField hdnFilter;
        protected System.Web.UI.WebControls.HiddenField hdnSubFilter;
        protected System.Web.UI.WebControls.HiddenField hdnDateTimeFormat;
    }
}
