//Stand-in for the report viewer control's server report: no report server is asked, Render writes plain text
//computed from what the report was given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace Microsoft.Reporting.WebForms
{
    public class ServerReport
    {
        //Content type and file name extension of each rendering format
        private static readonly Dictionary<string, string[]> formats = new Dictionary<string, string[]>
        {
            { "PDF", new[] { "application/pdf", "pdf" } },
            { "EXCEL", new[] { "application/vnd.ms-excel", "xls" } },
            { "WORD", new[] { "application/msword", "doc" } },
            { "HTML4.0", new[] { "text/html", "htm" } }
        };

        private readonly Dictionary<string, DataSourceCredentials> dataSources = new Dictionary<string, DataSourceCredentials>();
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// The URL starts as null in this stub, while the real control's property starts at the
        /// local report server address; a null URL here makes Render throw.
        /// </summary>
        public Uri ReportServerUrl { get; set; }

        public string ReportPath { get; set; }

        public IReportServerCredentials ReportServerCredentials { get; set; }

        public void SetDataSourceCredentials(IEnumerable<DataSourceCredentials> credentials)
        {
            foreach (DataSourceCredentials dataSource in credentials)
            {
                dataSources[dataSource.Name] = dataSource;
            }
        }

        public void SetParameters(IEnumerable<ReportParameter> reportParameters)
        {
            foreach (ReportParameter parameter in reportParameters)
            {
                parameters[parameter.Name] = parameter.Value;
            }
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            string[] formatInfo;
            if (format == null || !formats.TryGetValue(format, out formatInfo))
            {
                throw new ArgumentException("The rendering extension '" + format + "' is not supported.");
            }
            if (ReportServerUrl == null || String.IsNullOrEmpty(ReportPath))
            {
                throw new InvalidOperationException("No report is set.");
            }

            StringBuilder text = new StringBuilder();
            text.AppendLine("Report " + ReportPath + " on " + ReportServerUrl);
            NetworkCredential account = ReportServerCredentials == null ? null : ReportServerCredentials.NetworkCredentials.GetCredential(ReportServerUrl, "Basic");
            text.AppendLine("Server account: " + (account == null ? "" : account.UserName));
            foreach (DataSourceCredentials dataSource in dataSources.Values)
            {
                text.AppendLine("Data source " + dataSource.Name + ": " + dataSource.UserId);
            }
            text.AppendLine("Language: " + CultureInfo.CurrentUICulture.Name);
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                if (String.IsNullOrEmpty(parameter.Value))
                {
                    throw new ArgumentException("The report parameter '" + parameter.Key + "' is missing a value.");
                }
                text.AppendLine(parameter.Key + "=" + parameter.Value);
            }
            if (deviceInfo != null)
            {
                text.AppendLine("Device info: " + deviceInfo);
            }

            mimeType = formatInfo[0];
            fileNameExtension = formatInfo[1];
            encoding = "utf-8";
            streams = new string[0];
            warnings = new Warning[0];
            // Whatever the format, the bytes are this UTF-8 text, whereas the real control returns
            // the report rendered in the asked format, such as a PDF file.
            return Encoding.UTF8.GetBytes(text.ToString());
        }
    }
}
