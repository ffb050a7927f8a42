/*
 * Prepares the form after loading: it enables the start and action buttons, logs that it is ready
 * and, when the previous session was left unfinished, asks whether to continue it. A yes restores
 * the saved logs and results into their views, sends the menu the restored result count and shows
 * Continue. A no empties every session list and resets the page and scroll position. After either
 * answer the setting-save timer starts and the browser driver is initialised; with no unfinished
 * session only the buttons and the ready log are set.
 */
using Microsoft.CSharp.RuntimeBinder;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Obsalin
{
    public partial class FrmOlxComCo : FrmWithCallBack
    {
        /// <summary>
        /// Static call site shared by all forms and built on first use; it invokes a member whose
        /// name is given to the binder as an empty string on FrmMenu, discarding any result, so the
        /// menu object has to accept that call (the example host's FrmMenu takes any name through
        /// TryInvokeMember).
        /// </summary>
        private static CallSite<Action<CallSite, object, Account, string>> menuCallSite;

        private async void InitAdvancedSetting()
        {
            BtnProses.Enabled = true;
            BtnActions.Enabled = true;
            AddLog(BaseConfig<CT>.Current.ReadyToStart, "!अ$۷֜", true);
            if (IsLastSessionNotCompleted)
            {
                // The flag is cleared before the dialog, so the question is put once even if this
                // method runs again.
                IsLastSessionNotCompleted = false;
                if (ShowAskDialog(
                    "",
                    BaseConfig<CT>.Current.SessionNotCompleted, UIStyle.Orange, true))
                {
                    BtnContinue.Visible = true;
                    Log.Datas = Session.Logs;
                    Log.AdaPerubahan = true;
                    Result.Datas = Session.Results;
                    Result.AdaPerubahan = true;
                    if (menuCallSite == null)
                    {
                        // Slot 0 is the receiver, bound by its runtime type; slots 1 and 2, the
                        // Account and the count text, are bound by their compile-time types.
                        CSharpArgumentInfo[] argumentInfo = new CSharpArgumentInfo[3];
                        argumentInfo[0] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null);
                        argumentInfo[1] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null);
                        argumentInfo[2] = CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null);
                        menuCallSite = CallSite<Action<CallSite, object, Account, string>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, "", null, typeof(FrmOlxComCo), argumentInfo));
                    }
                    // The count goes out as text: 12 restored results reach the menu as "12".
                    menuCallSite.Target(menuCallSite, FrmMenu, Account, Result.Datas.Count.ToString());
                    timerSaveSetting.Enabled = true;
                    await Browser.InitDriver("");
                }
                else
                {
                    BtnContinue.Visible = false;
                    // A new session starts at page 1 and scroll position 1 with empty target, log
                    // and result lists, not marked as processing.
                    Session.Page = 1;
                    Session.ScrollKe = 1;
                    Session.IsProcessing = false;
                    Session.IsStopScroll = false;
                    Session.Targets = new List<LeadTarget>();
                    Session.Logs = new List<Log>();
                    Session.Results = new List<Lead>();
                    Log.Datas = Session.Logs;
                    Log.AdaPerubahan = true;
                    Result.Datas = Session.Results;
                    Result.AdaPerubahan = true;
                    Session.LastUpdate = DateTime.UtcNow;
                    timerSaveSetting.Enabled = true;
                    await Browser.InitDriver("");
                }
            }
        }
    }
}
