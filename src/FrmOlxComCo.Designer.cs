using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    partial class FrmOlxComCo
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LeftPanel = new FlowLayoutPanel();
            this.LblCategory = new Label();
            this.Category = new ComboBox();
            this.LblLimitResults = new Label();
            this.LimitResults = new NumericUpDown();
            this.LblData = new Label();
            this.rv_List = new ListTreeView();
            this.t_black = new TextBox();
            this.BtnRefreshList = new Button();
            this.BtnAddList = new Button();
            this.LblSaveToList = new Label();
            this.SaveToList = new ComboBox();
            this.LblOptions = new Label();
            this.IsDebug = new CheckBox();
            this.IsLoadImages = new CheckBox();
            this.BtnOtherOptions = new Button();
            this.BtnActions = new Button();
            this.MnActions = new ContextMenuStrip(this.components);
            this.MnClearCache = new ToolStripMenuItem();
            this.MnTest = new ToolStripMenuItem();
            this.Progres = new ProgressBar();
            this.Waiting = new Label();
            this.BtnProses = new Button();
            this.BtnContinue = new Button();
            this.BtnExportToExcel = new Button();
            this.Tabs = new TabControl();
            this.TabProcess = new TabPage();
            this.TabResult = new TabPage();
            this.TabLogs = new TabPage();
            this.Browser = new WebViewSingleton();
            this.Result = new ResultView();
            this.Log = new LogView();
            this.TimerWaiting = new Timer(this.components);
            this.timerSaveSetting = new Timer(this.components);
            this.timerSaveToDb = new Timer(this.components);

            this.LeftPanel.Dock = DockStyle.Left;
            this.LeftPanel.Width = 260;
            this.LeftPanel.FlowDirection = FlowDirection.TopDown;
            this.LeftPanel.WrapContents = false;
            this.LeftPanel.AutoScroll = true;
            this.LeftPanel.Controls.AddRange(new Control[]
            {
                this.LblCategory, this.Category, this.LblLimitResults, this.LimitResults, this.LblData, this.rv_List,
                this.t_black, this.BtnRefreshList, this.BtnAddList, this.LblSaveToList, this.SaveToList, this.LblOptions,
                this.IsDebug, this.IsLoadImages, this.BtnOtherOptions, this.BtnActions, this.Progres, this.Waiting,
                this.BtnProses, this.BtnContinue, this.BtnExportToExcel
            });
            foreach (Control control in this.LeftPanel.Controls)
            {
                control.Width = 235;
            }
            this.LimitResults.Maximum = 10000;
            this.LimitResults.Value = 10;
            this.rv_List.Height = 150;
            this.t_black.Multiline = true;
            this.t_black.Height = 50;
            this.BtnRefreshList.Text = "Refresh lists";
            this.BtnAddList.Text = "Add list";
            this.BtnRefreshList.Click += new System.EventHandler(this.BtnRefreshList_Click);
            this.MnActions.Items.AddRange(new ToolStripItem[] { this.MnClearCache, this.MnTest });
            this.BtnActions.ContextMenuStrip = this.MnActions;
            this.Progres.Visible = false;
            this.Waiting.Visible = false;
            this.BtnProses.Enabled = false;
            this.BtnProses.Height = 36;
            this.BtnProses.Click += new System.EventHandler(this.BtnProses_Click);
            this.BtnContinue.Visible = false;
            this.BtnContinue.Click += new System.EventHandler(this.BtnContinue_Click);
            this.BtnExportToExcel.Visible = false;

            this.Tabs.Dock = DockStyle.Fill;
            this.Tabs.TabPages.AddRange(new[] { this.TabProcess, this.TabResult, this.TabLogs });
            this.Browser.Dock = DockStyle.Fill;
            this.TabProcess.Controls.Add(this.Browser);
            this.Result.Dock = DockStyle.Fill;
            this.TabResult.Controls.Add(this.Result);
            this.Log.Dock = DockStyle.Fill;
            this.TabLogs.Controls.Add(this.Log);

            this.ClientSize = new Size(1000, 640);
            this.Controls.Add(this.Tabs);
            this.Controls.Add(this.LeftPanel);
            this.Text = "FrmOlxComCo";
        }

        private FlowLayoutPanel LeftPanel;
        internal Label LblCategory;
        internal ComboBox Category;
        internal Label LblLimitResults;
        internal NumericUpDown LimitResults;
        internal Label LblData;
        internal ListTreeView rv_List;
        internal TextBox t_black;
        internal Button BtnRefreshList;
        internal Button BtnAddList;
        internal Label LblSaveToList;
        internal ComboBox SaveToList;
        internal Label LblOptions;
        internal CheckBox IsDebug;
        internal CheckBox IsLoadImages;
        internal Button BtnOtherOptions;
        internal Button BtnActions;
        private ContextMenuStrip MnActions;
        internal ToolStripMenuItem MnClearCache;
        internal ToolStripMenuItem MnTest;
        internal ProgressBar Progres;
        internal Label Waiting;
        internal Button BtnProses;
        internal Button BtnContinue;
        internal Button BtnExportToExcel;
        private TabControl Tabs;
        internal TabPage TabProcess;
        internal TabPage TabResult;
        internal TabPage TabLogs;
        internal WebViewSingleton Browser;
        internal ResultView Result;
        internal LogView Log;
        internal Timer TimerWaiting;
        internal Timer timerSaveSetting;
        internal Timer timerSaveToDb;
    }
}
