using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The controls library's example site, started as README starts it (without its build, which
    /// the solution has done), for the tests of one collection.
    /// </summary>
    public sealed class ExampleSite : IDisposable
    {
        private const int Port = 18090;
        private readonly Process site;
        private readonly string contentFile;
        private readonly byte[] content;
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public ExampleSite()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));
            contentFile = Path.Combine(root, "002_SitecoreWebUI", "example", "App_Data", "content.xml");
            content = File.ReadAllBytes(contentFile);
            RestoreContent();
            var start = new ProcessStartInfo("bash", "run-site.sh example " + Port) { WorkingDirectory = root, UseShellExecute = false };
            start.EnvironmentVariables["NO_BUILD"] = "1";
            site = Process.Start(start);
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    if (client.GetAsync(Url).Result.StatusCode == HttpStatusCode.OK)
                        return;
                }
                catch (AggregateException)
                {
                }

                Thread.Sleep(500);
            }

            throw new InvalidOperationException("The example site did not start");
        }

        /// <summary>
        /// The example's content file, which the pages edit, as it was shipped.
        /// </summary>
        public string Content
        {
            get { return File.ReadAllText(contentFile); }
        }

        /// <summary>
        /// The example's content as shipped, and no saved personalization.
        /// </summary>
        public void RestoreContent()
        {
            File.WriteAllBytes(contentFile, content);
            File.Delete(Path.Combine(Path.GetDirectoryName(contentFile), "personalization.xml"));
        }

        public static string Url
        {
            get { return Root + "/Default.aspx"; }
        }

        public static string Root
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public string Get(string path)
        {
            return client.GetStringAsync(Root + path).Result;
        }

        /// <summary>
        /// Opens the page and posts the control back as __doPostBack does, with the extra fields;
        /// a JSON request also asks for the partial page.
        /// </summary>
        public HttpResponseMessage PostBack(string target, bool json = false, params string[] fields)
        {
            return PostBack(Url, client.GetStringAsync(Url).Result, target, json, fields);
        }

        /// <summary>
        /// Posts the control back from the page at that URL as it was rendered, as the next click on
        /// it does.
        /// </summary>
        public HttpResponseMessage PostBack(string url, string page, string target, bool json, params string[] fields)
        {
            var form = new Dictionary<string, string> { { "__EVENTTARGET", target }, { "__EVENTARGUMENT", "" } };
            foreach (Match input in Regex.Matches(page, "id=\"(__VIEWSTATE|__EVENTVALIDATION)\" value=\"([^\"]*)\""))
                form[input.Groups[1].Value] = input.Groups[2].Value;
            for (int i = 0; i + 1 < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) };
            if (json)
            {
                request.Headers.Add("X-Ajax", "sc");
                request.Headers.Add("Accept", "application/json");
            }

            return client.SendAsync(request).Result;
        }

        public void Dispose()
        {
            RestoreContent();
            Process.Start("kill", "-TERM " + site.Id).WaitForExit();
            site.WaitForExit(10000);
        }
    }

    [CollectionDefinition("example site")]
    public class ExampleSiteCollection : ICollectionFixture<ExampleSite>
    {
    }
}
