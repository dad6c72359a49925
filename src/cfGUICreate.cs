/*
 * Implements the script function GUICREATE. The first argument picks what to build: a Windows
 * Forms window, a tab page or one of several child controls. The call builds it, wraps it in a
 * GUIObject and returns it through RS.sv with atom.setObject. The two window kinds need no parent
 * and are placed on the primary screen. TABPAGE needs a TABSHEET parent whose TabControl it joins
 * directly. Every other kind first resolves and checks a parent GUIObject, then switches a second
 * time on the same name. Each branch checks its own argument count and reports problems through
 * mystack.e before returning, so the zero stored in RS.sv[0] at the start remains the result.
 */
using System;
        using System.Collections.Generic;
        using System.Linq;

        using System.Windows.Forms;
        using System.Drawing;
        using System.Drawing.Drawing2D;

        namespace Sputnik {
            /// <summary>
            /// Has no fields, so every call depends only on its parameters, the evaluation stacks
            /// and the GUIObject tree reachable through the arguments.
            /// </summary>
            public sealed class cfGUICreate : COREFunction {
                /// <summary>
                /// Constant identifier for this core function; the kind of object to build is
                /// chosen separately by the first argument of each call.
                /// </summary>
                public override string Name { get { return "GUICREATE"; } }
                /// <summary>
                /// Params holds unevaluated Computables, and each one is turned into a value with
                /// getValue against paramStack just before use. The result goes into RS.sv and
                /// errors are raised on mystack; every exit path either sets a GUIObject result or
                /// raises exactly one error.
                /// </summary>
                public override void Call(ref object myObject, ref ReturnStruct RS,
                    List<Computable> Params, STACK paramStack, STACK mystack) {

                    // Only the subfunction selector is required at this point, because the valid
                    // counts differ per kind and each case checks its own range. The usage text
                    // shown here is the WINDOW signature, whatever kind was intended.
                    if (Params.Count < 1) {
                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + 
                            "(string <window_name>, string <window_title>, " +
                                "[int <width>, int <height>, int <x_loc>, int <y_loc>, " +
                                "enum <form_border> WINDOW_BORDER=WINDOW_SIZABLE])"); return; }
                    // Stores 0 as the result before any branch runs, so an error return below
                    // still leaves a defined result for the caller.
                    RS.sv[0] = 0;
                    // The selector is matched by a C# string switch, which compares ordinally and
                    // case-sensitively. "window" would not match "WINDOW" unless getString
                    // normalises it.
                    string fn = getString(getValue(Params[0], paramStack));

                    // Three groups follow: top-level windows (WINDOW, WINDOW_RAW), TABPAGE with
                    // its own parent checks, and every other control kind, which share one
                    // parent-resolution step. Each case ends in a return, so control reaches the
                    // error after the switch only for an unknown selector.
                    switch (fn) {
                        
                        #region "WINDOW"
                        // Top-level form with no parent; argument 1 is the caption, and width,
                        // height, x, y and border style may follow in that order.
                        case "WINDOW": {
                                // Accepts 2 through 7 arguments in total: the selector, the
                                // caption, and up to five optional trailing values, each read only
                                // when present.
                                if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && Params.Count != 5 &&
                                    Params.Count != 6 && Params.Count != 7) {
                                    mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + "(string <window_name>, " +
                                            "string <window_title>, [int <width>, int <height>, int <x_loc>, int <y_loc>, " +
                                            "enum <form_border> WINDOW_BORDER=WINDOW_SIZABLE])"); return; }
                                // Used as the visible caption (Text); the form's Name property is
                                // cleared below, not set from this value.
                                string name = getString(getValue(Params[1], paramStack));
                                // An omitted width or height defaults to 640 by 480, and these
                                // same values feed the centring arithmetic further down.
                                int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 640;
                                int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 480;
                                // -1 is the "not given" marker for both coordinates; it makes the
                                // window stay at the centred position computed below.
                                int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : -1;
                                int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : -1;
                                // An omitted border argument selects WINDOW_SIZABLE; a supplied
                                // value is compared against the WINDOW_BORDER cases as a plain
                                // int.
                                int border = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : (int)WINDOW_BORDER.WINDOW_SIZABLE;

                                // The form's title, size and start mode are set before the border
                                // style and location, and only after all of that is it wrapped in
                                // a GUIObject.
                                SPKWindow SW = new SPKWindow();
                                SW.Name = "";
                                SW.Text = name;
                                SW.Width = w;
                                SW.Height = h;
                                // Windows Forms honours an assigned Location at first show only
                                // when StartPosition is Manual. Without this line the centring and
                                // x/y handling below could be replaced by the framework's default
                                // placement.
                                SW.StartPosition = FormStartPosition.Manual;

                                // Translates the script's border enum into FormBorderStyle. Any
                                // value not listed, including WINDOW_DIALOG_SIZABLE, which only
                                // WINDOW_RAW handles, falls to the default and yields a sizable
                                // window.
                                switch (border) {

                                    case (int)WINDOW_BORDER.WINDOW_NONE: {
                                            SW.FormBorderStyle = FormBorderStyle.None; break;
                                        }

                                    // Each fixed-border style here also hides the maximize box.
                                    // Otherwise the user could still maximize a window whose
                                    // border is meant to stop resizing.
                                    case (int)WINDOW_BORDER.WINDOW_STATIC_SINGLE: {
                                            SW.FormBorderStyle = FormBorderStyle.FixedSingle;
                                            SW.MaximizeBox = false; break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_STATIC_3D: {
                                            SW.FormBorderStyle = FormBorderStyle.Fixed3D;
                                            SW.MaximizeBox = false; break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_DIALOG: {
                                            SW.FormBorderStyle = FormBorderStyle.FixedDialog;
                                            SW.MaximizeBox = false; break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_SIZABLE: {
                                            SW.FormBorderStyle = FormBorderStyle.Sizable; break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_STATIC_TOOL: {
                                            SW.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                                            SW.MaximizeBox = false; break;
                                        }

                                    default: {
                                            SW.FormBorderStyle = FormBorderStyle.Sizable;
                                            break;
                                        }
                                }

                                // Centres the window in the primary screen's working area, which
                                // excludes the taskbar. For example, a 1920 by 1040 working area
                                // with the default 640 by 480 window gives cx 1280 and cy 560, so
                                // Location becomes (640, 280).
                                int tx = Screen.PrimaryScreen.WorkingArea.Width;
                                int ty = Screen.PrimaryScreen.WorkingArea.Height;
                                // If the window is wider or taller than the working area, the
                                // difference is negative and the centred position lies partly off
                                // screen to the left or top.
                                int cx = tx - w;
                                int cy = ty - h;
                                // Integer division truncates toward zero, so an odd difference
                                // such as 1281 gives 640 and the window sits one pixel nearer the
                                // left edge.
                                SW.Location = new Point(cx / 2, cy / 2);

                                // Each axis is overridden separately, so passing x alone keeps
                                // vertical centring. Because -1 means "not given", a position of
                                // exactly -1 cannot be requested.
                                if (x != -1) SW.Left = x;
                                if (y != -1) SW.Top = y;

                                
                                // A window wraps with type WINDOW and gets no myParent or addChild
                                // link, unlike every control built further down.
                                GUIObject SW_obj = new GUIObject(GUIObjectType.WINDOW, SW);

                                // Hands the wrapper back as the function's object result tagged
                                // GUIOBJECT. The return keeps execution from reaching the
                                // invalid-subfunction error after the switch.
                                atom.setObject(RS.sv, SW_obj, SVObjType.GUIOBJECT); return; }
                        #endregion

                        #region "WINDOW_RAW"
                        // Same arguments, defaults and placement as WINDOW, with three
                        // differences. makeRaw runs first, the fixed border styles leave the
                        // maximize box alone, and WINDOW_DIALOG_SIZABLE is recognised explicitly.
                        case "WINDOW_RAW": {
                                if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && Params.Count != 5 &&
                                    Params.Count != 6 && Params.Count != 7) {
                                    mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + "(string <window_name>, " +
                                            "string <window_title>, [int <width>, int <height>, int <x_loc>, int <y_loc>, " +
                                            "enum <form_border> WINDOW_BORDER=WINDOW_SIZABLE])"); return; }
                                string name = getString(getValue(Params[1], paramStack));
                                int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 640;
                                int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 480;
                                int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : -1;
                                int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : -1;
                                int border = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : (int)WINDOW_BORDER.WINDOW_SIZABLE;

                                SPKWindow SW = new SPKWindow();
                                // Runs before any property is set, so wherever it overlaps with
                                // the lines below, the values assigned below are the ones the
                                // window ends up with.
                                SW.makeRaw();
                                SW.Name = "";
                                SW.Text = name;
                                SW.Width = w;
                                SW.Height = h;
                                // Manual start position, for the same reason as in WINDOW: the
                                // computed Location must be honoured when the form is first shown.
                                SW.StartPosition = FormStartPosition.Manual;

                                // Same mapping as in WINDOW, but the fixed styles only change the
                                // border and do not touch MaximizeBox.
                                switch (border) {

                                    case (int)WINDOW_BORDER.WINDOW_NONE: {
                                            SW.FormBorderStyle = FormBorderStyle.None; break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_STATIC_SINGLE: {
                                            SW.FormBorderStyle = FormBorderStyle.FixedSingle;
                                            break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_STATIC_3D: {
                                            SW.FormBorderStyle = FormBorderStyle.Fixed3D;
                                            break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_DIALOG: {
                                            SW.FormBorderStyle = FormBorderStyle.FixedDialog;
                                            break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_SIZABLE: {
                                            SW.FormBorderStyle = FormBorderStyle.Sizable; break;
                                        }

                                    case (int)WINDOW_BORDER.WINDOW_STATIC_TOOL: {
                                            SW.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                                            break;
                                        }

                                    // Gives the same result as WINDOW_SIZABLE and the default
                                    // case, a plain sizable border.
                                    case (int)WINDOW_BORDER.WINDOW_DIALOG_SIZABLE: {
                                            SW.FormBorderStyle = FormBorderStyle.Sizable;
                                            break;
                                        }

                                    default: {
                                            SW.FormBorderStyle = FormBorderStyle.Sizable;
                                            break;
                                        }
                                }

                                // Same centring arithmetic as WINDOW: with a 1920 by 1040 working
                                // area and an 800 by 600 window, Location starts at (560, 220)
                                // before any x or y override.
                                int tx = Screen.PrimaryScreen.WorkingArea.Width;
                                int ty = Screen.PrimaryScreen.WorkingArea.Height;
                                int cx = tx - w;
                                int cy = ty - h;
                                SW.Location = new Point(cx / 2, cy / 2);

                                // Only the coordinates the script supplied replace the centred
                                // ones; -1 again means "keep centred".
                                if (x != -1) SW.Left = x;
                                if (y != -1) SW.Top = y;

                                
                                // Wrapped as type WINDOW, like the non-raw variant, so later code
                                // sees no difference in GUIObject type between the two.
                                GUIObject SW_obj = new GUIObject(GUIObjectType.WINDOW, SW);

                                atom.setObject(RS.sv, SW_obj, SVObjType.GUIOBJECT); return; }
                        #endregion
                        
                        #region "TABPAGE"
                        // Adds a page to an existing tab control. Exactly three arguments: the
                        // selector, a GUIObject whose type is TABSHEET (as made by TAB), and the
                        // page caption.
                        case "TABPAGE": {
                                if (Params.Count != 3) {
                                    mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + 
                                        "(GUIObject <tab_control>, string <tabname>)"); return; }

                                // The parent handle is evaluated once here and inspected through
                                // the checks that follow.
                                SputnikValue parentX = getValue(Params[1], paramStack);

                                // Both conditions must hold: the value must be an object and must
                                // be recognised as a GUI object. If either fails, the block is
                                // skipped and the "Non-GUIOBJECT" error after it is raised.
                                if (parentX.TYPE() == SVType.OBJECT) { if (Helpers.as_GUI(atom.getObject(parentX)) == SVObjType.GUIOBJECT) {
                                        
                                        // Cast only after as_GUI has identified the object as a
                                        // GUIOBJECT, so it is read as a GUIObject.
                                        GUIObject parent = (GUIObject)atom.getObject(parentX);
                                        // Requires both the TABSHEET tag and a TabControl
                                        // underneath, because the code below casts myObj to
                                        // TabControl and adds to its TabPages.
                                        if (parent.type != GUIObjectType.TABSHEET || !(parent.myObj is TabControl)) {
                                            mystack.e(STACKErrors.OBJECT_NULL, "Non-" + GUIObjectType.TABSHEET.ToString() + 
                                                " GUIObject passed to " + this.GetType().Name + "!"); return; }
                                        // A destroyed parent is rejected before anything is
                                        // created, so no page is built for a tab control that has
                                        // been disposed.
                                        if (parent.Disposed) {
                                            mystack.e(STACKErrors.OBJECT_NULL, "The " + GUIObjectType.TABSHEET.ToString() + 
                                                "GUIObject would be, as it has been destroyed by invoke of '" + this.GetType().Name + "'!"); return; }

                                        
                                        if (Params.Count != 3) {
                                            mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + "(GUIObject <tab_control>, string <tabname>)"); return; }

                                        // The count was already required to be three, so Params[2]
                                        // is always read here and the empty-string fallback is not
                                        // used.
                                        string tabname = Params.Count > 2 ? getString(getValue(Params[2], paramStack)) : "";

                                        // The page's caption is the visible tab label, taken
                                        // straight from the script's third argument.
                                        TabPage myControl = new TabPage();
                                        myControl.Text = tabname;

                                        GUIObject me = new GUIObject(GUIObjectType.TABPAGE, myControl);
                                    // The back-link from child to parent is set before
                                    // registration, so the parent's child list never holds a page
                                    // without its myParent.
                                    me.myParent = parent;

                                        // The cast succeeds because the check above already
                                        // required parent.myObj to be a TabControl.
                                        TabControl p = (TabControl)parent.myObj;

                                        // This branch joins the Windows Forms tree here itself.
                                        // The control branches further down only call addChild and
                                        // contain no such line.
                                        p.TabPages.Add(myControl); // add the tab to the tab control
                                        parent.addChild(me); // add this item to the children of the parent object
                                        atom.setObject(RS.sv, me, SVObjType.GUIOBJECT); // return the details of the object
                                        return;
                                    } } 

                                // Reached when the second argument is not an object, or is an
                                // object that as_GUI does not identify as a GUI object.
                                mystack.e(STACKErrors.OBJECT_NULL, "Non-GUIOBJECT passed to " + this.GetType().Name + "!"); return; }
                        #endregion
                        
                        #region Everything else
                        // Child controls and components. They share one parent-resolution step,
                        // and a second switch on the same selector then builds the specific kind.
                        case "MENU": 
                        case "MENUITEM":
                        case "PICTUREBOX": 
                        case "PROGRESSBAR":
                        case "TIMER": 
                        case "RICHTEXTBOX":
                        case "TEXTBOX": 
                        case "MULTILINETEXTBOX":
                        case "BUTTON":
                        case "LABEL":
                        case "CHECKBOX": 
                        case "RADIOBUTTON": 
                        case "COMBOBOX":
                        case "LISTBOX": 
                        case "TAB": 
                        case "GROUPBOX":
                        case "DATAGRID": {

                                // At least the selector and a parent are needed before the parent
                                // can be resolved. Each kind checks its exact count later inside
                                // the inner switch.
                                if (Params.Count < 2) {
                                    mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + 
                                        "(GUIObject <parent_object>, " + "...)"); return; }

                                // Unlike TABPAGE, any GUIObject type is accepted here as long as
                                // it is live and CanContainObjects returns true for it.
                                SputnikValue parentX = getValue(Params[1], paramStack);
                                if (parentX.TYPE() == SVType.OBJECT) {
                                    if (Helpers.as_GUI(atom.getObject(parentX)) == SVObjType.GUIOBJECT) {

                                        // At this point, the first parameter is a GUIObject; if it can have children,
                                        // we jump to the appropriate section and attempt a command.
                                        GUIObject parent = (GUIObject)atom.getObject(parentX);
                                        // Rejects a parent that has been destroyed before asking
                                        // whether it can hold children, so nothing is attached to
                                        // a disposed object.
                                        if (parent.Disposed) { mystack.e(STACKErrors.OBJECT_NULL, this.GetType().Name + ": The GUIObject would be, as it has been destroyed!"); return; } 

                                        // When the parent cannot take children, the inner switch
                                        // is skipped and the "Invalid parent object" error below
                                        // is raised instead.
                                        if (parent.CanContainObjects()) {
                                        // Same selector as the outer switch. Every label in the
                                        // outer group has a matching case here, and each case
                                        // returns after setting the result or raising an error.
                                        switch (fn) {

                                            #region "MENU"
                                            // Creates a menu bar object. Exactly two arguments are
                                            // accepted, so no caption or other value is read for
                                            // it.
                                            case "MENU": {
                                                    if (Params.Count != 2) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + 
                                                    "(GUIObject <parent_object>, string <name_menuItem>)"); return; }

                                                    
                                                    // MainMenu is a component, not a Control, so it has
                                                    // no position or size to set. It is linked into the
                                                    // tree only through the GUIObject parent and child
                                                    // links.
                                                    MainMenu myMenu = new MainMenu();
                                                    GUIObject me = new GUIObject(GUIObjectType.MENU, myMenu);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; }

                                            #endregion

                                            #region "MENUITEM"
                                            // Creates a single menu entry. Exactly three
                                            // arguments: the selector, the parent GUIObject and
                                            // the entry's caption.
                                            case "MENUITEM": {
                                                    if (Params.Count != 3) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name + 
                                                    "(GUIObject <parent_object>, string <name_menuItem>)"); return; }

                                                    string tabname = getString(getValue(Params[2], paramStack));
                                                    // The MenuItem(string) constructor sets the entry's
                                                    // text. The item is created with no click handler
                                                    // and no sub-items.
                                                    MenuItem myMenu = new MenuItem(tabname);
                                                    GUIObject me = new GUIObject(GUIObjectType.MENUITEM, myMenu);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; }

                                            #endregion

                                            #region "PICTUREBOX"
                                            // Accepts 4 through 7 arguments, so the first two
                                            // numeric values are always read from the arguments
                                            // and the defaults apply only to the later ones.
                                            case "PICTUREBOX": {
                                                    if (Params.Count != 4 && Params.Count != 5 && Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, [int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }
                                                    // With exactly four arguments, the last two reads
                                                    // fall back to 110 and 25, so the box gets Width 110
                                                    // and Height 25.
                                                    int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 8;
                                                    int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 110;
                                                    int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 25;

                                                    
                                                    // No image is loaded here; the box is created empty
                                                    // with only its bounds set.
                                                    PictureBox myctrl = new PictureBox();
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    // The script receives a PICTUREBOX-typed handle
                                                    // whose myParent points to the resolved parent.
                                                    GUIObject me = new GUIObject(GUIObjectType.PICTUREBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "PROGRESSBAR"
                                            // Same argument range and default values as
                                            // PICTUREBOX. With four arguments, Width and Height
                                            // fall back to 110 and 25.
                                            case "PROGRESSBAR": {
                                                    if (Params.Count != 4 && Params.Count != 5 && Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, [int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }
                                                    int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 8;
                                                    int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 110;
                                                    int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 25;

                                                    
                                                    // Created with the framework's default Minimum,
                                                    // Maximum and Value, since nothing else is set here.
                                                    ProgressBar myctrl = new ProgressBar();
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.PROGRESSBAR, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return;
                                                }
                                            #endregion

                                            #region "TIMER"
                                            // Creates a timer. Exactly three arguments: the
                                            // selector, the parent GUIObject and the interval.
                                            case "TIMER": {
                                                    if (Params.Count != 3) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, int <tick_time>)"); return; }
                                                    // The interval is in milliseconds, as Windows Forms
                                                    // Timer.Interval expects.
                                                    int tick = getInt(getValue(Params[2], paramStack));

                                                    // Resolves to System.Windows.Forms.Timer, the only
                                                    // Timer in the imported namespaces. It raises Tick
                                                    // on the UI thread and starts disabled, so it does
                                                    // not tick until something enables it.
                                                    Timer myctrl = new Timer();
                                                    // Windows Forms throws ArgumentOutOfRangeException
                                                    // for an interval below 1, so a zero or negative
                                                    // tick value fails here instead of creating a timer.
                                                    myctrl.Interval = tick;

                                                    // The timer is a component, not a Control, and has
                                                    // no visible bounds. The GUIObject links are its
                                                    // only connection to the parent.
                                                    GUIObject me = new GUIObject(GUIObjectType.TIMER, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return;
                                                }
                                            #endregion

                                            #region "RICHTEXTBOX"
                                        // Rich text control. Accepts 3 through 7 arguments: the
                                        // selector, the parent, the initial text, then up to four
                                        // numeric values.
                                        case "RICHTEXTBOX": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    // Params[2] is always the text for this kind, so the
                                                    // numeric values begin at Params[3].
                                                    string what = getString(getValue(Params[2], paramStack));
                                                    // With exactly three arguments, every numeric read
                                                    // uses its default: Left 8, Top 8, Width 110 and
                                                    // Height 25.
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    // Text is assigned as plain text through the Text
                                                    // property, not parsed as RTF.
                                                    RichTextBox myctrl = new RichTextBox();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.RICHTEXTBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "TEXTBOX"
                                            // Single-line text field. Its argument layout and
                                            // defaults match RICHTEXTBOX: text at Params[2], then
                                            // up to four optional numbers.
                                            case "TEXTBOX": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    // While Multiline is false, Windows Forms fixes a
                                                    // TextBox's height from its font, so the Height
                                                    // assigned below may not take effect as given.
                                                    TextBox myctrl = new TextBox();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    // Wrapped with type TEXTBOX, the same tag the
                                                    // multiline variant below uses.
                                                    GUIObject me = new GUIObject(GUIObjectType.TEXTBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion


                                            #region "MULTITEXTBOX"
                                        // Multiline text field with both scroll bars. It takes the
                                        // same arguments and defaults as TEXTBOX.
                                        case "MULTILINETEXTBOX": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    TextBox myctrl = new TextBox();
                                                    // Multiline is switched on before Height is
                                                    // assigned, so the full requested height is kept
                                                    // instead of the single-line height the font would
                                                    // impose.
                                                    myctrl.Multiline = true;
                                                    // ScrollBars.Both shows a horizontal bar only when
                                                    // word wrap is off, which is not changed here. A
                                                    // long line therefore still wraps by default.
                                                    myctrl.ScrollBars = ScrollBars.Both;
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    // Tagged TEXTBOX, not a separate type, so code that
                                                    // switches on GUIObject type sees the multiline and
                                                    // single-line variants as the same kind.
                                                    GUIObject me = new GUIObject(GUIObjectType.TEXTBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "BUTTON"
                                            // Push button. Its caption comes from Params[2], and
                                            // the numeric layout and defaults are the same as the
                                            // other text-bearing controls.
                                            case "BUTTON": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    // Created with no Click handler attached here. With
                                                    // only three arguments it is 110 by 25 at (8, 8).
                                                    Button myctrl = new Button();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.BUTTON, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion
                                            
                                            #region "LABEL"
                                            // Static text label, built with the same argument
                                            // layout and defaults as BUTTON.
                                            case "LABEL": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    // Label's AutoSize stays at the framework default,
                                                    // so the Width and Height assigned below are used as
                                                    // given.
                                                    Label myctrl = new Label();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.LABEL, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "CHECKBOX"
                                            // Check box whose caption comes from Params[2]. It
                                            // starts unchecked because Checked is never set here.
                                            case "CHECKBOX": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    CheckBox myctrl = new CheckBox();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.CHECKBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "RADIOBUTTON"
                                            // Radio button whose caption comes from Params[2].
                                            // Windows Forms makes radio buttons that share a
                                            // direct container mutually exclusive, so grouping
                                            // follows the container they end up in.
                                            case "RADIOBUTTON": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    RadioButton myctrl = new RadioButton();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.RADIOBUTTON, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "COMBOBOX"
                                            // Drop-down list. Accepts 2 through 6 arguments, and
                                            // the numeric values start at Params[2] because no
                                            // text is read for this kind.
                                            case "COMBOBOX": {
                                                    
                                                    if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && 
                                                        Params.Count != 5 && Params.Count != 6) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, [string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>]])"); return; }

                                                    // With exactly two arguments, all four numeric reads
                                                    // use their defaults: Left 8, Top 8, Width 220 and
                                                    // Height 220.
                                                    int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 8;
                                                    int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 220;
                                                    int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 220;

                                                    // Created with no items; its DropDownStyle stays at
                                                    // the framework default.
                                                    ComboBox myctrl = new ComboBox();
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.COMBOBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "LISTBOX"
                                            // List of items, with the same argument layout as
                                            // COMBOBOX: numeric values from Params[2] and defaults
                                            // of 8, 8, 220 and 220.
                                            case "LISTBOX": {
                                                    
                                                    if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && 
                                                        Params.Count != 5 && Params.Count != 6) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, [string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>]])"); return; }

                                                    int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 8;
                                                    int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 220;
                                                    int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 220;

                                                    // Created with no items; selection mode and other
                                                    // list settings stay at the framework defaults.
                                                    ListBox myctrl = new ListBox();
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.LISTBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "TAB"
                                            // Tab control. Accepts 2 through 6 arguments, with the
                                            // numeric values starting at Params[2].
                                            case "TAB": {
                                                    
                                                    if (Params.Count != 2 && Params.Count != 3 && Params.Count != 4 && 
                                                        Params.Count != 5 && Params.Count != 6) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, [int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 8;
                                                    int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 220;
                                                    int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 220;

                                                    // Created with no pages. Pages are added later with
                                                    // the TABPAGE subfunction, which requires this
                                                    // handle as its parent.
                                                    TabControl myctrl = new TabControl();
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    // Tagged TABSHEET, not TAB. That tag, together with
                                                    // the TabControl underneath, is exactly what the
                                                    // TABPAGE branch checks for.
                                                    GUIObject me = new GUIObject(GUIObjectType.TABSHEET, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me);

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                                #region "GROUPBOX"
                                            // Captioned frame. Its caption comes from Params[2],
                                            // followed by up to four numeric values with the same
                                            // defaults as the other text-bearing controls.
                                            case "GROUPBOX": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && Params.Count != 5 && 
                                                        Params.Count != 6 && Params.Count != 7) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, string <text>, " +
                                                        "[int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    string what = getString(getValue(Params[2], paramStack));
                                                    int w = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int h = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 8;
                                                    int x = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 110;
                                                    int y = Params.Count > 6 ? getInt(getValue(Params[6], paramStack)) : 25;

                                                    // With only three arguments the frame is 110 by 25
                                                    // at (8, 8).
                                                    GroupBox myctrl = new GroupBox();
                                                    myctrl.Name = "";
                                                    myctrl.Text = what;
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.GROUPBOX, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            #region "DATAGRID"
                                            // Grid control. Accepts 3 through 6 arguments, with
                                            // the numeric values read from Params[2] onward.
                                            case "DATAGRID": {
                                                    
                                                    if (Params.Count != 3 && Params.Count != 4 && 
                                                        Params.Count != 5 && Params.Count != 6) {
                                                        mystack.e(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, this.GetType().Name +
                                                    "(GUIObject <parent_object>, [int <width>, int <height>, int <x_loc>, int <y_loc>])"); return; }

                                                    // Because at least three arguments are required, the
                                                    // first numeric value always comes from the
                                                    // arguments; with three arguments the rest default
                                                    // to 8, 220 and 220.
                                                    int w = Params.Count > 2 ? getInt(getValue(Params[2], paramStack)) : 8;
                                                    int h = Params.Count > 3 ? getInt(getValue(Params[3], paramStack)) : 8;
                                                    int x = Params.Count > 4 ? getInt(getValue(Params[4], paramStack)) : 220;
                                                    int y = Params.Count > 5 ? getInt(getValue(Params[5], paramStack)) : 220;

                                                    // Created with no columns, rows or data source; only
                                                    // its name and bounds are set.
                                                    DataGridView myctrl = new DataGridView();
                                                    myctrl.Name = "";
                                                    myctrl.Left = w;
                                                    myctrl.Top = h;
                                                    myctrl.Width = x;
                                                    myctrl.Height = y;

                                                    GUIObject me = new GUIObject(GUIObjectType.DATAGRID, myctrl);
                                                    me.myParent = parent;
                                                    parent.addChild(me); // add this item to the children of the parent object

                                                    atom.setObject(RS.sv, me, SVObjType.GUIOBJECT);
                                                    return; 
                                                }
                                            #endregion

                                            // Every selector routed into this group has its own
                                            // case above, so this silent return only matters if
                                            // the outer and inner label lists stop matching.
                                            default: {
                                                    return;
                                                    }
                                        }
                                        }

                                        // Reached when the parent is a live GUI object but
                                        // CanContainObjects returned false for it.
                                        mystack.e(STACKErrors.OBJECT_NULL, this.GetType().Name + ": Invalid parent object for this GUIOBJECT type!"); return;
                                    }
                                }

                                // Reached when the second argument is not an object, or is not
                                // recognised as a GUI object by as_GUI.
                                mystack.e(STACKErrors.OBJECT_NULL, "Non-GUIOBJECT passed to " + this.GetType().Name + "!"); return; }
                        #endregion
                }

                // Only a selector that matches no case reaches this line, since every case above
                // ends in a return.
                mystack.e(STACKErrors.OBJECT_NULL, this.GetType().Name + ": Invalid SUBFUNCTION '" + fn + "'");
            }
        }
    }
