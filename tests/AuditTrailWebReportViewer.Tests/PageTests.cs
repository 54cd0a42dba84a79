/*
 * Drives the running page over HTTP and checks the text the report viewer renders for each
 * request. Each test instance has one HttpClient whose cookie container keeps the session cookie.
 * PostBack sends back the page's own view state, so a later post reaches the report that an
 * earlier post left in the session. Report lines are compared as rendered text joined by newline
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace AuditTrailWebReportViewer.Tests
{
    //The page's jobs, posted over HTTP to the page that test.sh started
    public class PageTests
    {
        private static readonly string url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/AuditTrailReportViewer.aspx";
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        //Helper function for posting name, value pairs
        private HttpResponseMessage Post(params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // Fields alternate name and value, so "a", "1", "b", "2" makes two pairs; an odd count
            // throws at fields[i + 1].
            for (int i = 0; i < fields.Length; i += 2)
            {
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            return client.PostAsync(url, new FormUrlEncodedContent(pairs)).Result;
        }

        //Helper function for a postback of the page with its own view state
        private HttpResponseMessage PostBack(string page, params string[] fields)
        {
            return Post(fields.Concat(new[] { "__VIEWSTATE", Field(page, "__VIEWSTATE"), "__EVENTVALIDATION", Field(page, "__EVENTVALIDATION") }).ToArray());
        }

        private static string Field(string page, string id)
        {
            // Matches the element whose id attribute is followed by its value, with at most one
            // name attribute between them. When nothing matches, Groups[1].Value is empty, so the
            // field reads as an empty string.
            return WebUtility.HtmlDecode(Regex.Match(page, "id=\"" + id + "\"(?: name=\"\\w+\")? value=\"([^\"]*)\"").Groups[1].Value);
        }

        private string ShowReport(string configId)
        {
            // Posted without view state, as a first request. The empty SubFilter shows up as a
            // single space in the expected parameters, which matters because Render rejects empty
            // parameter values.
            return Post("ConfigId", configId, "Filter", "user=admin", "SubFilter", "", "DTFormat", "dd.MM.yyyy").Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void ShowsTheReportOfThePost()
        {
            string page = ShowReport("42");
            Assert.Equal("Loaded", Field(page, "hdnReportStatus"));
            Assert.Contains("Report /BIS Reports/AuditTrailView on http://localhost/ReportServer", page);
            Assert.Contains("Server account: report_viewer", page);
            Assert.Contains("Data source AuditTrailDatasource: audit_writer", page);
            Assert.Contains("Language: en-US", page);
            Assert.Contains("filter_criteria=user=admin\nsubfilter_criteria= \nauth_key=42\ndt_format=dd.MM.yyyy", page);
        }

        [Fact]
        public void OpensWithoutAReport()
        {
            string page = Post("ConfigId", "42").Content.ReadAsStringAsync().Result;
            Assert.Equal("NotLoaded", Field(page, "hdnReportStatus"));
            Assert.Contains("<option value=\"PDF\">PDF</option>", page);
            Assert.Contains("<option value=\"WORD\">Word</option>", page);
            Assert.DoesNotContain("AuditTrailView", page);
        }

        [Fact]
        public void SslReloadLoadsTheReportOfTheHiddenFields()
        {
            string page = client.GetStringAsync(url).Result;
            // On this path the hidden status field carries the config id: the value 7 comes back
            // as auth_key=7.
            page = PostBack(page, "__EVENTTARGET", "SSLReload", "hdnReportStatus", "7", "hdnFilter", "f", "hdnSubFilter", "s", "hdnDateTimeFormat", "yyyy").Content.ReadAsStringAsync().Result;
            Assert.Equal("Loaded", Field(page, "hdnReportStatus"));
            Assert.Contains("filter_criteria=f\nsubfilter_criteria=s\nauth_key=7\ndt_format=yyyy", page);
        }

        [Fact]
        public void ExportsTheLoadedReport()
        {
            string page = ShowReport("42");
            // Both exports post the same earlier view state, so both find the report shown by
            // ShowReport; only the PDF export passes device info.
            HttpResponseMessage pdf = PostBack(page, "ddlExport", "PDF", "btnExport", "Export");
            Assert.Equal("application/pdf", pdf.Content.Headers.ContentType.MediaType);
            Assert.Equal("AuditTrail.pdf", pdf.Content.Headers.ContentDisposition.FileName);
            Assert.Contains("auth_key=42\ndt_format=dd.MM.yyyy\nDevice info: <DeviceInfo><PageHeight>8.5in", pdf.Content.ReadAsStringAsync().Result);
            HttpResponseMessage excel = PostBack(page, "ddlExport", "EXCEL", "btnExport", "Export");
            Assert.Equal("application/vnd.ms-excel", excel.Content.Headers.ContentType.MediaType);
            Assert.Equal("AuditTrail.xls", excel.Content.Headers.ContentDisposition.FileName);
            Assert.DoesNotContain("Device info", excel.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ExportWithoutAReportShowsTheError()
        {
            string page = client.GetStringAsync(url).Result;
            // A freshly loaded page has set no report server or path, so Render throws and the
            // page shows the failed export.
            page = PostBack(page, "ddlExport", "WORD", "btnExport", "Export").Content.ReadAsStringAsync().Result;
            Assert.Contains("<span id=\"lblInfo\">The audit trail report could not be exported.</span>", page);
        }

        [Fact]
        public void EmptyConfigIdShowsTheReportError()
        {
            // Render throws with a message naming auth_key. The assertion that auth_key is absent
            // holds only if the page's ReportError handler marks the error handled, which leaves
            // the viewer's text empty.
            string page = ShowReport("");
            Assert.Contains("<span id=\"lblInfo\">The audit trail report could not be shown.</span>", page);
            Assert.DoesNotContain("auth_key", page);
        }
    }
}
