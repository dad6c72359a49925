using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// The program's hidden main window: the owner of dialogs and the target of hot keys.
    /// </summary>
    public sealed class MainGUI : Form
    {
        public MainGUI()
        {
            ShowInTaskbar = false;
        }
    }
}
