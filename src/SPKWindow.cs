using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// A window that a script creates (GUICREATE "WINDOW").
    /// </summary>
    public class SPKWindow : Form
    {
        /// <summary>
        /// Set once guiLoad has shown the window.
        /// </summary>
        public bool bLoaded = false;

        /// <summary>
        /// The declarations that GUIMsgFilter added, in the order given.
        /// </summary>
        public List<Computable> filterList = new List<Computable>();

        /// <summary>
        /// Shows the window and marks it loaded.
        /// </summary>
        public void guiLoad()
        {
            Show();
            bLoaded = true;
        }

        public void appendToFilterList(List<Computable> decls)
        {
            filterList.AddRange(decls);
        }
    }
}
