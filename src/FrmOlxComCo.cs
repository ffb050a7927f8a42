/*
 * Part of the form class: it shows a countdown dialog on the UI thread, forwards messages to the
 * Log control, applies the current language's strings to the form's labels, buttons, menu items
 * and tabs, and releases designer components when disposed.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sunny.UI;
using Mapster;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmOlxComCo : FrmWithCallBack
    {
        public readonly Account Account;
        public readonly dynamic FrmMenu;
        public readonly string ToolName;
        public AppSession Session;
        public bool IsLastSessionNotCompleted;

        public DevToolsContext Driver => Browser.Driver;
        public string SessionFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sessions", ToolName + ".json");

        static FrmOlxComCo()
        {
            // Targets keep their lower-case names (url, name), which leads take as Url and Name.
            TypeAdapterConfig.GlobalSettings.Default.NameMatchingStrategy(NameMatchingStrategy.IgnoreCase);
        }

        /// <summary>
        /// Takes the account's saved session when there is one; targets left in it mean that its run
        /// did not finish, which Start asks about.
        /// </summary>
        public FrmOlxComCo(Account account, dynamic frmMenu)
        {
            Account = account;
            FrmMenu = frmMenu;
            ToolName = account.Code + "_" + account.Id;
            InitializeComponent();
            Session = File.Exists(SessionFile)
                ? JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(SessionFile))
                : new AppSession(account.Code, ToolName, new AppSettings());
            IsLastSessionNotCompleted = Session.Targets.Count > 0;
            FormClosing += (s, e) => StopScrape();
            TranslateForm();
        }

        /// <summary>
        /// Writes the session, with the log and result views' rows, to SessionFile; showLog tells so in the log.
        /// </summary>
        public void SaveSession(bool showLog)
        {
            Session.SetData(Result.Datas, Log.Datas);
            Directory.CreateDirectory(Path.GetDirectoryName(SessionFile));
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(Session, Formatting.Indented));
            if (showLog)
            {
                AddLog(SessionFile);
            }
        }

        public void ResetCount()
        {
            Session.JmlInsert = 0;
            Session.JmlUpdate = 0;
            Session.JmlIgnored = 0;
            SaveSession(true);
        }

        public void StopScrape()
        {
            ResetFormWaiting();
            ResetForm();
        }

        /// <summary>
        /// Signs in with Cfg's account on the page shown; true when its password input is gone afterwards.
        /// </summary>
        private async Task<bool> AutoLogin()
        {
            if (string.IsNullOrEmpty(Session.Cfg.Username) || string.IsNullOrEmpty(Session.Cfg.Password))
            {
                return false;
            }
            var email = await WebView2Helper.FindElementSafe(Driver, "//input[@type='email' or @name='email']", true);
            var password = await WebView2Helper.FindElementSafe(Driver, "//input[@type='password']", true);
            var submit = await WebView2Helper.FindElementSafe(Driver, "//*[@type='submit']", true);
            if (email == null || password == null || submit == null)
            {
                return false;
            }
            await email.TypeAsync(Session.Cfg.Username);
            await password.TypeAsync(Session.Cfg.Password);
            await submit.ClickAsync();
            return await WebView2Helper.FindElementSafe(Driver, "//input[@type='password']", true) == null;
        }

        private void BtnProses_Click(object sender, EventArgs e)
        {
            if (Session.IsProcessing)
            {
                StopScrape();
                return;
            }
            Session.Category = Category.Text;
            Session.TargetLimit = (int)LimitResults.Value;
            Session.IsDebug = IsDebug.Checked;
            Session.IsLoadImage = IsLoadImages.Checked;
            UpdateControlState();
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            UpdateControlState();
        }

        private async void BtnRefreshList_Click(object sender, EventArgs e)
        {
            await SetDataList(true);
        }

        /// <summary>
        /// Can be called from a worker thread, because the dialog is created and shown through
        /// Invoke on the form's thread. inSecond is in seconds, so 5 gives a WorkDuration of 5000
        /// milliseconds. The label text is fixed and does not come from the translation strings.
        /// </summary>
        public void ShowWaiting(int inSecond)
        {
            this.Invoke(new Action(() => { Waiting waiting = new Waiting() { Label = $"Melanjutkan proses otomatis di SiCepat dalam {inSecond} detik lagi ..." }; waiting.Show(this); waiting.WorkDuration = inSecond * 1000; }));
        }


        /// <summary>
        /// Does nothing when Log is null; otherwise the message is tagged with ToolName.
        /// </summary>
        public void AddLog(string Message, string Category = "Info", bool AddToDebug = true)
        {
            Log?.AddData(ToolName, Message, Category, AddToDebug);
        }

        /// <summary>
        /// Can be rerun after a language change. Log and Result are skipped while null, so an early
        /// call sets only the form's own texts.
        /// </summary>
        public void TranslateForm()
        {
            var Translate = CT.Current;

            LblCategory.Text = Translate.Category;
            LblLimitResults.Text = Translate.LimitResults;
            LblData.Text = Translate.Data;
            LblSaveToList.Text = Translate.SaveToList;
            LblOptions.Text = Translate.Options;
            IsDebug.Text = Translate.IsDebug;
            IsLoadImages.Text = Translate.IsLoadImages;
            BtnProses.Text = Translate.Start;
            BtnContinue.Text = Translate.Continue;
            BtnExportToExcel.Text = Translate.ExportToExcel;
            BtnOtherOptions.Text = Translate.OtherOptions;
            BtnActions.Text = Translate.Actions;
            MnClearCache.Text = Translate.ClearCache;
            MnTest.Text = Translate.Test;

            TabProcess.Text = Translate.Process;
            TabResult.Text = Translate.Results;
            TabLogs.Text = Translate.Logs;

            Log?.Translate();
            Result?.Translate();
        }

        /// <summary>
        /// Components are released only when disposing is true, not on the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
