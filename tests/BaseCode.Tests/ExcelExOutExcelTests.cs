/*
 * Hosts a throwaway ASP.NET application in the temp folder and requests Export.aspx in-process, so
 * the tests can check the download that ExcelEx.OutExcel produces. Host builds the site once and
 * keeps it in a static. Each Get crosses into the application's AppDomain through PageHost.
 * PageHost runs the request with a RecordingRequest, which writes the body to a StringWriter and
 * the headers to a dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace BaseCode.Tests
{
    /// <summary>
    /// Runs ExcelEx.OutExcel inside a real ASP.NET page: Site/Export.aspx, hosted in-process.
    /// </summary>
    public class ExcelExOutExcelTests
    {
        /// <summary>
        /// Lives in the web application's AppDomain and serves one request at a time.
        /// </summary>
        public class PageHost : MarshalByRefObject
        {
            public string Get(string page, string query, out Dictionary<string, string> headers)
            {
                // The dictionary ignores case, so tests can look up Content-Type however the
                // runtime spells it.
                headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                StringWriter body = new StringWriter();
                HttpRuntime.ProcessRequest(new RecordingRequest(page, query, body, headers));
                return body.ToString();
            }

            public string AssemblyTitle()
            {
                return AssemblyEx.AssemblyTitle;
            }
        }

        private class RecordingRequest : SimpleWorkerRequest
        {
            private Dictionary<string, string> headers;

            public RecordingRequest(string page, string query, TextWriter output, Dictionary<string, string> headers)
                : base(page, query, output)
            {
                this.headers = headers;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // Known headers arrive as an index; GetKnownResponseHeaderName turns the index
                // into the header's name, so both kinds of header share one dictionary.
                headers[GetKnownResponseHeaderName(index)] = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                headers[name] = value;
            }
        }

        private static PageHost host;

        internal static PageHost Host()
        {
            // Only the first call builds the site; later calls reuse the same application.
            if (host == null)
            {
                string site = Path.Combine(Path.GetTempPath(), "basecode-site-" + Guid.NewGuid().ToString("N"));
                string bin = Path.Combine(site, "bin");
                Directory.CreateDirectory(bin);
                string here = AppDomain.CurrentDomain.BaseDirectory;
                // The page goes into the site folder and both assemblies into its bin folder, so
                // the new application can compile Export.aspx and load PageHost and BaseCode from
                // there.
                File.Copy(Path.Combine(here, "Site", "Export.aspx"), Path.Combine(site, "Export.aspx"));
                File.Copy(typeof(PageHost).Assembly.Location, Path.Combine(bin, "BaseCode.Tests.dll"));
                File.Copy(typeof(ExcelEx).Assembly.Location, Path.Combine(bin, "BaseCode.dll"));
                // CreateApplicationHost maps the virtual root / to the site folder and returns a
                // proxy to a PageHost created in the application's domain.
                host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", site);
            }
            return host;
        }

        private static string Get(string query, out Dictionary<string, string> headers)
        {
            return Host().Get("Export.aspx", query, out headers);
        }

        [Fact]
        public void OutExcelSendsTheGridAsAnXlsAttachment()
        {
            Dictionary<string, string> headers;
            string body = Get("name=report&items=apple,pear", out headers);

            // The name value from the query is expected to become the attachment's file name, with
            // .xls appended.
            Assert.Equal("attachment;filename=report.xls", headers["Content-Disposition"]);
            Assert.StartsWith("application/ms-excel", headers["Content-Type"]);
            Assert.Contains("charset=UTF-8", headers["Content-Type"]);
            Assert.Contains("<table", body);
            Assert.Contains("<td>apple</td>", body);
            Assert.Contains("<td>pear</td>", body);
        }

        [Fact]
        public void OutExcelUsesGB2312ForOneItem()
        {
            Dictionary<string, string> headers;
            string body = Get("name=one&items=apple", out headers);

            // With a single item, the page is expected to send GB2312 rather than the UTF-8 used
            // for two items.
            Assert.Contains("charset=GB2312", headers["Content-Type"]);
            Assert.Contains("<td>apple</td>", body);
        }
    }
}
