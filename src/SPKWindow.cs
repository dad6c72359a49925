using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// A window that a script creates (GUICREATE "WINDOW"). It is shown by guiLoad, and script
    /// handlers installed on it (GUIWndProc, GUIMsgFilter) run for every message it receives.
    /// </summary>
    public class SPKWindow : Form
    {
        /// <summary>
        /// Set once guiLoad has shown the window.
        /// </summary>
        public bool bLoaded = false;

        /// <summary>
        /// The message handler set by GUIWndProc, the stack and return record it runs on, and the
        /// value it sees as WndProcParam.
        /// </summary>
        public List<Computable> WndProcDecls;
        public bool useWndProcDecls = false;
        public SputnikValue WndProcParam;
        public bool useWndProcParam = false;
        public STACK myStack;
        public ReturnStruct myRS;

        /// <summary>
        /// Handlers added by GUIMsgFilter; they run after WndProcDecls on the same stack.
        /// </summary>
        private readonly List<List<Computable>> filterList = new List<List<Computable>>();
        private readonly object myLock = new object();

        /// <summary>
        /// A bare window: no control box and no icon.
        /// </summary>
        public void makeRaw()
        {
            ControlBox = false;
            ShowIcon = false;
        }

        public void guiLoad()
        {
            Show();
            bLoaded = true;
        }

        public void appendToFilterList(List<Computable> decls)
        {
            lock (myLock)
            {
                filterList.Add(decls);
            }
        }

        protected override void WndProc(ref Message m)
        {
            lock (myLock)
            {
                // Handlers need the stack that GUIWndProc gives the window.
                if (myStack != null && (useWndProcDecls || filterList.Count > 0))
                {
                    if (useWndProcParam)
                        RVALUE.doAssign("WndProcParam", WndProcParam, SymEQType.EQ, myStack);
                    if (useWndProcDecls)
                        RunHandler(WndProcDecls);
                    foreach (List<Computable> decls in filterList)
                        RunHandler(decls);
                }
            }
            base.WndProc(ref m);
        }

        private void RunHandler(List<Computable> decls)
        {
            myStack.ExecuteDECLS(ref myRS, decls);
            if (myStack.bExceptionTriggered)
            {
                myStack.myInterp.Exception(myStack);
                myStack.ResetException();
            }
        }
    }
}
