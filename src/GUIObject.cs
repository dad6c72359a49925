/*
 * Wraps one Windows Forms object (a window, tab page, group box, menu, menu item, control or
 * timer) together with a type tag, its child wrappers and script code bound to its events.
 * AddObject records a child in myObjects and also attaches it to the native container's Controls
 * or MenuItems; Dispose tears the whole tree down depth-first. CreateLink subscribes a private
 * handler to the native event and stores the code through SetLinkCode. When the event fires,
 * doLink writes event details into variables on the link's own stack, runs the code, and for
 * cancelable grid events may cancel from the returned value. Each public method serializes on a
 * per-instance lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace Sputnik
{
    /// <summary>
    /// The type tag, not the runtime class of myObj, decides which cast every switch below
    /// performs, so the two must agree.
    /// </summary>
    public sealed class GUIObject
    {
        /// <summary>
        /// Set only by the constructor; read under the lock by every type switch and by TYPE().
        /// </summary>
        private GUIObjectType vTYPE;
        /// <summary>
        /// Monitor locks are reentrant, so nested calls on the same thread, such as CreateLink into
        /// SetLinkCode or DoesLinkExist(String) into its enum overload, do not deadlock.
        /// </summary>
        private readonly object myLock;

        /// <summary>
        /// Cast according to vTYPE wherever it is used; Dispose sets it to null.
        /// </summary>
        public object myObj;
        /// <summary>
        /// Set at the start of Dispose; doLink checks it so late events do nothing.
        /// </summary>
        public bool Disposed;
        /// <summary>
        /// This class only initializes it to null; Dispose reads it to detach from a live parent.
        /// </summary>
        public GUIObject myParent;
        /// <summary>
        /// Child wrappers in the order they were added; Dispose sets it to null after disposing
        /// them.
        /// </summary>
        public List<GUIObject> myObjects;

        /// <summary>
        /// Holds at most one LINK per event type, because SetLinkCode overwrites an existing entry.
        /// </summary>
        public Dictionary<GUILinkType, LINK> linkCodes;

        /// <summary>
        /// Precondition: obj must fit type, since later casts are unchecked; for example, a WINDOW
        /// whose object is not an SPKWindow makes AddObject throw InvalidCastException.
        /// </summary>
        public GUIObject(GUIObjectType type, object obj)
        {
            myLock = new Object();
            vTYPE = type;
            myObj = obj;
            Disposed = false;
            myParent = null;
            myObjects = new List<GUIObject>();
            linkCodes = new Dictionary<GUILinkType, LINK>();
        }

        /// <summary>
        /// Repeated calls do nothing, because the Disposed flag is checked and set under the lock.
        /// </summary>
        public void Dispose()
        {
            SPKWindow sWIN;
            int a;
            GUIObject tempGUI;
            KeyValuePair<GUILinkType, LINK> tempKVP;
            LINK tempLINK;

            lock (myLock)
            {
                if (Disposed == false)
                {
                    // Setting the flag first matters for the child loop below: when each child
                    // disposes, it sees this parent as disposed and skips removing itself from
                    // myObjects, so the index-based loop is not disturbed.
                    Disposed = true;
                    switch (vTYPE)
                    {
                        case GUIObjectType.WINDOW:
                            // Any exception from disposing the window is ignored, so the rest of
                            // the teardown still runs.
                            try
                            {
                                sWIN = (SPKWindow)myObj;
                                sWIN.Dispose();
                                sWIN = null;
                            }
                            catch
                            {
                            }
                            break;

                        default:
                            // Objects that are not Controls, such as MenuItem, MainMenu or a
                            // Windows Forms Timer, are not disposed here; their reference is only
                            // dropped below.
                            if (myObj is Control)
                            {
                                ((Control)myObj).Dispose();
                            }
                            break;
                    }
                    myObj = null;
                    // Detaching from the parent happens only while the parent is still live and is
                    // a container type; during a parent's own Dispose this whole block is skipped.
                    if (myParent != null)
                    {
                        if (myParent.Disposed == false)
                        {
                            if (myParent.CanContainObjects() == true)
                            {
                                // Remove is guarded by Contains, so a child that was never
                                // recorded in the parent leaves the parent list unchanged.
                                if (myParent.myObjects.Contains(this) == true)
                                {
                                    bool bBool = myParent.myObjects.Remove(this);
                                }
                                if (myObj != null)
                                {
                                    if (myObj is Control)
                                    {
                                        if (myParent.myObj != null)
                                        {
                                            if (myParent.myObj is Control)
                                            {
                                                if (((Control)myParent.myObj).Controls.Contains((Control)myObj) == true)
                                                {
                                                    ((Control)myParent.myObj).Controls.Remove((Control)myObj);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Children are disposed recursively, depth-first, in insertion order.
                    for (a = 0; a < myObjects.Count; a++)
                    {
                        tempGUI = (GUIObject)myObjects[a];
                        tempGUI.Dispose();
                    }
                    // After this, myObjects is null, so adding children to a disposed object
                    // throws NullReferenceException.
                    myObjects.Clear();
                    myObjects = null;
                    // Nulls the fields of each stored LINK so its code, THIS value and stack are
                    // no longer referenced; the entries stay in linkCodes, and doLink's Disposed
                    // check stops any later event from using them.
                    foreach (KeyValuePair<GUILinkType, LINK> kvPairs in linkCodes)
                    {
                        tempLINK = (LINK)kvPairs.Value;
                        tempLINK.paramSV = null;
                        tempLINK.myRS.sv = null;
                        tempLINK.myRS = null;
                        tempLINK.decls = null;
                        tempLINK.myStack = null;
                    }
                }
            }
        }

        /// <summary>
        /// Alias that forwards to AddObject.
        /// </summary>
        public void addChild(GUIObject newObj) { AddObject(newObj); }
        /// <summary>
        /// For the five container types the child is always recorded in myObjects, so Dispose
        /// reaches it, but it is attached natively only when its object fits: Controls for windows,
        /// tab pages and group boxes, MenuItems for menus and menu items. For example, a Timer
        /// wrapper added to a WINDOW is recorded but added to no Controls collection. For any other
        /// type the call does nothing.
        /// </summary>
        public void AddObject(GUIObject newObj)
        {
            SPKWindow sWIN;
            GroupBox myGB;
            TabPage myTP;
            MainMenu myMM;
            MenuItem myMI;
            lock (myLock)
            {
                switch (vTYPE)
                {
                    // Throws InvalidCastException if the wrapped object is not an SPKWindow,
                    // before anything is recorded.
                    case GUIObjectType.WINDOW:
                        sWIN = (SPKWindow)myObj;
                        myObjects.Add(newObj);
                        if (newObj.myObj is Control)
                        {
                            sWIN.Controls.Add((Control)newObj.myObj);
                        }
                        break;

                    case GUIObjectType.TABPAGE:
                        myTP = (TabPage)myObj;
                        myObjects.Add(newObj);
                        if (newObj.myObj is Control)
                        {
                            myTP.Controls.Add((Control)newObj.myObj);
                        }
                        break;

                    case GUIObjectType.GROUPBOX:
                        myGB = (GroupBox)myObj;
                        myObjects.Add(newObj);
                        if (newObj.myObj is Control)
                        {
                            myGB.Controls.Add((Control)newObj.myObj);
                        }
                        break;

                    case GUIObjectType.MENU:
                        myMM = (MainMenu)myObj;
                        myObjects.Add(newObj);
                        if (newObj.myObj is MenuItem)
                        {
                            myMM.MenuItems.Add((MenuItem)newObj.myObj);
                        }
                        break;

                    case GUIObjectType.MENUITEM:
                        myMI = (MenuItem)myObj;
                        myObjects.Add(newObj);
                        if (newObj.myObj is MenuItem)
                        {
                            myMI.MenuItems.Add((MenuItem)newObj.myObj);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// True for exactly the five types that AddObject handles; Dispose uses it before detaching
        /// from a parent.
        /// </summary>
        public bool CanContainObjects()
        {
            bool bRetVal;
            lock (myLock)
            {
                switch (vTYPE)
                {
                    case GUIObjectType.WINDOW:
                    case GUIObjectType.TABPAGE:
                    case GUIObjectType.GROUPBOX:
                    case GUIObjectType.MENUITEM:
                    case GUIObjectType.MENU:
                        bRetVal = true;
                        break;
                    default:
                        bRetVal = false;
                        break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Builds a fresh LINK for one event type. A later call for the same type replaces the
        /// stored code, THIS value and stack.
        /// </summary>
        public void SetLinkCode(GUILinkType LinkType, List<Computable> LinkCode, SputnikValue LinkTHIS, STACK mystack)
        {
            LINK tempLINK;

            lock (myLock)
            {
                tempLINK = new LINK();
                tempLINK.decls = LinkCode;
                tempLINK.paramSV = LinkTHIS;
                // The return structure is created once per link and reused; doLink resets its
                // value to 0 before each run and reads it afterwards for cancellation.
                tempLINK.myRS = new ReturnStruct();
                tempLINK.myRS.flag = ReturnFlag.NONE;
                tempLINK.myRS.label = "";
                tempLINK.myRS.myThread = "";
                tempLINK.myRS.sv = new SputnikValue("");
                // Each link gets its own STACK on the caller's interpreter, so the __META,
                // MySender, THIS and __WINDOW variables that doLink writes land there and not in
                // the caller's stack.
                tempLINK.myStack = new STACK(mystack.myInterp, true);
                // Overwrites an existing entry rather than calling Add, which would throw on a
                // duplicate key.
                if (linkCodes.ContainsKey(LinkType) == true)
                {
                    linkCodes[LinkType] = tempLINK;
                }
                else
                {
                    linkCodes.Add(LinkType, tempLINK);
                }
            }
        }

        /// <summary>
        /// Maps a script-facing event name to a GUILinkType and checks whether code is stored for
        /// it.
        /// </summary>
        public bool DoesLinkExist(String LinkType)
        {
            Int32 i;
            GUILinkType LTYPE;
            lock (myLock)
            {
                // Normalizes script names to enum names; for example "deletingDataGridRow" becomes
                // "DELETINGDATAGRIDROW" and then "DELETINGROW", and "celleditbegin" becomes
                // "CELLBEGINEDIT".
                LinkType = LinkType.ToUpper().Replace("CELLEDITBEGIN", "CELLBEGINEDIT").Replace("DATAGRIDROW", "ROW");
                // Scans enum values 0 through 16 and compares each name ignoring case; a name with
                // no match returns false.
                for (i = 0; i < 17; i++)
                {
                    LTYPE = (GUILinkType)i;
                    if (String.Equals(LTYPE.ToString(), LinkType, StringComparison.OrdinalIgnoreCase)) return DoesLinkExist(LTYPE);
                }
                return false;
            }
        }

        public bool DoesLinkExist(GUILinkType LinkType)
        {
            lock (myLock)
            {
                if (linkCodes.ContainsKey(LinkType))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Answers, without side effects, whether a script event name (compared case-insensitively)
        /// is accepted for this object's type. Key, mouse and click names are accepted for any
        /// type; the others need a matching type.
        /// </summary>
        public bool IsLinkValid(String LinkType)
        {
            lock (myLock)
            {
                switch (LinkType.ToLower())
                {
                    case "textchanged":
                        switch (vTYPE)
                        {
                            case GUIObjectType.TEXTBOX:
                                return true;
                        }
                        break;

                    case "selectedindexchanged":
                        switch (vTYPE)
                        {
                            case GUIObjectType.LISTBOX:
                            case GUIObjectType.COMBOBOX:
                                return true;
                        }
                        break;

                    case "tick":
                        switch (vTYPE)
                        {
                            case GUIObjectType.TIMER:
                                return true;
                        }
                        break;

                    case "deleteddatagridrow":
                    case "deletingdatagridrow":
                    case "celleditbegin":
                    case "cellendedit":
                        switch (vTYPE)
                        {
                            case GUIObjectType.DATAGRID:
                                return true;
                        }
                        break;

                    case "keyup":
                    case "keydown":
                    case "keypress":
                    case "mouseclick":
                    case "mousedoubleclick":
                    case "mouseup":
                    case "mousedown":
                    case "mousemove":
                    case "click":
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Subscribes the matching private handler to the native event, then stores the code
        /// through SetLinkCode. Returns false for an unknown name or a type that does not support
        /// the event; in that case nothing is subscribed or stored.
        /// </summary>
        public bool CreateLink(String LinkType, List<Computable> LinkCode, SputnikValue LinkTHIS, STACK mystack)
        {
            lock (myLock)
            {
                switch (LinkType.ToLower())
                {
                    case "textchanged":
                        switch (vTYPE)
                        {
                            case GUIObjectType.TEXTBOX:
                                ((TextBox)myObj).TextChanged += new EventHandler(this.linkTextChanged);
                                SetLinkCode(GUILinkType.TEXTCHANGED, LinkCode, LinkTHIS, mystack);
                                return true;
                        }
                        break;
                    case "selectedindexchanged":
                        switch (vTYPE)
                        {
                            case GUIObjectType.COMBOBOX:
                                ((ComboBox)myObj).SelectedIndexChanged += new EventHandler(this.linkSelectedIndexChanged);
                                SetLinkCode(GUILinkType.SELECTEDINDEXCHANGED, LinkCode, LinkTHIS, mystack);
                                return true;
                            case GUIObjectType.LISTBOX:
                                ((ListBox)myObj).SelectedIndexChanged += new EventHandler(this.linkSelectedIndexChanged);
                                SetLinkCode(GUILinkType.SELECTEDINDEXCHANGED, LinkCode, LinkTHIS, mystack);
                                return true;
                        }
                        break;

                    case "tick":
                        switch (vTYPE)
                        {
                            case GUIObjectType.TIMER:
                                ((System.Windows.Forms.Timer)myObj).Tick += new EventHandler(this.linkTick);
                                SetLinkCode(GUILinkType.TICK, LinkCode, LinkTHIS, mystack);
                                return true;
                        }
                        break;

                    case "deletingdatagridrow":
                        switch (vTYPE)
                        {
                            case GUIObjectType.DATAGRID:
                                ((DataGridView)myObj).UserDeletingRow += new DataGridViewRowCancelEventHandler(this.linkDeletingRow);
                                SetLinkCode(GUILinkType.DELETINGROW, LinkCode, LinkTHIS, mystack);
                                return true;
                        }
                        break;

                    case "deleteddatagridrow":
                        switch (vTYPE)
                        {
                            case GUIObjectType.DATAGRID:
                                ((DataGridView)myObj).UserDeletedRow += new DataGridViewRowEventHandler(this.linktDeletedRow);
                                SetLinkCode(GUILinkType.DELETEDROW, LinkCode, LinkTHIS, mystack);
                                return true;

                        }
                        break;

                    case "celleditbegin":
                        switch (vTYPE)
                        {
                            case GUIObjectType.DATAGRID:
                                ((DataGridView)myObj).CellBeginEdit += new DataGridViewCellCancelEventHandler(this.linkCellBeginEdit);
                                SetLinkCode(GUILinkType.CELLBEGINEDIT, LinkCode, LinkTHIS, mystack);
                                return true;
                        }
                        break;

                    case "cellendedit":
                        switch (vTYPE)
                        {
                            case GUIObjectType.DATAGRID:
                                ((DataGridView)myObj).CellEndEdit += new DataGridViewCellEventHandler(this.linkCellEndEdit);
                                SetLinkCode(GUILinkType.CELLENDEDIT, LinkCode, LinkTHIS, mystack);
                                return true;
                        }
                        break;

                    // Key and mouse events are attached to any type by casting the wrapped object
                    // to Control.
                    case "keyup":
                        ((Control)myObj).KeyUp += new KeyEventHandler(this.linkKeyUp);
                        SetLinkCode(GUILinkType.KEYUP, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "keydown":
                        ((Control)myObj).KeyDown += new KeyEventHandler(this.linkKeyDown);
                        SetLinkCode(GUILinkType.KEYDOWN, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "keypress":
                        ((Control)myObj).KeyPress += new KeyPressEventHandler(this.linkKeyPress);
                        SetLinkCode(GUILinkType.KEYPRESS, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "mouseclick":
                        ((Control)myObj).MouseClick += new MouseEventHandler(this.linkMouseClick);
                        SetLinkCode(GUILinkType.MOUSECLICK, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "mousedoubleclick":
                        ((Control)myObj).MouseDoubleClick += new MouseEventHandler(this.linkMouseDoubleClick);
                        SetLinkCode(GUILinkType.MOUSEDOUBLECLICK, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "mouseup":
                        ((Control)myObj).MouseUp += new MouseEventHandler(this.linkMouseUp);
                        SetLinkCode(GUILinkType.MOUSEUP, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "mousedown":
                        ((Control)myObj).MouseDown += new MouseEventHandler(this.linkMouseDown);
                        SetLinkCode(GUILinkType.MOUSEDOWN, LinkCode, LinkTHIS, mystack);
                        return true;

                    case "mousemove":
                        ((Control)myObj).MouseMove += new MouseEventHandler(this.linkMouseMove);
                        SetLinkCode(GUILinkType.MOUSEMOVE, LinkCode, LinkTHIS, mystack);
                        return true;

                    // Windows and menu items get explicit casts; MenuItem is not a Control, so it
                    // cannot go through the default branch.
                    case "click":
                        switch (vTYPE)
                        {
                            case GUIObjectType.WINDOW:
                                ((SPKWindow)myObj).Click += new EventHandler(this.linkClick);
                                SetLinkCode(GUILinkType.CLICK, LinkCode, LinkTHIS, mystack);
                                return true;
                            case GUIObjectType.MENUITEM:
                                ((MenuItem)myObj).Click += new EventHandler(this.linkClick);
                                SetLinkCode(GUILinkType.CLICK, LinkCode, LinkTHIS, mystack);
                                return true;
                            default:
                                // Any other type is tried as a Control; if the cast fails, false
                                // is returned and no code is stored.
                                try
                                {
                                    ((Control)myObj).Click += new EventHandler(this.linkClick);
                                    SetLinkCode(GUILinkType.CLICK, LinkCode, LinkTHIS, mystack);
                                    return true;
                                }
                                catch
                                {
                                    return false;
                                }
                        }
                }
                // Reached for unrecognized names and for known names whose inner switch had no
                // matching type.
                return false;
            }
        }

        /// <summary>
        /// The forwarding handlers take plain EventArgs; delegate parameter contravariance lets
        /// them be attached to KeyEventHandler, MouseEventHandler and the grid handlers, and doLink
        /// casts e back according to the event type.
        /// </summary>
        private void linkTextChanged(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.TEXTCHANGED);
        }

        private void linkSelectedIndexChanged(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.SELECTEDINDEXCHANGED);
        }

        private void linkTick(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.TICK);
        }
        private void linkKeyUp(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.KEYUP);
        }
        private void linkKeyDown(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.KEYDOWN);
        }
        private void linkKeyPress(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.KEYPRESS);
        }
        private void linkClick(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.CLICK);
        }
        private void linkMouseClick(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.MOUSECLICK);
        }
        private void linkMouseDoubleClick(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.MOUSEDOUBLECLICK);
        }
        private void linkMouseUp(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.MOUSEUP);
        }
        private void linkMouseDown(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.MOUSEDOWN);
        }
        private void linkMouseMove(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.MOUSEMOVE);
        }
        private void linkCellBeginEdit(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.CELLBEGINEDIT);
        }
        private void linkCellEndEdit(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.CELLENDEDIT);
        }
        private void linktDeletedRow(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.DELETEDROW);
        }
        private void linkDeletingRow(object sender, EventArgs e)
        {
            doLink(sender, e, GUILinkType.DELETINGROW);
        }
        /// <summary>
        /// Runs the stored code for one event: it takes the lock, sets the event-specific __META,
        /// sets MySender, THIS and __WINDOW, executes the code on the link's stack, applies any
        /// cancellation, and then handles a script error raised by the handler.
        /// </summary>
        private void doLink(object sender, EventArgs e, GUILinkType CODE)
        {
            LINK tempLINK;
            KeyEventArgs myKEA;
            SputnikValue myMETA;
            SVList myROWMETA;
            KeyPressEventArgs myKPEA;
            SputnikValue mys;
            MouseEventArgs myMEA;
            SputnikValue mous;
            DataGridViewRowCancelEventArgs DGVRowCancel;
            DataGridViewCellCancelEventArgs DGVCellCancel;
            SputnikValue myL;
            DataGridViewCellEventArgs DGVCellEventArgs;
            SputnikValue myLRow;
            DataGridViewRowCancelEventArgs DGVRowCancel2;
            DataGridViewCellCancelEventArgs DGVCellCancel2;

            // Holding the lock means events on this object run one at a time, and the script code
            // runs while the lock is held.
            lock (myLock)
            {
                // Events can still fire after Dispose, because handlers are never unsubscribed;
                // this return makes them do nothing.
                if (Disposed == true)
                {
                    return;
                }
                // A handler can be subscribed without a stored entry, for example after a cast
                // failure in CreateLink's click branch; such events are ignored.
                if (linkCodes.ContainsKey(CODE) == false)
                {
                    return;
                }
                tempLINK = linkCodes[CODE];
                switch (CODE)
                {
                    // __META becomes an 8-item list: key name, KeyCode, KeyData, KeyValue,
                    // Modifiers, then Alt, Shift and Control as 1 or 0. For example, Shift+A gives
                    // "A", 65, 65601 (65 plus the 65536 Shift flag), 65, 65536, 0, 1, 0.
                    case GUILinkType.KEYUP:
                    case GUILinkType.KEYDOWN:
                        myKEA = (KeyEventArgs)e;
                        myMETA = new SputnikValue();
                        myMETA.Clear();
                        myROWMETA = myMETA.myList;
                        myROWMETA.Clear();
                        myROWMETA.Add(new SputnikValue(((KeyEventArgs)e).KeyCode.ToString()));
                        myROWMETA.Add(new SputnikValue((long)((KeyEventArgs)e).KeyCode));
                        myROWMETA.Add(new SputnikValue((long)((KeyEventArgs)e).KeyData));
                        myROWMETA.Add(new SputnikValue((long)((KeyEventArgs)e).KeyValue));
                        myROWMETA.Add(new SputnikValue((long)((KeyEventArgs)e).Modifiers));
                        myROWMETA.Add(new SputnikValue(((KeyEventArgs)e).Alt == true ? 1L : 0L));
                        myROWMETA.Add(new SputnikValue(((KeyEventArgs)e).Shift == true ? 1L : 0L));
                        myROWMETA.Add(new SputnikValue(((KeyEventArgs)e).Control == true ? 1L : 0L));
                        RVALUE.doAssign("__META", myMETA, SymEQType.EQ, tempLINK.myStack);
                        break;

                    // For KEYPRESS, __META is the typed character as a one-character string.
                    case GUILinkType.KEYPRESS:
                        myKPEA = (KeyPressEventArgs)e;
                        RVALUE.doAssign("__META", new SputnikValue(myKPEA.KeyChar.ToString()), SymEQType.EQ, tempLINK.myStack);
                        break;

                    // __META is [selected index, selected item]. The index is -1 when the
                    // selection is cleared, and the item cast requires the list's items to be
                    // strings.
                    case GUILinkType.SELECTEDINDEXCHANGED:
                        mys = new SputnikValue();
                        mys.Clear();
                        myROWMETA = mys.myList;
                        myROWMETA.Clear();
                        if (sender is ComboBox)
                        {
                            myROWMETA.Add(new SputnikValue((long)((ComboBox)sender).SelectedIndex));
                            myROWMETA.Add(new SputnikValue((String)((ComboBox)sender).SelectedItem));
                        }
                        else if (sender is ListBox)
                        {
                            myROWMETA.Add(new SputnikValue((long)((ListBox)sender).SelectedIndex));
                            myROWMETA.Add(new SputnikValue((String)((ListBox)sender).SelectedItem));
                        }
                        RVALUE.doAssign("__META", mys, SymEQType.EQ, tempLINK.myStack);
                        break;

                    // __META is [X, Y, wheel Delta, Button], with Button as the MouseButtons flag
                    // value; for example, a left click gives 1048576.
                    case GUILinkType.MOUSEUP:
                    case GUILinkType.MOUSEDOWN:
                    case GUILinkType.MOUSEMOVE:
                    case GUILinkType.MOUSECLICK:
                    case GUILinkType.MOUSEDOUBLECLICK:
                        myMEA = (MouseEventArgs)e;
                        mous = new SputnikValue();
                        mous.Clear();
                        myROWMETA = mous.myList;
                        myROWMETA.Clear();
                        myROWMETA.Add(new SputnikValue((long)((MouseEventArgs)e).X));
                        myROWMETA.Add(new SputnikValue((long)((MouseEventArgs)e).Y));
                        myROWMETA.Add(new SputnikValue((long)((MouseEventArgs)e).Delta));
                        myROWMETA.Add(new SputnikValue((long)((MouseEventArgs)e).Button));
                        RVALUE.doAssign("__META", mous, SymEQType.EQ, tempLINK.myStack);
                        break;

                    // For a row about to be deleted, __META is the row's index alone.
                    case GUILinkType.DELETINGROW:
                        DGVRowCancel = (DataGridViewRowCancelEventArgs)e;
                        RVALUE.doAssign("__META", new SputnikValue((long)((DataGridViewRow)(DGVRowCancel.Row)).Index), SymEQType.EQ, tempLINK.myStack);
                        break;

                    // Begin-edit passes [column, row], which is the reverse of CELLENDEDIT below;
                    // for column 2, row 5 this gives [2, 5].
                    case GUILinkType.CELLBEGINEDIT:
                        DGVCellCancel = (DataGridViewCellCancelEventArgs)e;
                        myL = new SputnikValue();
                        myL.Clear();
                        myROWMETA = myL.myList;
                        myROWMETA.Clear();
                        myROWMETA.Add(new SputnikValue((long)DGVCellCancel.ColumnIndex));
                        myROWMETA.Add(new SputnikValue((long)DGVCellCancel.RowIndex));
                        RVALUE.doAssign("__META", myL, SymEQType.EQ, tempLINK.myStack);
                        break;

                    // End-edit passes [row, column]; the same cell at column 2, row 5 gives [5,
                    // 2].
                    case GUILinkType.CELLENDEDIT:
                        DGVCellEventArgs = (DataGridViewCellEventArgs)e;
                        myLRow = new SputnikValue();
                        myLRow.Clear();
                        myROWMETA = myLRow.myList;
                        myROWMETA.Clear();
                        myROWMETA.Add(new SputnikValue((long)DGVCellEventArgs.RowIndex));
                        myROWMETA.Add(new SputnikValue((long)DGVCellEventArgs.ColumnIndex));
                        RVALUE.doAssign("__META", myLRow, SymEQType.EQ, tempLINK.myStack);
                        break;

                    // CLICK, and also TEXTCHANGED, TICK and DELETEDROW, which have no case here,
                    // set no __META.
                    case GUILinkType.CLICK:
                        break;
                }
                // MySender holds Environment.TickCount, the milliseconds since system start at
                // dispatch time, not the sender object.
                RVALUE.doAssign("MySender", new SputnikValue((int)Environment.TickCount), SymEQType.EQ, tempLINK.myStack);
                // THIS is assigned only when SetLinkCode was given a non-null value.
                if (tempLINK.paramSV != null)
                {
                    RVALUE.doAssign("THIS", tempLINK.paramSV, SymEQType.EQ, tempLINK.myStack);
                }
                // __WINDOW wraps this GUIObject itself, so the code can reach the object whose
                // event fired.
                RVALUE.doAssign("__WINDOW", new SputnikValue(this, SVObjType.GUIOBJECT), SymEQType.EQ, tempLINK.myStack);
                // Any exception from running the code or from converting its result is swallowed
                // here and does not reach the event source.
                try
                {
                    // Resetting the result to 0 keeps a cancel value from a previous run from
                    // carrying over into this one.
                    tempLINK.myRS.sv.setValue((long)0);
                    // Passing myRS by reference lets the executed code leave its result in
                    // myRS.sv.
                    tempLINK.myStack.ExecuteDECLS(ref tempLINK.myRS, tempLINK.decls);
                    // Only DELETINGROW and CELLBEGINEDIT are cancelable. A result above 0 cancels
                    // the event; for example, returning 1 keeps the row, while 0 or a negative
                    // value lets the deletion go ahead.
                    switch (CODE)
                    {
                        case GUILinkType.DELETINGROW:
                            DGVRowCancel2 = (DataGridViewRowCancelEventArgs)e;
                            if ((int)tempLINK.myRS.sv > 0)
                            {
                                DGVRowCancel2.Cancel = true;
                            }
                            break;
                        case GUILinkType.CELLBEGINEDIT:
                            DGVCellCancel2 = (DataGridViewCellCancelEventArgs)e;
                            if ((int)tempLINK.myRS.sv > 0)
                            {
                                DGVCellCancel2.Cancel = true;
                            }
                            break;
                    }
                }
                catch
                {
                }
                if (tempLINK.myStack != null)
                {
                    // When a script error was raised inside the handler, the message is prefixed
                    // with the event type, the thread entry running the link's stack (if any) is
                    // removed and its error is cleared.
                    if (tempLINK.myStack.bExceptionTriggered == true)
                    {
                        // For example, a failing KEYUP handler with message M ends up with
                        // "Exception during Event Handler [KEYUP]: ", a newline, then "-->M";
                        // String.Concat renders CODE by its enum name.
                        tempLINK.myStack.sExceptionMsg = String.Concat("Exception during Event Handler [", CODE, "]: \n-->", tempLINK.myStack.sExceptionMsg);
                        foreach (ThreadStruct ts in tempLINK.myStack.myInterp.threadList.All())
                            if (ts.myStack == tempLINK.myStack) tempLINK.myStack.myInterp.threadList.Remove(ts);
                        tempLINK.myStack.ResetException();
                    }
                }
            }
        }

        /// <summary>
        /// Lower-case property form of TYPE(); it reads the same locked value.
        /// </summary>
        public GUIObjectType type { get { return TYPE(); } }
        /// <summary>
        /// Reads the type tag under the lock; the tag never changes after construction.
        /// </summary>
        public GUIObjectType TYPE()
        {
            GUIObjectType bRetVal;
            lock (myLock)
            {
                bRetVal = vTYPE;
            }
            return bRetVal;
        }
    }
}
