/*
 * Part of the form class: it shows a countdown dialog on the UI thread, forwards messages to the
 * Log control, applies the current language's strings to the form's labels, buttons, menu items
 * and tabs, and releases designer components when disposed.
 */
using Newtonsoft.Json;
using Obsalin.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Sunny.UI;
using Mapster;

namespace Obsalin
{
    public partial class FrmOlxComCo : FrmWithCallBack
    {
        /// <summary>
        /// Can be called from a worker thread, because the dialog is created and shown through
        /// Invoke on the form's thread. inSecond is in seconds, so 5 gives a WorkDuration of 5000
        /// milliseconds. The label text is fixed and does not come from the translation strings.
        /// </summary>
        public void ShowWaiting(int inSecond)
        {
            this.Invoke(new Action(() => { Waiting inWaiting = new Waiting() { Label = $"Melanjutkan proses otomatis di SiCepat dalam {inSecond} detik lagi ..." }; inWaiting.Show(this); inWaiting.WorkDuration = inSecond * 1000; }));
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
