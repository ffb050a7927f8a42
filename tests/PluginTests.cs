/*
 * Each job of the plug-in, through AppPlugin as the example host makes and starts it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Forms;
using Example;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obsalin.Tests
{
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own account Id, and so its own session file name, for example
        /// test_3.json for the third.
        /// </summary>
        private static int lastId;
        private readonly Account account = new Account { Code = "test", Id = Interlocked.Increment(ref lastId) };
        private readonly FrmMenu menu = new FrmMenu();
        /// <summary>
        /// Every 50 ms, any message box shown as a form named MessageBoxForm gets answer as its
        /// DialogResult, which closes it, so dialogs do not hold up a test.
        /// </summary>
        private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
        private DialogResult answer = DialogResult.Yes;
        private AppPlugin plugin;

        private FrmOlxComCo Form => plugin.FrmPlugin;

        /// <summary>Loads the plug-in as the host does, over the given saved session; message boxes get answer.</summary>
        private AppPlugin Load(AppSession saved = null)
        {
            // With this context, the form's awaits resume on the test thread, where Pump runs
            // their continuations through DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sessions", $"{account.Code}_{account.Id}.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Any earlier file under the same name is removed first, so on load only saved, when
            // given, is found.
            File.Delete(file);
            if (saved != null)
            {
                File.WriteAllText(file, JsonConvert.SerializeObject(saved));
            }
            plugin = new AppPlugin(account, menu);
            plugin.PluginForm().Show();
            answerer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.DialogResult = answer);
            answerer.Start();
            return plugin;
        }

        /// <summary>
        /// BtnProses turning enabled is taken as the end of start-up; Pump fails the test if that
        /// takes over 15 s.
        /// </summary>
        private AppPlugin Started(AppSession saved = null)
        {
            Load(saved).Start();
            Pump(() => Form.BtnProses.Enabled);
            return plugin;
        }

        /// <summary>
        /// timeoutMs counts only the 10 ms sleeps, so 15000 allows up to 1500 rounds, and the real
        /// wait runs longer by the DoEvents time. The closing Assert fails the test when done is
        /// still false.
        /// </summary>
        private static void Pump(Func<bool> done, int timeoutMs = 15000)
        {
            for (var waited = 0; !done() && waited < timeoutMs; waited += 10)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Reads the session as last written to disk, not the form's copy in memory.
        /// </summary>
        private AppSession Saved() => JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(Form.SessionFile));

        /// <summary>A saved session whose run did not finish: these pages of the site are left, with 1 s pauses.</summary>
        private AppSession Unfinished(params string[] urls)
        {
            var session = new AppSession("test", "", new AppSettings { IntervalDetailMin = 1, IntervalDetailMax = 1 });
            // Each target is named from its last segment: ".../item1.html" gives "Page
            // item1.html".
            session.Targets.AddRange(urls.Select(u => new LeadTarget { url = u, name = "Page " + u.Split('/').Last() }));
            return session;
        }

        /// <summary>Serves tests' copy of stubs/site on 127.0.0.1 and notes each path asked for.</summary>
        private sealed class Site : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly List<string> Asked = new List<string>();
            public readonly string Root;

            public Site()
            {
                // Port 0 lets the system pick a free port; that port is released and then used in
                // the HttpListener's prefix.
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Root = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
                free.Stop();
                listener.Prefixes.Add(Root);
                listener.Start();
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        var context = await listener.GetContextAsync();
                        lock (Asked) Asked.Add(context.Request.Url.AbsolutePath);
                        // Keeps only the file name, so "/a/item1.html" serves site/item1.html; a
                        // missing or empty file gets a 404 with no body.
                        var page = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site", Path.GetFileName(context.Request.Url.AbsolutePath));
                        var body = File.Exists(page) ? File.ReadAllBytes(page) : new byte[0];
                        context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
            }

            public void Dispose() => listener.Close();
        }

        public void Dispose()
        {
            answerer.Dispose();
            // Disposing the template also disposes the plug-in form it holds as a control.
            plugin?.PluginForm().Dispose();
        }

        [Fact]
        public void LoadNamesThePluginAndShowsTheFormInTheTemplate()
        {
            Load();
            Assert.StartsWith("test", plugin.Name());
            Assert.EndsWith(account.Id.ToString(), plugin.Name());
            Assert.Contains(Form, plugin.PluginForm().Controls.Cast<Control>());
        }

        [Fact]
        public void StartFillsTheListsAndGetsReady()
        {
            Started();
            // The expected names are those of the RssLater lists in the lists.json beside the
            // tests; with nothing selected, the lists come without pages.
            Assert.Equal(new[] { "Autos", "Inmuebles" }, Form.rv_List.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Single: start-up must log nothing besides ReadyToStart.
            Assert.Equal(CT.Current.ReadyToStart, Form.Log.Datas.Single().Message);
            Assert.NotNull(Form.Driver);
        }

        [Fact]
        public void StartWithoutTheListsFileLogsAndGoesOn()
        {
            var lists = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lists.json");
            // Without the file, PostRSS answers hasError; finally puts the file back even when
            // start-up fails.
            File.Move(lists, lists + ".away");
            try
            {
                Started();
            }
            finally
            {
                File.Move(lists + ".away", lists);
            }
            Assert.Empty(Form.rv_List.Nodes);
            // The list service's message, which names the file, is logged first, and start-up
            // still reaches ReadyToStart.
            Assert.Contains("lists.json", Form.Log.Datas.First().Message);
            Assert.Equal(CT.Current.ReadyToStart, Form.Log.Datas.Last().Message);
        }

        [Fact]
        public void RefreshListsFillsTheTreeAgain()
        {
            Started();
            // An empty tree differs in count from the two lists, so a refresh adds their names
            // again.
            Form.rv_List.Nodes.Clear();
            Form.BtnRefreshList.PerformClick();
            Pump(() => Form.rv_List.Nodes.Count == 2);

            // With a list's file selected, the lists come again with their files, once each.
            Form.rv_List.Nodes.RemoveAt(1);
            // A selected page makes SetDataList clear the tree and add each list with its pages;
            // removing one node makes the counts differ, so the rebuild happens.
            Form.rv_List.SelectNode(Form.rv_List.Nodes[0].Nodes.Add("co/autos/101.html"));
            Form.BtnRefreshList.PerformClick();
            Pump(() => Form.rv_List.Nodes.Cast<TreeNode>().Last().Nodes.Count == 1);
            Assert.Equal(new[] { 2, 1 }, Form.rv_List.Nodes.Cast<TreeNode>().Select(n => n.Nodes.Count));
        }

        [Fact]
        public void StopClosesTheFormAndEndsProcessing()
        {
            Started();
            // Set by hand so that Stop has to clear it in the saved session.
            Form.Session.IsProcessing = true;
            plugin.Stop();
            Assert.True(Form.IsDisposed);
            Assert.False(Saved().IsProcessing);
            Assert.Equal(CT.Current.ReadyToStart, Saved().Logs.Single().Message);
        }

        [Fact]
        public void ResetCountZeroesTheCountersAndSavesTheSession()
        {
            var saved = new AppSession("test", "", new AppSettings()) { JmlInsert = 3, JmlUpdate = 2, JmlIgnored = 1 };
            Load(saved);
            // Load alone reads the saved counters; nothing is started.
            Assert.Equal(3, Form.Session.JmlInsert);
            plugin.ResetCount();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { Saved().JmlInsert, Saved().JmlUpdate, Saved().JmlIgnored });
        }

        [Fact]
        public void TranslateFormAppliesTheCurrentTexts()
        {
            Load();
            // CT.Current is one object shared across the program, so both texts are put back in
            // finally for later tests.
            var logs = CT.Current.Logs;
            var message = CT.Current.Message;
            CT.Current.Logs = "Registros";
            CT.Current.Message = "Mensaje";
            try
            {
                Form.TranslateForm();
            }
            finally
            {
                CT.Current.Logs = logs;
                CT.Current.Message = message;
            }
            Assert.Equal("Registros", Form.TabLogs.Text);
            // Controls[0] of a DataView is its grid; the Message column's header comes from the CT
            // property of that name.
            Assert.Equal("Mensaje", ((DataGridView)Form.Log.Controls[0]).Columns["Message"].HeaderText);
            Assert.Equal(CT.Current.Start, Form.BtnProses.Text);
        }
        [Fact]
        public void ContinueWalksEveryTargetAndSavesTheFinishedSession()
        {
            using (var site = new Site())
            {
                Started(Unfinished(site.Root + "item1.html", site.Root + "item2.html"));
                Form.BtnContinue.PerformClick();
                // Done when no target is left and processing has ended; the pauses here are 1 s
                // each.
                Pump(() => Form.Session.Targets.Count == 0 && !Form.Session.IsProcessing);
                // The two pages are asked for first, in target order.
                Assert.Equal(new[] { "/item1.html", "/item2.html" }, site.Asked.Take(2));
                Assert.Single(Form.Log.Datas, l => l.Message.Contains("item1.html"));
                Assert.Single(Form.Log.Datas, l => l.Message.Contains("item2.html"));
                Assert.Empty(Saved().Targets);
                Assert.Equal(CT.Current.Start, Form.BtnProses.Text);
            }
        }

        [Fact]
        public void FilteredTargetIsNotFetched()
        {
            using (var site = new Site())
            {
                var saved = Unfinished(site.Root + "item2.html");
                // One pattern per line; "*item2*" matches the target, so the browser blocks it
                // before any request reaches the site.
                saved.Cfg.FilterUrls = "*/nothing\n*item2*";
                Started(saved);
                Form.BtnContinue.PerformClick();
                Pump(() => Form.Session.Targets.Count == 0 && !Form.Session.IsProcessing);
                Assert.DoesNotContain("/item2.html", site.Asked);
            }
        }

        [Fact]
        public void StopWhileProcessingKeepsTheTargetsLeft()
        {
            using (var site = new Site())
            {
                var saved = Unfinished(site.Root + "item1.html", site.Root + "item2.html");
                // 30 s pauses keep the run waiting after the first page, so the stop comes with
                // one target left.
                saved.Cfg.IntervalDetailMin = saved.Cfg.IntervalDetailMax = 30;
                Started(saved);
                Form.BtnContinue.PerformClick();
                Pump(() => Form.Session.Targets.Count == 1);
                Form.BtnProses.PerformClick();
                Assert.False(Form.Session.IsProcessing);
                Assert.Equal(site.Root + "item2.html", Saved().Targets.Single().url);
            }
        }

        [Fact]
        public void YesToTheQuestionRestoresTheSessionAndReportsTheCount()
        {
            // A file target that is not on disk, so the run needs no server; answer stays Yes.
            var saved = Unfinished("file:///nowhere.html");
            saved.Logs.Add(new Log { Message = "earlier" });
            saved.Results.Add(new Lead { Name = "Carlos" });
            Started(saved);
            Pump(() => Form.BtnContinue.Visible);
            Assert.Equal("earlier", Form.Log.Datas.Single().Message);
            Assert.Equal("Carlos", Form.Result.Datas.Single().Name);
            // The host menu's Count shows 1, from the one restored result.
            Assert.Equal("1", menu.Count);
        }

        [Fact]
        public void NoToTheQuestionStartsACleanSession()
        {
            var saved = Unfinished("file:///nowhere.html");
            saved.Logs.Add(new Log { Message = "earlier" });
            // Answers No to the restore question: the saved logs and targets are not taken over.
            answer = DialogResult.No;
            Started(saved);
            Pump(() => Form.Session.Targets.Count == 0);
            Assert.Empty(Form.Log.Datas);
            Assert.False(Form.BtnContinue.Visible);
        }

        [Fact]
        public void AutoLoginSubmitsTheAccountOnlyWhenItHasOne()
        {
            using (var site = new Site())
            {
                Started();
                // AutoLogin is private, so it is called on the form through reflection.
                var autoLogin = typeof(FrmOlxComCo).GetMethod("AutoLogin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                var shown = Form.Browser.NavigateAndWaitAsync(site.Root + "login.html", 5000);
                Pump(() => shown.IsCompleted);
                // With no account set, it gives false.
                Assert.False(((Task<bool>)autoLogin.Invoke(Form, null)).Result);
                Form.Session.Cfg.Username = "ana@example.com";
                Form.Session.Cfg.Password = "secret";
                var login = (Task<bool>)autoLogin.Invoke(Form, null);
                Pump(() => login.IsCompleted);
                Assert.True(login.Result);
                // After the login form is sent, the last path the site was asked for is
                // /index.html.
                Assert.StartsWith("/index.html", site.Asked.Last());
            }
        }
    }
}
