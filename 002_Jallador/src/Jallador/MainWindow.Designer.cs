using System.Drawing;
using System.Windows.Forms;

namespace Jallador
{
    internal partial class MainWindow
    {
        public MainWindow()
        {
            m_title = "Manifest View";
            m_browser = new WebBrowser { Dock = DockStyle.Fill, Name = "m_browser" };
            m_status = new ToolStripStatusLabel { Name = "m_status", Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            var statusStrip = new StatusStrip { Name = "statusStrip" };
            statusStrip.Items.Add(m_status);

            var open = new ToolStripMenuItem("&Open...", null, OpenEventHandler, Keys.Control | Keys.O) { Name = "openMenuItem" };
            var exit = new ToolStripMenuItem("E&xit", null, (sender, args) => Close()) { Name = "exitMenuItem" };
            var file = new ToolStripMenuItem("&File", null, open, new ToolStripSeparator(), exit) { Name = "fileMenuItem" };
            var menu = new MenuStrip { Name = "menuStrip" };
            menu.Items.Add(file);

            SuspendLayout();
            Controls.Add(m_browser);
            Controls.Add(statusStrip);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ClientSize = new Size(640, 480);
            Name = "MainWindow";
            Text = m_title;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
