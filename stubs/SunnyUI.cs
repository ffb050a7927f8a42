/*
 * Stand-in for the Sunny.UI control library: a plain Form whose dialogs are message boxes, the
 * style enum, a JSON-backed config base and the one collection helper that the plug-in calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace Sunny.UI
{
    public enum UIStyle { Orange }

    public class UIForm : Form
    {
        public bool ShowAskDialog(string title, string msg, UIStyle style, bool showMask)
        {
            return MessageBox.Show(this, msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public void ShowWarningDialog(string msg, bool showMask)
        {
            MessageBox.Show(this, msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void ShowSuccessDialog(string msg, bool showMask)
        {
            MessageBox.Show(this, msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>Current is read once from &lt;T&gt;.json beside the program, else a new T.</summary>
    public class BaseConfig<T> where T : new()
    {
        private static T current;

        public static T Current
        {
            get
            {
                if (current == null)
                {
                    var path = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, typeof(T).Name + ".json");
                    current = File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
                }
                return current;
            }
        }
    }

    public static class CollectionsEx
    {
        public static T Last<T>(IEnumerable<T> items) => items.LastOrDefault();
    }
}
