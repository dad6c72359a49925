using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// The program's hidden main window: the owner of dialogs and the target of hot keys.
    /// </summary>
    public sealed class MainGUI : Form
    {
        /// <summary>
        /// The debug entry of the program's menu; debug() enables or disables it.
        /// </summary>
        public ToolStripMenuItem debugToolStripMenuItem = new ToolStripMenuItem();

        public MainGUI()
        {
            ShowInTaskbar = false;
        }
    }
}
