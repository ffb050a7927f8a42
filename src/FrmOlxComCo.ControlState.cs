/*
 * Switches the form between a running and an idle state. UpdateControlState locks the inputs,
 * shows the progress bar, turns the main button into Stop, starts both timers and launches
 * GetDetail, but only while Session.LastProcess is empty. ResetForm reverses this and saves the
 * session.
 */
using System;
using Microsoft.Web.WebView2.Core;

namespace Obsalin
{
  public partial class FrmOlxComCo:FrmWithCallBack
  {
    private void UpdateControlState()
    {
      this.BtnContinue.Visible = false;

      // An empty LastProcess marks an unfinished run: GetDetail empties it on entry and sets a
      // fixed value only after all targets are done, so a finished session is not restarted here.
      if (Session.LastProcess == "")
      {
        this.Category.Enabled = false;
        this.LimitResults.Enabled = false;
        this.SaveToList.Enabled = false;
        this.BtnOtherOptions.Enabled = false;
        this.BtnActions.Enabled = false;

        this.Progres.Visible = true;
        this.BtnExportToExcel.Visible = false;

        Session.IsProcessing = true;
        Session.IsStopScroll = true;
        this.BtnProses.Text = CT.Current.Stop;
        this.BtnProses.Enabled = true;
        timerSaveSetting.Enabled = true;
        timerSaveToDb.Enabled = true;

        GetDetail();
      }
    }

    private void ResetFormWaiting()
    {

      TimerWaiting.Stop();
      this.Waiting.Visible = false;

    }

    private void InitFilterUrl()
    {
      // Each line becomes one filter pattern whatever its line ending; "a\r\nb" gives "a" and "b",
      // and blank lines stay as empty entries because of StringSplitOptions.None.
      if (!String.IsNullOrEmpty(Session.Cfg.FilterUrls))
      {
        string[] filterUrls =
          Session.Cfg.FilterUrls.Split(
            new[]
            {
              "\r\n", "\r", "\n"
            }, StringSplitOptions.None);
        Browser.InitFilterUrl(
          filterUrls, CoreWebView2WebResourceContext.All);
      }
    }
    private void ResetForm()
    {
      this.Session.IsStopScroll = true;
      this.Session.IsProcessing = false;

      this.Category.Enabled = true;
      this.LimitResults.Enabled = true;
      this.SaveToList.Enabled = true;
      this.BtnAddList.Enabled = true;
      this.BtnRefreshList.Enabled = true;
      this.BtnOtherOptions.Enabled = true;
      this.BtnActions.Enabled = true;

      this.BtnProses.Text = CT.Current.Start;
      this.BtnProses.Enabled = true;
      this.Progres.Visible = false;
      // Export is offered only when at least one result exists.
      this.BtnExportToExcel.Visible = Result.Datas.Count>0;

      timerSaveSetting.Enabled = false;
      timerSaveToDb.Enabled = false;

      Session.LastUpdate = DateTime.Now;
      SaveSession(false);
    }

    private void IncProgress()
    {
      this.Progres.Value = this.Progres.Value+1;
    }
  }
}
