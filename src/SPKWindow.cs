using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// A window that a script creates (GUICREATE "WINDOW").
    /// </summary>
    public class SPKWindow : Form
    {
        // The script handler that GUI/WndProc gives the window: its statements, the stack and
        // return slot they run on, and the value handed to them.
        public List<Computable> WndProcDecls;
        public bool useWndProcDecls;
        public STACK myStack;
        public ReturnStruct myRS;
        public SputnikValue WndProcParam;
        public bool useWndProcParam;
    }
}
