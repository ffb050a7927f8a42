/*
 * Each job of the plug-in, through AppPlugin as the example host makes and starts it.
 */
using System;
using System.IO;
using System.Linq;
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
        private static int lastId;
        private readonly Account account = new Account { Code = "test", Id = Interlocked.Increment(ref lastId) };
        private readonly FrmMenu menu = new FrmMenu();
        private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
        private DialogResult answer = DialogResult.Yes;
        private AppPlugin plugin;

        private FrmOlxComCo Form => plugin.FrmPlugin;

        /// <summary>Loads the plug-in as the host does, over the given saved session; message boxes get answer.</summary>
        private AppPlugin Load(AppSession saved = null)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sessions", $"{account.Code}_{account.Id}.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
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

        private AppPlugin Started(AppSession saved = null)
        {
            Load(saved).Start();
            Pump(() => Form.BtnProses.Enabled);
            return plugin;
        }

        private static void Pump(Func<bool> done, int timeoutMs = 15000)
        {
            for (var waited = 0; !done() && waited < timeoutMs; waited += 10)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        private AppSession Saved() => JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(Form.SessionFile));

        public void Dispose()
        {
            answerer.Dispose();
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
            Assert.Equal(new[] { "Autos", "Inmuebles" }, Form.rv_List.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(CT.Current.ReadyToStart, Form.Log.Datas.Single().Message);
            Assert.NotNull(Form.Driver);
        }

        [Fact]
        public void StartWithoutTheListsFileLogsAndGoesOn()
        {
            var lists = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lists.json");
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
            Assert.Contains("lists.json", Form.Log.Datas.First().Message);
            Assert.Equal(CT.Current.ReadyToStart, Form.Log.Datas.Last().Message);
        }

        [Fact]
        public void RefreshListsFillsTheTreeAgain()
        {
            Started();
            Form.rv_List.Nodes.Clear();
            Form.BtnRefreshList.PerformClick();
            Pump(() => Form.rv_List.Nodes.Count == 2);
        }

        [Fact]
        public void StopClosesTheFormAndEndsProcessing()
        {
            Started();
            Form.Session.IsProcessing = true;
            plugin.Stop();
            Assert.True(Form.IsDisposed);
            Assert.False(Saved().IsProcessing);
        }

        [Fact]
        public void ResetCountZeroesTheCountersAndSavesTheSession()
        {
            var saved = new AppSession("test", "", new AppSettings()) { JmlInsert = 3, JmlUpdate = 2, JmlIgnored = 1 };
            Load(saved);
            Assert.Equal(3, Form.Session.JmlInsert);
            plugin.ResetCount();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { Saved().JmlInsert, Saved().JmlUpdate, Saved().JmlIgnored });
        }

        [Fact]
        public void TranslateFormAppliesTheCurrentTexts()
        {
            Load();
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
            Assert.Equal("Mensaje", ((DataGridView)Form.Log.Controls[0]).Columns["Message"].HeaderText);
            Assert.Equal(CT.Current.Start, Form.BtnProses.Text);
        }
    }
}
