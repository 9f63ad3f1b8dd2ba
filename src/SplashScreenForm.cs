/*
 * Builds the startup splash window in code: a centred title filling a fixed 320 by 120 white
 * window, above a 30-pixel status line docked at the bottom. It implements ISplashForm so that
 * SplashScreenDisplayer can replace the status text while the main form loads.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CumulativePatch
{
    /// <summary>
    /// The small form shown while the patcher starts, with one status line.
    /// </summary>
    public class SplashScreenForm : Form, ISplashForm
    {
        private Label statusInfo;

        public SplashScreenForm()
        {
            this.statusInfo = new Label();
            this.statusInfo.Dock = DockStyle.Bottom;
            this.statusInfo.Height = 30;
            this.statusInfo.TextAlign = ContentAlignment.MiddleCenter;
            Label title = new Label();
            title.Dock = DockStyle.Fill;
            title.Font = new Font("Microsoft Sans Serif", 12F);
            title.Text = "Cumulative Patch";
            title.TextAlign = ContentAlignment.MiddleCenter;
            // Docking is laid out from the last-added control back, so the bottom status line
            // takes its strip first and the title fills only the space above it.
            this.Controls.Add(title);
            this.Controls.Add(this.statusInfo);
            this.BackColor = Color.White;
            this.ClientSize = new Size(320, 120);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // The window has no close buttons, so it is closed through
            // SplashScreenDisplayer.Close.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        public void SetStatusInfo(string NewStatusInfo)
        {
            this.statusInfo.Text = NewStatusInfo;
        }
    }
}
