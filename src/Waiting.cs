/*
 * A small window that tells how long the pause before the next page lasts, and closes itself after
 * WorkDuration milliseconds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obsalin
{
    public class Waiting : Form
    {
        private readonly System.Windows.Forms.Label text = new System.Windows.Forms.Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Timer timer = new Timer();

        public Waiting()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new Size(460, 90);
            Controls.Add(text);
            // Dispose rather than Close, which Mono ignores while another window is modal.
            timer.Tick += (s, e) => { timer.Dispose(); Dispose(); };
        }

        public string Label { get => text.Text; set => text.Text = value; }

        public int WorkDuration { get => timer.Interval; set { timer.Interval = value; timer.Start(); } }
    }
}
