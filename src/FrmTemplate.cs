/*
 * The host's frame for one account: it shows the automation form inside itself. FrmWithCallBack is
 * the base of the automation form, with a way to run code on its UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    public class FrmTemplate : Form
    {
        public FrmTemplate(Account account, dynamic frmMenu, FrmOlxComCo frmPlugin)
        {
            Text = account.Code + " " + account.Id;
            Size = new Size(1100, 700);
            frmPlugin.TopLevel = false;
            frmPlugin.FormBorderStyle = FormBorderStyle.None;
            frmPlugin.Dock = DockStyle.Fill;
            Controls.Add(frmPlugin);
            frmPlugin.Show();
        }
    }

    public class FrmWithCallBack : Sunny.UI.UIForm
    {
        public void RunOnUiThread(Action action)
        {
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
