using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// A window that a script creates (GUICREATE "WINDOW").
    /// </summary>
    public class SPKWindow : Form
    {
    }
}
