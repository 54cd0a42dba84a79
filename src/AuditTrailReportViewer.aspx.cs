/*
 * Serves the audit trail report from the report server and lets the user download it as PDF, Excel
 * or Word. On the first request, Page_Load sets the thread culture from the platform registry and
 * fills the export list. If the posting module sent the ConfigId, Filter and SubFilter form
 * fields, it configures the report through LoadSSRS, which pulls the server address, credentials
 * and parameters from ReportServer and DBCredentials. The hidden status field tells the client
 * whether a report was loaded. The export button renders the current server report and writes the
 * bytes straight to the response.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Resources;
using AuditTrailResource;
using Microsoft.Reporting.WebForms;
using System.Threading;
using log4net;
using System.Globalization;
using Microsoft.Win32;
using BisBase.Core;
using Bis.SecureInfo;

namespace AuditTrailWebReportViewer
{
    public partial class AuditTrailReportViewer : System.Web.UI.Page
    {
        //Set the page height, page width for PDF as per requirement.
        private const string PDFDEVICEINFO = @"<DeviceInfo><PageHeight>8.5in</PageHeight><PageWidth>11.7in</PageWidth></DeviceInfo>";

        //Create object for fetching from resource file
        System.Resources.ResourceManager resources = new ResourceManager(typeof(AuditTrailFields));

        //Used by other(UserMgt/LogBook) modules
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The label is cleared on every request, so an error message from an earlier
                // postback does not stay on screen.
                lblInfo.Text = "";

                // The export items are added only on the first request because the drop-down keeps
                // them in view state across postbacks; adding them again would duplicate every
                // entry.
                if (!IsPostBack)
                {
                    SetCulture();

                    string configId = String.Empty;
                    string filter = String.Empty;
                    string subFilter = String.Empty;
                    string strDateFormat = String.Empty;

                    btnExport.Text = resources.GetString("Export");
                    // The displayed text is fixed, but the value comes from the resource file, and
                    // Export passes that value to Render as the format name. The resource entries
                    // must therefore hold format names the report server accepts, and the PDF
                    // entry must equal "PDF" for the page size in PDFDEVICEINFO to apply.
                    ddlExport.Items.Add(new ListItem("PDF", resources.GetString("PDF")));
                    ddlExport.Items.Add(new ListItem("Excel", resources.GetString("Excel")));
                    ddlExport.Items.Add(new ListItem("Word", resources.GetString("Word")));

                    // All three fields are required to load a report, while DTFormat is optional
                    // and stays an empty string when absent.
                    if (Request.Form["ConfigId"] != null && Request.Form["Filter"] != null && Request.Form["SubFilter"] != null)
                    {
                        hdnReportStatus.Value = "Loaded";
                        configId = Request.Form["ConfigId"].ToString();
                        filter = Request.Form["Filter"].ToString();
                        subFilter = Request.Form["SubFilter"].ToString();

                        if (Request.Form["DTFormat"] != null)
                        {
                            strDateFormat = Request.Form["DTFormat"].ToString();
                        }                                                
                        LoadSSRS(configId, filter, subFilter, strDateFormat);
                    }
                    else
                    {
                        hdnReportStatus.Value = "NotLoaded";
                    }                 
                }
                else
                {
                    //IsPostBack - Post back via SSL reload                    
                    if (Request[postEventSourceID] != null && Request[postEventSourceID].ToString() == "SSLReload")
                    {                        
                        LoadSSRS(hdnReportStatus.Value, hdnFilter.Value, hdnSubFilter.Value, hdnDateTimeFormat.Value);
                        hdnReportStatus.Value = "Loaded";
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure, including an empty server URL rejected by the Uri constructor in
                // LoadSSRS, is only logged, so the page still renders, just without a report.
                logger.Error(ex);
            }
        }

        //set the culture info based on ixdalin platform installed language
        private static void SetCulture()
        {
            try
            {
                // For an LCID equal to this value, only the UI culture changes and the thread
                // keeps its existing formatting culture. For any other valid LCID, both cultures
                // are set, so 1031 would change both text and number/date formatting.
                const int DEFAULT_LANG_ID = 1055;
                //1055 is LCID for TR 
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Security Systems\Platform"))
                {
                    if (regKey != null)
                    {
                        object objCulture = regKey.GetValue("Language");
                        if (objCulture != null)
                        {
                            // The cast assumes the registry value is stored as a number; any other
                            // type throws an InvalidCastException, which the outer catch logs,
                            // leaving the thread culture unchanged.
                            int ixdalinPlatformLanguage = (int)objCulture;
                            try
                            {
                                Thread.CurrentThread.CurrentUICulture = new CultureInfo(ixdalinPlatformLanguage);
                                if (Thread.CurrentThread.CurrentUICulture.LCID != DEFAULT_LANG_ID)
                                {
                                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                                }
                            }
                            catch (System.ArgumentOutOfRangeException)
                            {
                                // An LCID the runtime cannot map to a culture lands in one of
                                // these handlers, and both handlers fall back to en-US for text
                                // and formatting alike.
                                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                            }
                            catch (ArgumentException)
                            {
                                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error(ex);
            }
        }

        //Load the audit trail report
        private void LoadSSRS(string ConfigurationId, string Filter, string SubFilter, string DateFormat)
        {
            ReportViewer.ServerReport.ReportServerUrl = new Uri(ReportServer.GetReportServerURL());
            ReportViewer.ServerReport.ReportPath = ReportServer.GetReportServerPath();      
            ReportViewer.ServerReport.ReportServerCredentials = ReportServer.GetReportServerCredentials();            
            ReportViewer.ServerReport.SetDataSourceCredentials(DBCredentials.GetCredentials());
            // GetReportParameters takes its arguments in a different order from this method, so
            // the configuration id here reaches the report as the auth_key parameter.
            ReportViewer.ServerReport.SetParameters(ReportServer.GetReportParameters(Filter, SubFilter, ConfigurationId, DateFormat));
            // The viewer's built-in export toolbar is hidden; exporting goes through ddlExport and
            // btnExport instead.
            ReportViewer.ShowExportControls = false;            
        }
        
        //Error event handler for report viewer
        protected void OnReportError(object sender, ReportErrorEventArgs e)
        {
            // Marking the error handled stops the viewer from showing its own error output; the
            // localized message in lblInfo replaces it.
            e.Handled = true;
            logger.Error(e.Exception);
            lblInfo.Text = resources.GetString("ErrorReport");
        }

        //Helper function for exporting the report to the selected format
        protected void btnExport_Click(object sender, EventArgs e)
        {
            Export();
        }

        //Helper function for exporting the report to the selected format
        private void Export()
        {
            lblInfo.Text = "";
            try
            {
                String[] streamIds;                
                String ext;
                String mimeType;
                String encoding;
                // Only PDF gets custom device info; for the other formats, null leaves the
                // renderer's defaults in place.
                String deviceInfo = null;
                Warning[] warnings;

                if (ddlExport.SelectedValue == "PDF")
                {
                    deviceInfo = PDFDEVICEINFO;
                }
                
                // The whole report is rendered into memory. The extension and MIME type reported
                // by the renderer build the download name and content type, so a PDF render is
                // sent as AuditTrail.pdf.
                byte[] byteViewer = ReportViewer.ServerReport.Render(ddlExport.SelectedValue, deviceInfo, out mimeType, out encoding, out ext, out streamIds, out warnings);                

                lblInfo.Text = "";
                // Headers and buffered page output are cleared so the response carries only the
                // rendered file and not the page's HTML.
                Response.ClearHeaders();
                Response.Clear();
                Response.AddHeader("Content-Disposition", "attachment;filename=AuditTrail." + ext);
                Response.ContentType = mimeType;
                Response.BinaryWrite(byteViewer);
                Response.Flush();
                // Ending the response aborts the request thread with a ThreadAbortException, which
                // the next handler swallows so a successful download is not reported as an error.
                Response.End();
            }
            catch (System.Threading.ThreadAbortException)
            {
                //Abort thread by Response.End(). 
            }
            catch (System.Web.HttpException hex)
            {
                // HTTP errors during the write are logged at info level and leave the label
                // untouched.
                logger.Info("Export error : " + hex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure, such as a render error, shows the localized export error to
                // the user.
                lblInfo.Text = resources.GetString("ErrorExport");
                logger.Error(ex);
            }
        }
        
        /// <summary>
        /// One logger is shared by all requests to this page, including the static SetCulture.
        /// </summary>
        internal static readonly ILog logger = BisBase.Core.Logger.GetLogger("AuditTrailReportViewer", false);
    }
}
