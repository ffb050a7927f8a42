/*
 * A short host: it makes an account and a menu, loads the plug-in for them, shows its form and
 * starts it. The menu receives the counts that the plug-in reports.
 */
using System;
using System.Dynamic;
using System.Reflection;
using System.Windows.Forms;
using Obsalin;

namespace Example
{
    /// <summary>
    /// The plug-in calls its menu by a name that the host does not know: by reflection (the default
    /// member) and through dynamic (any member name); both land in ShowCount.
    /// </summary>
    [DefaultMember(nameof(ShowCount))]
    public class FrmMenu : DynamicObject
    {
        public string Count { get; private set; }

        public void ShowCount(Account account, string count)
        {
            Count = count;
            Console.WriteLine($"Menu: {account.Code} {account.Id} has {count} results");
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            ShowCount((Account)args[0], (string)args[1]);
            result = null;
            return true;
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var account = new Account { Code = args.Length > 0 ? args[0] : "demo", Id = 1 };
            var plugin = new AppPlugin(account, new FrmMenu());
            var form = plugin.PluginForm();
            form.Text = plugin.Name();
            form.Shown += async (s, e) => await plugin.Start();
            Application.Run(form);
        }
    }
}
