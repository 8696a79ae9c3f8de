/*
 * Sets up what both test classes share. TestDatabase points the data layer at the site's own
 * database file and creates its schema from the SQL script when the file is missing. It also
 * offers helpers that insert uniquely named classifies, areas and centres. SiteFixture starts the
 * site with start.sh in its own process group and waits until a service call answers true. It then
 * gives tests GETs, JSON parsing and form post-backs that carry the page's hidden fields. Test
 * parallelization is off, so tests never touch the shared database at the same time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using Xunit;
using BaiRong.Core.Data;
using AlraRia.CMS.Core;
using AlraRia.CMS.Model;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlraRia.Tests
{
    //测试与网站共用 site/App_Data/alraria.db；各测试只使用自己新建的分类、区域与学习中心
    public static class TestDatabase
    {
        /// <summary>
        /// Found once by walking up from the test binaries; both the database path and the site's
        /// working directory come from it.
        /// </summary>
        public static readonly string Root = FindRoot();

        /// <summary>
        /// Runs once, before any TestDatabase member is first used, so DataDirectory is set before
        /// a DAO opens the database.
        /// </summary>
        static TestDatabase()
        {
            string appData = Path.Combine(Root, "site", "App_Data");
            Directory.CreateDirectory(appData);
            // The trailing separator lets a |DataDirectory| prefix join directly to a file name.
            AppDomain.CurrentDomain.SetData("DataDirectory", appData + Path.DirectorySeparatorChar);
            if (!File.Exists(Path.Combine(appData, "alraria.db")))
            {
                new DataProviderBase().ExecuteNonQuery(File.ReadAllText(Path.Combine(Root, "002_AlraRiaCMS", "sql", "alraria_learning.sql")));
            }
            DataProvider.LearningClassifyDAO.SetDefaultInfo(0);
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public static string Unique(string name)
        {
            // Appends the first 8 of the 32 hex digits of a new Guid, for example "idx" plus 8 hex
            // characters, so reruns against the same database do not collide.
            return name + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static int RootID
        {
            // Looked up on every use instead of cached.
            get { return DataProvider.LearningClassifyDAO.GetFirstInfo().ItemID; }
        }

        public static int NewClassify(int parentID = 0)
        {
            // parentID 0 means "directly under the root classify"; the index name is made unique
            // as well as the name.
            return DataProvider.LearningClassifyDAO.Insert(0, parentID == 0 ? RootID : parentID, Unique("分类"), Unique("c"));
        }

        public static int NewArea(int classifyID, int parentID = 0)
        {
            LearningAreaInfo info = new LearningAreaInfo();
            info.ItemName = Unique("区域");
            // Unlike classifies, an area with parentID 0 is stored as a top-level area.
            info.ParentID = parentID;
            info.LearningClassifyID = classifyID;
            return DataProvider.LearningAreaDAO.Insert(info);
        }

        public static int NewCentre(int classifyID, int areaID, string lat = "30.5", string lon = "114.3", string name = null)
        {
            LearningCentreInfo info = new LearningCentreInfo();
            info.LearningClassifyID = classifyID;
            info.LearningAreaID = areaID;
            // Explicit names let tests compare results by name; the default coordinates sit inside
            // the box used by the query tests.
            info.LearningCentreName = name ?? Unique("中心");
            info.Latitude = lat;
            info.Longitude = lon;
            info.Enabled = true;
            return DataProvider.LearningCentreDAO.Insert(info);
        }
    }

    //README 的启动命令（start.sh）在回环地址上启动的网站
    public class SiteFixture : IDisposable
    {
        public readonly string BaseUrl;
        private readonly Process process;

        public SiteFixture()
        {
            string root = TestDatabase.Root;
            string port = Environment.GetEnvironmentVariable("TEST_PORT") ?? "18090";
            BaseUrl = "http://127.0.0.1:" + port;
            // setsid makes the started shell a session and group leader, so Dispose can signal the
            // whole group through its pid; exec keeps that pid for start.sh.
            ProcessStartInfo startInfo = new ProcessStartInfo("setsid", "bash -c 'exec ./start.sh > \"$TMPDIR_LOG\" 2>&1'");
            startInfo.WorkingDirectory = root;
            startInfo.UseShellExecute = false;
            startInfo.EnvironmentVariables["PORT"] = port;
            // Site output goes to a log in the temp directory, since it is not read here.
            startInfo.EnvironmentVariables["TMPDIR_LOG"] = Path.Combine(Path.GetTempPath(), "alraria-test-site.log");
            process = Process.Start(startInfo);
            DateTime deadline = DateTime.Now.AddMinutes(5);
            while (true)
            {
                try
                {
                    // The site is ready once this service call answers with Value true.
                    if (Api("learningcentreclassifyquery")["Value"].Equals(true)) break;
                }
                catch (Exception) when (DateTime.Now < deadline && !process.HasExited)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        public void Dispose()
        {
            // The negative pid in kill sends TERM to the whole process group, so children of
            // start.sh stop as well.
            Process.Start("bash", "-c \"kill -TERM -- -" + process.Id + "\"").WaitForExit();
            process.WaitForExit(30000);
        }

        /// <summary>
        /// One shared client that does not follow redirects, so tests can assert the 302 itself;
        /// the long timeout covers slow pages.
        /// </summary>
        public static HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromMinutes(3) };

        public Dictionary<string, object> Api(string query)
        {
            // A POST with an empty body; the reply is parsed as a JSON object.
            HttpResponseMessage response = Client.PostAsync(BaseUrl + "/api/services/learningcentre/action?type=" + query, new StringContent(string.Empty)).Result;
            return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(response.Content.ReadAsStringAsync().Result);
        }

        public string Get(string page)
        {
            // Pages are addressed relative to /cms/; GetStringAsync fails on a non-success status.
            return Client.GetStringAsync(BaseUrl + "/cms/" + page).Result;
        }

        public object GetJson(string page)
        {
            return new JavaScriptSerializer().DeserializeObject(Get(page));
        }

        public static Dictionary<string, string> Fields(params string[] pairs)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // Arguments alternate key and value; a later repeat of a key overwrites the earlier
            // one.
            for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        //页面自己的隐藏字段（__VIEWSTATE、__EVENTVALIDATION 等）
        public static Dictionary<string, string> HiddenFields(string html)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Only hidden inputs written with attributes in the order type, name, id, value are
            // picked up.
            foreach (Match match in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                // Values are HTML-decoded because the page encodes them in the markup, and the
                // server expects them back as they were.
                form[match.Groups[1].Value] = WebUtility.HtmlDecode(match.Groups[2].Value);
            }
            return form;
        }

        //以页面自己的隐藏字段回发表单；fields 为用户填写或选择的值
        public HttpResponseMessage PostBack(string page, string html, Dictionary<string, string> fields)
        {
            Dictionary<string, string> form = HiddenFields(html);
            // Fields the test supplies replace hidden ones of the same name.
            foreach (KeyValuePair<string, string> field in fields) form[field.Key] = field.Value;
            return Client.PostAsync(BaseUrl + "/cms/" + page, new FormUrlEncodedContent(form)).Result;
        }

        public string PostBackText(string page, string html, Dictionary<string, string> fields)
        {
            // Returns the body whatever the status, so error pages can be checked by their text.
            return PostBack(page, html, fields).Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>
    /// Binds the collection name "site" to SiteFixture, so classes marked [Collection("site")]
    /// receive the one instance.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
